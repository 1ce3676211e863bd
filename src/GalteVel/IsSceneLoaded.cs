/*
 * True while SceneLoadManager reports no level loading; invert flips this, so it is then true only
 * during a load.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Scene management/Is scene loaded")]
    public class IsSceneLoaded : Condition
    {
        [SerializeField]
        bool invert;

        public override bool IsSatisfied
        {
            get
            {
                bool value = SceneLoadManager.Instance.LevelLoading;
                if (!invert) return !value;
                else return value;
            }
        }
    }
}
