/*
 * Writes a random integer drawn between two integer variables into a third on entry.
 */
using UnityEngine;
using GalteVel;

[MenuLocation("Random/Generate random number")]
public class GenerateRandomNumber : Action, IOnEnterHandler
{
    [SerializeField] IntegerVariable from;
    [SerializeField] IntegerVariable to;
    [SerializeField] IntegerVariable numberToBeSet;
    

    public void OnEnter(Transition transition)
    {
        // Unity's integer Random.Range excludes the upper bound: 1 to 6 yields 1 to 5, and equal
        // bounds return that value.
        numberToBeSet.IntegerValue = Random.Range(from.IntegerValue, to.IntegerValue);
    }
}
