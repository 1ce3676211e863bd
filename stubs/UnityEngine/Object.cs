// Stand-in for UnityEngine.Object, Component, Behaviour, MonoBehaviour, GameObject, Transform and
// ScriptableObject (Unity's engine is not here). Bare declarations, filled in by the core stand-in.
namespace UnityEngine
{
    public class Object { public string name { get; set; } public static T FindObjectOfType<T>() where T : Object => null; }
    public class Component : Object { public GameObject gameObject; public Transform transform => gameObject?.transform; }
    public class Behaviour : Component { public bool enabled { get; set; } = true; }
    public class MonoBehaviour : Behaviour { }
    public class ScriptableObject : Object { }
    public class Transform : Component { }
    public sealed class GameObject : Object { public Transform transform; }
}
