/*
 * Saves and restores an NPC's world position and rotation along with the poses of hitbox bones
 * under a root transform. Both saving interfaces share one snapshot type: SaveInfo and GetState
 * build a fresh PositionState, and Restore and RestoreState apply one. Restoring snaps the
 * position onto the NavMesh when the object has a NavMeshAgent, then writes each recorded bone
 * back by name under root.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class NPCPositionSaver : MonoBehaviour, INPCStateProvider, INPCStateSaver
{
    [SerializeField]
    Transform root;

	string INPCStateSaver.Tag => "Position";

	object INPCStateSaver.SaveInfo => (this as INPCStateProvider).GetState();

    public Transform Root => root;

    void INPCStateSaver.Restore(object obj)
    {
        (obj as PositionState).Restore(gameObject, root);
    }

    object INPCStateProvider.GetState()
    {
        return new PositionState(gameObject, root);
    }

    IEnumerator INPCStateProvider.RestoreState(NPCStateSaver.State state)
    {
        // The JSON is turned back into a PositionState and applied at once, so the coroutine
        // finishes on its first step without waiting a frame.
        state.GetState<PositionState>().Restore(gameObject, root);
        yield break;
    }

    /// <summary>
    /// State that keeps track of NPC position, and any other object
    /// directly childed to the root transform.
    /// </summary>
    [System.Serializable]
    class PositionState
    {
        [SerializeField, JsonProperty]
        Vector3 position;
        [SerializeField, JsonProperty]
        Quaternion rotation;
        [SerializeField, JsonProperty]
        List<BonePosition> positions = new List<BonePosition>();

        public PositionState() { }

        /// <summary>
        /// With no root only the object's own position and rotation are recorded.
        /// </summary>
        public PositionState(GameObject obj, Transform root)
        {
            position = obj.transform.position;
            rotation = obj.transform.rotation;
            if (root == null)
                return;
            SaveTransform(root);            
        }

        /// <summary>
        /// Walks the hierarchy depth-first, recording and descending into a child only if it has a
        /// HitBox, so hitbox bones below a child without one are never saved.
        /// </summary>
        void SaveTransform(Transform trans)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                var child = trans.GetChild(i);
                if (child.GetComponent<TacticalAI.HitBox>())
                {
                    positions.Add(new BonePosition(child));
                    SaveTransform(child);
                }
            }
        }

        /// <summary>
        /// trans is only where searching starts, because each BonePosition finds its bone by name.
        /// A name that isn't found is logged and skipped.
        /// </summary>
        void LoadTransform(Transform trans)
        {
            for (int i = 0; i < positions.Count; i++)
            {
                positions[i].Restore(trans);
            }
        }

        public void Restore(GameObject obj, Transform root)
        {
            obj.transform.rotation = rotation;
            var agent = obj.GetComponent<NavMeshAgent>();
            if (agent)
            {
                var mask = agent.areaMask;
                NavMeshHit hit;
                // Snaps to the nearest NavMesh point within 1 unit. If none is found, the saved
                // position is used unchanged.
                if (NavMesh.SamplePosition(position, out hit, 1, agent.areaMask))
                {
                    position = hit.position;
                    if (NavMesh.FindClosestEdge(position, out hit, agent.areaMask))
                    {
                        // Within the agent radius of an edge, the point moves half a radius along
                        // the edge normal. With radius 0.5 and an edge 0.3 away, it shifts 0.25.
                        if (hit.distance <= agent.radius)
                        {
                            position += hit.normal * agent.radius * .5f;
                        }
                    }
                }
                // Warp repositions the agent itself rather than only its transform.
                agent.Warp(position);
                agent.areaMask = mask;
            }
            else
            {
                obj.transform.position = position;
            }
            LoadTransform(root);
        }

        [System.Serializable]
        class BonePosition
        {
            [SerializeField, JsonProperty]
            Vector3 position;
            [SerializeField, JsonProperty]
            Quaternion rotation;
            [SerializeField, JsonProperty]
            string boneName;

            public BonePosition()
            {
            }

            public BonePosition(Transform transform)
            {
                position = transform.position;
                rotation = transform.rotation;
                boneName = transform.name;
            }

            public void Restore(Transform trans)
            {
                var modified = FindChild(trans, boneName);
                if (modified == null)
                {
                    Debug.LogError("Error restoring bone " + boneName);
                    return;
                }
                modified.position = position;
                modified.rotation = rotation;
            }

            /// <summary>
            /// Checks the node before its children, so the search root itself can match. With
            /// repeated names, the first match in depth-first child order wins.
            /// </summary>
            Transform FindChild(Transform original, string name)
            {
                if (original.name == name)
                    return original;

                for (int i = 0; i < original.childCount; i++)
                {
                    var result = FindChild(original.GetChild(i), name);
                    if (result)
                        return result;
                }

                return null;
            }
        }
    }
}
