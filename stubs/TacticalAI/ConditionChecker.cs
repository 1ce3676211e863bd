// Stand-in for TacticalAI.ConditionChecker of the AI package: an object's conditions hold when every
// TriggerCondition on it matches the collider (none given: null).
using UnityEngine;

namespace TacticalAI
{
    public static class ConditionChecker
    {
        public static bool IsSatisfied(GameObject obj, Collider other)
        {
            foreach (TriggerCondition condition in obj.GetComponents<TriggerCondition>())
            {
                if (condition.enabled && !condition.IsMatch(other))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
