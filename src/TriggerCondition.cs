/*
 * Base for conditions that decide whether a given collider matches, with IsMatch implemented by
 * subclasses.
 */
using UnityEngine;

public abstract class TriggerCondition : ConditionalPart
{
    public abstract bool IsMatch(Collider other);
}
