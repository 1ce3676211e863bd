// Stand-in for TacticalAI.TargetScript of the AI package (edited by the project to use its TeamsInfo):
// what a character is to the AI: its team, personal relations, the enemies it has noticed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TacticalAI
{
    public class TargetScript : MonoBehaviour
    {
        /// <summary>
        /// A personal relation of one character to a whole team; it overrides the teams' relation.
        /// </summary>
        public class RelationInfo
        {
            public enum Relation
            {
                Enemy,
                Friend
            }

            public RelationInfo(int teamId, Relation value)
            {
                TeamId = teamId;
                Value = value;
            }

            public int TeamId { get; }

            public Relation Value { get; }
        }

        public int myTeamID;
        public bool canFailGameOnHit;
        public bool canFailGameOnDeath;
        public bool dontUseCoversAgainstThis;
        public float viewDistance = 50;
        public LayerMask sightLayers = -1;
        public Transform targetObjectTransform;
        public GameObject healthScriptHolder;
        public BaseScript myAIBaseScript;
        public List<int> enemyTeamsIDs = new List<int>();

        private readonly List<RelationInfo> relations = new List<RelationInfo>();
        private readonly List<Target> enemyTargets = new List<Target>();

        public Team Team => TeamsInfo.Info.GetTeamById(myTeamID);

        public List<Target> EnemyTargets => enemyTargets;

        public Target currentEnemyTarget { get; set; }

        public List<RelationInfo> Relations => relations;

        public Vector3 EyePos => myAIBaseScript ? myAIBaseScript.GetEyePos() : transform.position + Vector3.up;

        private void Start()
        {
            if (!myAIBaseScript)
            {
                myAIBaseScript = GetComponent<BaseScript>();
            }
            if (!healthScriptHolder && GetComponent<HealthScript>())
            {
                healthScriptHolder = gameObject;
            }
            UpdateEnemyTeams();
        }

        private void OnEnable()
        {
            TeamsInfo.OnChanged += UpdateEnemyTeams;
        }

        private void OnDisable()
        {
            TeamsInfo.OnChanged -= UpdateEnemyTeams;
        }

        /// <summary>
        /// The enemy teams of the team, less personal friends, plus personal enemies; noticed
        /// targets that are no longer enemies are forgotten.
        /// </summary>
        public void UpdateEnemyTeams()
        {
            TeamsInfo.Info.GetEnemies(myTeamID, enemyTeamsIDs);
            foreach (RelationInfo relation in relations)
            {
                enemyTeamsIDs.Remove(relation.TeamId);
                if (relation.Value == RelationInfo.Relation.Enemy)
                {
                    enemyTeamsIDs.Add(relation.TeamId);
                }
            }
            enemyTargets.RemoveAll(x => x == null || !IsEnemies(this, x.targetScript));
            if (currentEnemyTarget != null && !enemyTargets.Contains(currentEnemyTarget))
            {
                currentEnemyTarget = null;
            }
        }

        public void SetPersonalRelation(int teamId, RelationInfo.Relation relation)
        {
            relations.RemoveAll(x => x.TeamId == teamId);
            relations.Add(new RelationInfo(teamId, relation));
        }

        public void RemoveRelationToTeam(int teamId)
        {
            relations.RemoveAll(x => x.TeamId == teamId);
        }

        private RelationInfo GetRelation(int teamId)
        {
            return relations.Find(x => x.TeamId == teamId);
        }

        /// <summary>
        /// A personal relation of either side to the other's team decides; else the teams' one.
        /// </summary>
        public static bool IsEnemies(TargetScript first, TargetScript second)
        {
            if (first == null || second == null || first == second)
            {
                return false;
            }
            RelationInfo relation = first.GetRelation(second.myTeamID) ?? second.GetRelation(first.myTeamID);
            if (relation != null)
            {
                return relation.Value == RelationInfo.Relation.Enemy;
            }
            return TeamsInfo.Info.IsEnemy(first.myTeamID, second.myTeamID);
        }

        public bool CanSeePoint(Vector3 point)
        {
            Vector3 eye = EyePos;
            if ((point - eye).sqrMagnitude > viewDistance * viewDistance)
            {
                return false;
            }
            RaycastHit hit;
            return !Physics.Linecast(eye, point, out hit, sightLayers) || (hit.point - point).sqrMagnitude < 0.25f;
        }

        /// <summary>
        /// Adds an enemy target; one that is not told by an ally must be in sight, one told by an ally
        /// is heard of where it stands.
        /// </summary>
        public void NoticeATarget(Target target, bool toldByAlly)
        {
            if (target == null || target.targetScript == this || !IsEnemies(this, target.targetScript))
            {
                return;
            }
            if (!toldByAlly && !CanSeePoint(target.transform.position))
            {
                return;
            }
            if (!enemyTargets.Contains(target))
            {
                enemyTargets.Add(target);
            }
            if (currentEnemyTarget == null)
            {
                currentEnemyTarget = target;
            }
            if (toldByAlly)
            {
                HearSound(target.transform.position);
            }
        }

        public void HearSound(Vector3 position)
        {
            if (myAIBaseScript)
            {
                myAIBaseScript.HearSound(position);
            }
        }
    }
}
