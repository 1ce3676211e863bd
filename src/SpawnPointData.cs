/*
 * A ScriptableObject asset holds a list of branches, each pairing a "from" SpawnPoint with a "to"
 * SpawnPoint. A branch's equality requires both ends to match in order, so a branch with its ends
 * swapped is a different branch. Its hash runs each end's hash code, as decimal text, through
 * LyHash and combines the two results. The list is hidden in the inspector.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu, System.Serializable]
public class SpawnPointData : ScriptableObject
{
    [System.Serializable]
	public class SpawnPointBranch
    {
        public SpawnPoint from;
        public SpawnPoint to;

        /// <summary>
        /// Each end gets only a scene name, so its position is zero.
        /// </summary>
        public SpawnPointBranch(string from_scenePath, string to_scenePath)
        {
            from = new SpawnPoint(from_scenePath);
            to = new SpawnPoint(to_scenePath);
        }

        public override string ToString()
        {
            return string.Format("{0} <--> {1}", from.sceneName, to.sceneName);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            if (this == obj)
            {
                return true;
            }

            SpawnPointBranch s = obj as SpawnPointBranch;

            // Here from and to are compared with the other branch's ends; SpawnPoint.Equals also
            // compares their positions and rotations.
            return s != null && from.Equals(s.from) && to.Equals(s.to);
        }

        public override int GetHashCode() => ((unchecked(23 * 7) + SpawnPointBranch.LyHash(from.GetHashCode().ToString())) * 7 + SpawnPointBranch.LyHash(to.GetHashCode().ToString()));

        /// <summary>
        /// For each character, hash = hash*1664525 + c + 1013904223, wrapping on int overflow in
        /// the default unchecked context. For example, "5" (code 53) gives 1013904276. Null or
        /// empty input gives 0.
        /// </summary>
        private static int LyHash(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return 0;
            }

            int hash = 0;
            foreach (char c in s)
            {
                hash = hash * 1664525 + (int)c + 1013904223;
            }
            return hash;
        }
    }

    [HideInInspector]
    public List<SpawnPointBranch> spawnPointList = new List<SpawnPointBranch>();
}
