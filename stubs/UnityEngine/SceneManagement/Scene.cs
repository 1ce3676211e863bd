// Stand-in for UnityEngine.SceneManagement.Scene (Unity's engine is not here): a handle to a loaded
// scene; the default value is no scene (IsValid() false).
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly int handleValue;

        internal Scene(int handle)
        {
            handleValue = handle;
        }

        internal SceneManager.SceneData Data => SceneManager.Find(handleValue);

        public int handle => handleValue;

        public string name => Data?.name;

        /// <summary>"Assets/Scenes/Name.unity" for a scene loaded by name.</summary>
        public string path => Data?.path;

        public int buildIndex => Data?.buildIndex ?? -1;

        public bool isLoaded => Data?.loaded ?? false;

        public bool IsValid() => Data != null;

        public int rootCount => GetRootGameObjects().Length;

        public GameObject[] GetRootGameObjects()
        {
            int h = handleValue;
            return Host.gameObjects.Where(g => !g.destroyed && g.transform.parent == null && g.sceneHandle == h && !g.isAsset).ToArray();
        }

        public static bool operator ==(Scene x, Scene y) => x.handleValue == y.handleValue;

        public static bool operator !=(Scene x, Scene y) => x.handleValue != y.handleValue;

        public override bool Equals(object other) => other is Scene s && s.handleValue == handleValue;

        public override int GetHashCode() => handleValue;
    }
}
