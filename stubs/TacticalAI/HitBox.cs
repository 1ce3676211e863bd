// Stand-in for TacticalAI.HitBox of the AI package: a body part of an AI character; damage to it goes
// to the character's HealthScript, scaled by the part's multiplier.
using UnityEngine;

namespace TacticalAI
{
    public class HitBox : MonoBehaviour
    {
        public HealthScript myScript;
        public float damageMultiplier = 1;

        private void Awake()
        {
            if (!myScript)
            {
                myScript = GetComponentInParent<HealthScript>();
            }
        }

        public void Damage(float amount, TargetScript source)
        {
            if (myScript)
            {
                myScript.Damage(amount * damageMultiplier, source);
            }
        }
    }
}
