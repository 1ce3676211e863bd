/*
 * On start, registers one sound at this object's position with the current AI controller. Only
 * targets whose team id is in teamsThatShouldHear hear it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TacticalAI
{
    public class SoundMaker : MonoBehaviour
    {
#pragma warning disable 0649 
        public float radius = 40f;
        public int delayTime = 1;
#pragma warning restore 0649
        public List<int> teamsThatShouldHear;
        void Start()
        {
            ControllerScript.CurrentController.CreateSound(transform.position,
                radius, target => { return teamsThatShouldHear.Contains(target.targetScript.Team.Id); });
        }
    }
}
