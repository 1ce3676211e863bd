// Stand-in for TacticalAI.CoverData of the AI package: the answer of CoverFinderScript.FindCover.
using UnityEngine;

namespace TacticalAI
{
    public class CoverData
    {
        public bool foundCover;
        public Vector3 hidingPosition;
        public Vector3 firingPosition;
        public bool isDynamicCover;
        public CoverNodeScript coverNodeScript;
    }
}
