// Stand-in for TacticalAI.GunScript of the AI package: the AI's gun. It fires while its character
// engages a visible enemy; out of alert the weapon is idle when set so (IsRawIdle).
using UnityEngine;

namespace TacticalAI
{
    public class GunScript : MonoBehaviour
    {
        public BaseScript myAIBaseScript;

        [SerializeField]
        private bool isIdle = true;

        public bool IsRawIdle => isIdle;

        public bool IsIdle
        {
            get
            {
                return isIdle && !(myAIBaseScript && myAIBaseScript.IsAlerted);
            }
            set
            {
                isIdle = value;
            }
        }

        private void Start()
        {
            if (!myAIBaseScript)
            {
                myAIBaseScript = GetComponentInParent<BaseScript>();
            }
        }

        public bool IsFiring()
        {
            return myAIBaseScript && myAIBaseScript.Engaging && !myAIBaseScript.IsStaggered;
        }
    }
}
