using System.Collections.Generic;
using UnityEngine;

namespace GalteVel.Utility
{
    /// <summary>
    /// Keeps the colliders inside its trigger collider, for conditions that ask whether anything
    /// is in it.
    /// </summary>
    public class Trigger : MonoBehaviour
    {
        private readonly HashSet<Collider> inside = new HashSet<Collider>();

        public bool HasInside
        {
            get
            {
                // Colliders destroyed or disabled while inside send no exit, so they are dropped here.
                inside.RemoveWhere(x => x == null || !x.enabled || !x.gameObject.activeInHierarchy);
                return inside.Count != 0;
            }
        }

        void OnTriggerEnter(Collider other)
        {
            inside.Add(other);
        }

        void OnTriggerExit(Collider other)
        {
            inside.Remove(other);
        }
    }
}
