// Stand-in for UnityEngine.AI.NavMeshPath (Unity's engine is not here): the corner points of a path.
using System;

namespace UnityEngine.AI
{
    public sealed class NavMeshPath
    {
        private Vector3[] m_Corners = new Vector3[0];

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
