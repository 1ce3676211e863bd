/*
 * On entering its node, this action writes into the target variable the first GameObject
 * registered under the tag held in the tag variable, or null when none is registered. Initialize
 * replaces the tag field with a new variable created by the owner.
 */
using UnityEngine;
using GalteVel;

namespace QuestSystem
{
    [MenuLocation("Quest system/Find object with quest tag")]
    public class FindObjectWithQuestTag : Action, IOnEnterHandler, IInitializableStateMachineObject
    {
        [SerializeField]
        private StringVariable tag;

        [SerializeField]
        private GameObjectVariable target;

        public void Initialize()
        {
            tag = Owner.CreateStateMachineObject<StringVariable>();
        }

        public void OnEnter(Transition transition)
        {
            if (tag == null || target == null)
            {
                return;
            }

            target.GameObject = Tag.GetObjectByTag(tag.Value);
        }
    }
}
