/*
 * On state entry, stores in target the GameObject that GameObject.FindGameObjectWithTag returns
 * for tag. A missing target or an empty tag leaves target unchanged.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Unity/Objects/Find/Find game object by tag")]
    public class FindGameObjectByTag : Action, IOnEnterHandler
    {
        [SerializeField]
        string tag;

        [SerializeField]
        GameObjectVariable target;

        public void OnEnter(Transition transition)
        {
            if (target == null)
                return;
            if (string.IsNullOrEmpty(tag))
                return;

            target.GameObject = GameObject.FindGameObjectWithTag(tag);
        }
    }
}
