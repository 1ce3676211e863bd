// Stand-in for TacticalAI.ControllerScript of the AI package: the scene's AI controller; it knows
// every enabled Target, spreads sounds and alerts to those in range and keeps the taken cover spots.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TacticalAI
{
    public class ControllerScript : MonoBehaviour
    {
        private static readonly List<Target> targets = new List<Target>();
        private readonly List<Vector3> coverSpots = new List<Vector3>();

        public static ControllerScript CurrentController { get; private set; }

        private void Awake()
        {
            CurrentController = this;
        }

        private void OnDestroy()
        {
            if (CurrentController == this)
            {
                CurrentController = null;
            }
        }

        internal static void Register(Target target)
        {
            if (!targets.Contains(target))
            {
                targets.Add(target);
            }
        }

        internal static void Unregister(Target target)
        {
            targets.Remove(target);
        }

        /// <summary>
        /// Targets of the given teams (all teams when null) within range that pass the filter.
        /// </summary>
        public void GetCurrentTargetsInRange(List<int> teamIds, List<Target> result, Vector3 position, float range, Func<Target, bool> filter = null)
        {
            result.Clear();
            targets.RemoveAll(x => x == null);
            foreach (Target target in targets)
            {
                if (target.targetScript == null || (teamIds != null && !teamIds.Contains(target.targetScript.myTeamID)))
                {
                    continue;
                }
                if ((target.transform.position - position).sqrMagnitude > range * range)
                {
                    continue;
                }
                if (filter == null || filter(target))
                {
                    result.Add(target);
                }
            }
        }

        public void GetCurrentTargetsWighIDs(List<int> teamIds, List<Target> result)
        {
            GetCurrentTargetsInRange(teamIds, result, Vector3.zero, float.PositiveInfinity);
        }

        /// <summary>
        /// Every target within radius that passes the filter hears the sound.
        /// </summary>
        public void CreateSound(Vector3 position, float radius, Func<Target, bool> filter)
        {
            List<Target> hearing = new List<Target>();
            GetCurrentTargetsInRange(null, hearing, position, radius, filter);
            foreach (Target target in hearing)
            {
                target.targetScript.HearSound(position);
            }
        }

        /// <summary>
        /// Every AI within radius that passes the filter (all when null) goes to check the point.
        /// </summary>
        public void CreateAlert(Vector3 position, float radius, Func<Target, bool> filter)
        {
            List<Target> alerted = new List<Target>();
            GetCurrentTargetsInRange(null, alerted, position, radius, filter);
            foreach (Target target in alerted)
            {
                BaseScript ai = target.targetScript.myAIBaseScript;
                if (ai)
                {
                    ai.Alert(position);
                }
            }
        }

        public void AddACoverSpot(Vector3 position)
        {
            coverSpots.Add(position);
        }

        public void RemoveACoverSpot(Vector3 position)
        {
            coverSpots.Remove(position);
        }
    }
}
