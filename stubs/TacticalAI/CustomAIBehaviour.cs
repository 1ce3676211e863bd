// Stand-in for TacticalAI.CustomAIBehaviour of the AI package: the base of every AI behaviour.
// BaseScript calls Initiate when the behaviour starts, AICycle every AI cycle, EachFrame every
// frame, OnEndBehaviour when it ends, and walks the character to TargetVector.
using UnityEngine;

namespace TacticalAI
{
    public class CustomAIBehaviour : MonoBehaviour
    {
        public LayerMask layerMask = -1;

        [HideInInspector]
        public BaseScript baseScript;
        [HideInInspector]
        public GunScript gunScript;
        [HideInInspector]
        public Transform myTransform;
        [HideInInspector]
        public CoverFinderScript coverFinderScript;
        [HideInInspector]
        public SoundScript soundScript;

        /// <summary>
        /// Where the character goes while this behaviour runs.
        /// </summary>
        public Vector3 TargetVector { get; set; }

        public virtual void Initiate()
        {
            myTransform = transform;
            baseScript = GetComponent<BaseScript>();
            gunScript = baseScript ? baseScript.gunScript : GetComponentInChildren<GunScript>();
            coverFinderScript = GetComponent<CoverFinderScript>();
            soundScript = GetComponent<SoundScript>();
            TargetVector = myTransform.position;
        }

        public virtual void AICycle()
        {
        }

        public virtual void EachFrame()
        {
        }

        public virtual void OnEndBehaviour()
        {
        }

        /// <summary>
        /// Ends this behaviour; the BaseScript chooses the next one.
        /// </summary>
        public void KillBehaviour()
        {
            if (baseScript)
            {
                baseScript.EndBehaviour(this);
            }
        }
    }
}
