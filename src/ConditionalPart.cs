using UnityEngine;

/// <summary>
/// Base of the condition components put on an object; the object's conditions hold when all of
/// its parts do (TacticalAI.ConditionChecker).
/// </summary>
public abstract class ConditionalPart : MonoBehaviour
{
}
