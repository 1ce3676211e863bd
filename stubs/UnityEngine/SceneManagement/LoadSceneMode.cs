// Stand-in for UnityEngine.SceneManagement.LoadSceneMode (Unity's engine is not here).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }
}
