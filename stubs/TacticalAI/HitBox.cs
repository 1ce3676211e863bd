// Stand-in for TacticalAI.HitBox of the AI package: a body part of an AI character; damage to it goes
// to the character's HealthScript, scaled by the part's multiplier (a shot or a blast finds it as the
// game's IDamagable).
using UnityEngine;

namespace TacticalAI
{
    public class HitBox : MonoBehaviour, IDamagable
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

        public bool IsDead => myScript && myScript.IsDead;

        public void Damage(float amount, Transform origin, DamageInfo.DamageType type, TargetScript source)
        {
            if (myScript)
            {
                myScript.Damage(amount * damageMultiplier, source);
            }
        }
    }
}
