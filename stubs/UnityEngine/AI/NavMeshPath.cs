// Stand-in for UnityEngine.AI.NavMeshPath and NavMeshPathStatus (Unity's engine is not here): the corner
// points of a path.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public sealed class NavMeshPath
    {
        private Vector3[] m_Corners = new Vector3[0];

        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        public Vector3[] corners
        {
            get { return (Vector3[])m_Corners.Clone(); }
            internal set { m_Corners = value; }
        }

        public int GetCornersNonAlloc(Vector3[] results)
        {
            int count = Math.Min(results.Length, m_Corners.Length);
            Array.Copy(m_Corners, results, count);
            return count;
        }
    }
}
