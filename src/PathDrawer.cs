/*
 * Draws the parent NavMeshAgent's current path each frame as a line raised by upShift, with a
 * cross marker at the final corner. Each segment between corners is sampled every 0.1 units, and
 * the texture scale and offset follow the total path length.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

public class PathDrawer : MonoBehaviour {

    [SerializeField]
    private float upShift = 3f;
    [SerializeField]
    private float tilingScale = 0.2f;
    [SerializeField]
    private GameObject cross;

    private LineRenderer lineRenderer;
    private NavMeshAgent agent;
    private List<Vector3> points = new List<Vector3>();
    /// <summary>
    /// GetCornersNonAlloc fills at most 300 corners, so longer paths are cut at that length.
    /// </summary>
    private Vector3[] corners = new Vector3[300];

    void Start()
    {
        agent = GetComponentInParent<NavMeshAgent>();
        lineRenderer = GetComponent<LineRenderer>();
    }

    void LateUpdate()
    {
        var path = agent.path;
        lineRenderer.enabled = path != null;
        // The cross hides once the agent is within 1 unit of its destination.
        cross.SetActive(path != null && agent.remainingDistance > 1);
        if (path == null)
            return;
        points.Clear();
        float distance = 0;
        int cornersCount = path.GetCornersNonAlloc(corners);
        for (int i = 1; i < cornersCount; i++)
        {
            var point = corners[i - 1];
            var diff = corners[i] - point;
            var currDistance = diff.magnitude;
            var shift = diff / currDistance;
            distance += currDistance;
            float delta = 0.1f;
            // The last segment stops 1 unit short: a final segment of 4.05 units yields samples at
            // 0, 0.1 and onward to 3.0, about 31 points.
            float len = i == cornersCount - 1 ? currDistance - 1 : currDistance;
            for (float j = 0; j < len; j += delta)
            {
                var pos = point + shift * j;
                points.Add(pos + Vector3.up * upShift);
            }
        }
        lineRenderer.SetVertexCount(points.Count);
        for (int i = 0; i < points.Count; i++)
            lineRenderer.SetPosition(i, points[i]);
        // A path of 10 units with tilingScale 0.2 gives scale 2 and offset -2.
        lineRenderer.material.mainTextureScale = new Vector2(distance * tilingScale, 1);
        lineRenderer.material.mainTextureOffset = new Vector2(-distance * tilingScale, 0);
        if (cornersCount > 0)
            cross.transform.position = corners[cornersCount - 1] + Vector3.up * upShift;
        cross.transform.rotation = Quaternion.identity;
    }

}
