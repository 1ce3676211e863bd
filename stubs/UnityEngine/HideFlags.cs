// Stand-in for UnityEngine.HideFlags: editor visibility flags of an object, kept and not acted on.
using System;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2
    }
}
