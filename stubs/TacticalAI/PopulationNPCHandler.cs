// Stand-in for TacticalAI.PopulationNPCHandler of the AI package: a spawned character counted in the
// level's population while it lives.
using System.Collections.Generic;
using UnityEngine;

namespace TacticalAI
{
    public class PopulationNPCHandler : MonoBehaviour
    {
        private static readonly List<PopulationNPCHandler> underControl = new List<PopulationNPCHandler>();

        public static int Population
        {
            get
            {
                underControl.RemoveAll(x => x == null || (x.health && x.health.IsDead));
                return underControl.Count;
            }
        }

        private HealthScript health;

        public void MarkAsUnderPopulationControl()
        {
            health = GetComponent<HealthScript>();
            if (!underControl.Contains(this))
            {
                underControl.Add(this);
            }
        }

        private void OnDestroy()
        {
            underControl.Remove(this);
        }
    }
}
