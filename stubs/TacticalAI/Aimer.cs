// Stand-in for TacticalAI.Aimer of the AI package: turns its transform (the gun hand) toward Target
// each frame.
using UnityEngine;

namespace TacticalAI
{
    public class Aimer : MonoBehaviour
    {
        public Transform Target { get; set; }

        private void LateUpdate()
        {
            if (Target)
            {
                transform.LookAt(Target);
            }
        }
    }
}
