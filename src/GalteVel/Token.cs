namespace GalteVel
{
    /// <summary>
    /// One step of a ValuePath: a field name or a list index.
    /// </summary>
    public class Token
    {
        private readonly string tokenString;
        /// <summary>
        /// The default of -1 marks a name token, so IsIndex is false and Index reads -1 for names.
        /// </summary>
        private readonly int index = -1;

        public string TokenString
        {
            get
            {
                return tokenString;
            }
        }

        public bool IsIndex
        {
            get
            {
                return index >= 0;
            }
        }

        public int Index
        {
            get
            {
                return index;
            }
        }

        public Token(string name)
        {
            tokenString = name;
        }

        /// <summary>
        /// A negative index gives IsIndex false even though TokenString holds digits.
        /// </summary>
        public Token(int index)
        {
            this.index = index;
            tokenString = index.ToString();
        }
    }
}
