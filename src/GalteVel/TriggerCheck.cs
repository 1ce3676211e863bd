/*
 * Reports whether a referenced trigger currently has something inside, or the reverse when invert
 * is set.
 */
using UnityEngine;

namespace GalteVel
{
    [MenuLocation("Utility/Trigger check")]
    public class TriggerCheck : Condition
    {
        [SerializeField]
        public bool invert;

        [SerializeField]
        SceneObjectReference trigger;

        Utility.Trigger triggerObject;
        public override int Complexity
        {
            get
            {
                return 50;
            }
        }
        public override bool IsSatisfied
        {
            get
            {
                // A reference that resolves to nothing, or an object without a Trigger, gives
                // false even when invert is set.
                if (trigger.Object == null) return false;
                if(triggerObject == null)
                {
                    // The component is looked up once and reused on later checks.
                    triggerObject = trigger.Object.GetComponent<Utility.Trigger>();
                    if (triggerObject == null) return false;
                }
                if(!invert)
                {
                    return triggerObject.HasInside;
                }
                else
                {
                    return !triggerObject.HasInside;
                }
            }
        }
    }
}
