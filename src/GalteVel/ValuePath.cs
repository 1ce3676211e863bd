using System.Collections.Generic;

namespace GalteVel
{
    /// <summary>
    /// A path to a value inside an object, such as "items[3].name": field names and list indices,
    /// read in order by ReflectionHelper.
    /// </summary>
    public class ValuePath
    {
        private readonly List<Token> tokens = new List<Token>();

        public int Count
        {
            get
            {
                return tokens.Count;
            }
        }

        public Token this[int index]
        {
            get
            {
                return tokens[index];
            }
        }

        /// <summary>
        /// Only the list is copied, and the Token objects are shared. They cannot change after
        /// construction.
        /// </summary>
        public ValuePath(ValuePath other)
        {
            tokens.AddRange(other.tokens);
        }

        public ValuePath(string path)
        {
            // "items[3].name" gives items, 3, name, and "a[0][1]" gives a, 0, 1. An empty name
            // before a bracket adds no token.
            foreach (var part in path.Split('.'))
            {
                int bracket = part.IndexOf('[');
                string name = bracket < 0 ? part : part.Substring(0, bracket);
                if (name.Length != 0)
                {
                    tokens.Add(new Token(name));
                }
                while (bracket >= 0)
                {
                    int close = part.IndexOf(']', bracket);
                    // A part with no ']' makes the length negative and throws. Text that is not a
                    // number throws FormatException.
                    tokens.Add(new Token(int.Parse(part.Substring(bracket + 1, close - bracket - 1))));
                    bracket = part.IndexOf('[', close);
                }
            }
        }
    }
}
