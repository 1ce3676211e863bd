// Stand-in for TacticalAI.CoverFinderScript of the AI package (CustomAIBehaviour.coverFinderScript):
// finds the nearest free cover node that is safe from the target, other than the last one left.
using UnityEngine;

namespace TacticalAI
{
    public class CoverFinderScript : MonoBehaviour
    {
        public float maxDistToCover = 30;

        private Vector3? lastCoverPos;

        public CoverData FindCover(Transform target, Transform key)
        {
            CoverData data = new CoverData();
            if (target == null)
            {
                return data;
            }
            Vector3 origin = key ? key.position : transform.position;
            float best = maxDistToCover * maxDistToCover;
            foreach (CoverNodeScript node in FindObjectsOfType<CoverNodeScript>())
            {
                Vector3 position = node.transform.position;
                float dist = (position - origin).sqrMagnitude;
                if (node.IsOccupied || dist > best || (lastCoverPos.HasValue && (lastCoverPos.Value - position).sqrMagnitude < 0.01f))
                {
                    continue;
                }
                if (!node.CheckForSafety(target.position))
                {
                    continue;
                }
                best = dist;
                data.foundCover = true;
                data.coverNodeScript = node;
                data.hidingPosition = position;
                data.firingPosition = node.FiringPosition;
            }
            if (data.foundCover)
            {
                lastCoverPos = data.hidingPosition;
            }
            return data;
        }

        public void ResetLastCoverPos()
        {
            lastCoverPos = null;
        }
    }
}
