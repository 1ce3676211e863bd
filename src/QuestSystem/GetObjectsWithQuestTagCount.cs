/*
 * On entering its node, this action writes into the target variable how many objects are
 * registered under the tag held in the tag variable, or 0 when none are. Initialize replaces the
 * tag field with a new variable created by the owner.
 */
using UnityEngine;
using GalteVel;

namespace QuestSystem
{
    [MenuLocation("Quest system/Get objects with quest tag count")]
    public class GetObjectsWithQuestTagCount : Action, IOnEnterHandler, IInitializableStateMachineObject
    {
        [SerializeField]
        private StringVariable tag;

        [SerializeField]
        private IntegerVariable target;

        public void Initialize()
        {
            tag = Owner.CreateStateMachineObject<StringVariable>();
        }

        public void OnEnter(Transition transition)
        {
            if (target == null || tag == null)
            {
                return;
            }
            target.IntegerValue = Tag.GetObjectsWithTagCount(tag.Value);
        }
    }
}
