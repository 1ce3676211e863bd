/*
 * Bends a chain of bones toward a target with a position-based solver. Start places one helper
 * transform on each bone and one more at the tip of the last bone. Each frame the helpers are
 * pulled to the target and pushed back to each segment's length over several passes. Each bone is
 * then rotated to point along its segment.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GenerikIKNode
{
    [SerializeField]
    private float weight = 1;
    [SerializeField]
    private Transform bone;
    [SerializeField]
    private Transform target;
    [SerializeField]
    private Transform customIKPosition;

    public float Weight => weight;
    public Transform Bone => bone;
    public Transform Target => target;
    public Transform CustomIKPosition => customIKPosition;

    /// <summary>
    /// Measured on the first read and then cached, so the segment length keeps its starting value
    /// even if the bones later move or scale.
    /// </summary>
    public float MainVectorLength
    {
        get
        {
            if (mainVectorLength < 0)
            {
                mainVectorLength = MainVector.magnitude;
            }

            return mainVectorLength;
        }
    }

    public Vector3 NormalizedMainVector => MainVector / MainVectorLength;

    public Vector3 MainVector
    {
        get
        {
            return IKPosition.position - bone.position;
        }
    }

    /// <summary>
    /// The segment end point is the custom transform if one is set. Otherwise it is the bone's
    /// first child, or the bone itself when it has no children.
    /// </summary>
    public Transform IKPosition
    {
        get
        {
            if (customIKPosition == null)
            {
                if (bone.childCount > 0)
                {
                    return bone.GetChild(0);
                }
                else
                {
                    return bone;
                }
            }

            return customIKPosition;
        }
    }

    private float mainVectorLength = -1;
}

public class GenericIKChain : MonoBehaviour
{
    [SerializeField]
    private Transform target;

    [SerializeField]
    private List<GenerikIKNode> nodes;

    private List<Transform> dummies = new List<Transform>();

    private void Start()
    {
        dummies.Clear();

        foreach (var node in nodes)
        {
            var dummyGO = new GameObject("Dummy");
            dummies.Add(dummyGO.transform);
            dummyGO.transform.position = node.Bone.position;
            dummyGO.transform.SetParent(node.Bone);
        }

        // The extra helper marks the chain's tip, so at least one node is needed. There is one
        // more helper than nodes, so dummies[i] and dummies[i+1] bound nodes[i].
        var lastDummyGo = new GameObject("Dummy");
        dummies.Add(lastDummyGo.transform);

        lastDummyGo.transform.position = nodes[nodes.Count - 1].IKPosition.position;
        lastDummyGo.transform.SetParent(nodes[nodes.Count - 1].IKPosition);
    }

    private void LateUpdate()
    {
        // Five relaxation passes per frame, each moving 0.3 of the way toward fixing the segment
        // lengths.
        for (int i = 0; i < 5f; i++)
        {
            DoIteration(0.3f);
        }

        for (int i = 1; i < dummies.Count; i++)
        {
            var fromDummy = dummies[i - 1];
            var direction = dummies[i].position - fromDummy.position;
            Debug.DrawLine(fromDummy.position, fromDummy.position + direction);

            var node = nodes[i - 1];

            // This assumes each bone's local forward axis runs along its segment, since that axis
            // is turned to face the next helper.
            var targetRotation = Quaternion.FromToRotation(Vector3.forward, direction.normalized);
            node.Bone.rotation = targetRotation;
        }
    }

    private void DoIteration(float scale)
    {
        dummies[dummies.Count - 1].position = target.position;

        float mainVectorsSumLength = 0;
        foreach (var node in nodes)
        {
            mainVectorsSumLength += node.MainVectorLength;
        }

        // Walks from the tip back to the root and splits each segment's length error between its
        // two ends. Example: helpers 2 apart on a segment of length 1 give a difference of 1, so
        // each end moves 0.15, leaving 1.7.
        for (int i = dummies.Count - 2; i >= 0; i--)
        {
            var currentDummy = dummies[i + 1];
            var dummy = dummies[i];

            var wantedVector = currentDummy.position - dummy.position;
            var wantedVectorConstrained = wantedVector.normalized * nodes[i].MainVectorLength;
            var differenceVector = wantedVector - wantedVectorConstrained;

            dummy.position += differenceVector * 0.5f * scale;
            currentDummy.position -= differenceVector * 0.5f * scale;
        }

        // Snaps the tip back onto the target and the root helper back onto its bone, so both ends
        // stay pinned after the pass.
        dummies[dummies.Count - 1].position = target.position;
        dummies[0].localPosition = Vector3.zero;
    }
}
