// Stand-in for TacticalAI.CoverNodeScript of the AI package: a cover spot placed in the level. It is
// safe from a target while something blocks the line between them; one character takes it at a time.
using UnityEngine;

namespace TacticalAI
{
    public class CoverNodeScript : MonoBehaviour
    {
        public int advancedCoverDirection;
        public Vector3 faceDir = Vector3.forward;
        public Transform firingPosition;
        public LayerMask coverLayers = -1;
        public float coverHeight = 1;

        private bool occupied;

        public bool IsOccupied => occupied;

        public Vector3 FiringPosition => firingPosition ? firingPosition.position : transform.position;

        public void setOccupied(bool value)
        {
            occupied = value;
        }

        public bool CheckForSafety(Vector3 targetPosition)
        {
            return Physics.Linecast(transform.position + Vector3.up * coverHeight * 0.5f, targetPosition, coverLayers);
        }
    }
}
