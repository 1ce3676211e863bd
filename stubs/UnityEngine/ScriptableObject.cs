// Stand-in for UnityEngine.ScriptableObject (Unity's engine is not here): a data object outside any
// scene; Awake and OnEnable run when it is made.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var made = (ScriptableObject)Activator.CreateInstance(type, true);
            Host.Send(made, "Awake");
            Host.Send(made, "OnEnable");
            return made;
        }
    }
}
