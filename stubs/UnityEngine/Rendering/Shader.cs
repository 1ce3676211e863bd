// Stand-in for UnityEngine.Shader (Unity's engine is not here): the property ids, one stable id for each
// property name. No shader code is here.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        private static readonly Dictionary<string, int> ids = new Dictionary<string, int>();

        private Shader()
        {
        }

        public static int PropertyToID(string name)
        {
            lock (ids)
            {
                int id;
                if (!ids.TryGetValue(name, out id))
                {
                    id = ids.Count + 1;
                    ids[name] = id;
                }
                return id;
            }
        }
    }
}
