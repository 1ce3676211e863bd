// Stand-in for TacticalAI.HealthScript of the AI package (edited by the project to set a database
// variable on death): the health of an AI character. At zero it dies: its AI and targets stop, the
// variable is set, and the game fails if its TargetScript says so.
using UnityEngine;

namespace TacticalAI
{
    public class HealthScript : MonoBehaviour
    {
        public float health = 100;
        public bool isAllowedToBeKilled = true;
        public DatabaseVaribleReference variableToSet;

        private bool isDead;

        public bool IsDead => isDead;

        public bool CanRemove => isDead;

        /// <summary>
        /// A hit from the player fails the game when the TargetScript says so; a character that may
        /// not be killed keeps 1 health.
        /// </summary>
        public void Damage(float amount, TargetScript source)
        {
            if (isDead)
            {
                return;
            }
            TargetScript target = GetComponent<TargetScript>();
            if (target && target.canFailGameOnHit && source && source.CompareTag("Player"))
            {
                source.SendMessage("FailGame");
            }
            health -= amount;
            BaseScript ai = GetComponent<BaseScript>();
            if (ai)
            {
                ai.Stagger();
            }
            if (health <= 0)
            {
                if (isAllowedToBeKilled)
                {
                    Die();
                }
                else
                {
                    health = 1;
                }
            }
        }

        public void TryKillAI()
        {
            if (!isDead && isAllowedToBeKilled)
            {
                health = 0;
                Die();
            }
        }

        private void Die()
        {
            isDead = true;
            foreach (Target target in GetComponentsInChildren<Target>())
            {
                target.enabled = false;
            }
            foreach (MonoBehaviour ai in GetComponents<MonoBehaviour>())
            {
                if (ai is BaseScript || ai is NavmeshInterface || ai is CustomAIBehaviour)
                {
                    ai.enabled = false;
                }
            }
            SetVariable();
            TargetScript targetScript = GetComponent<TargetScript>();
            if (targetScript && targetScript.canFailGameOnDeath)
            {
                GameObject player = GameObject.FindGameObjectWithTag("Player");
                if (player)
                {
                    player.SendMessage("FailGame");
                }
            }
        }

        /// <summary>
        /// A bool variable becomes true, an integer one counts the kill.
        /// </summary>
        private void SetVariable()
        {
            if (variableToSet == null || !variableToSet.IsSet)
            {
                return;
            }
            GalteVelDatabaseVariable variable = variableToSet.Variable;
            if (variable is BoolDatabaseVariable)
            {
                ((BoolDatabaseVariable)variable).Value = true;
            }
            else if (variable is IntegerDatabaseVariable)
            {
                ((IntegerDatabaseVariable)variable).Value++;
            }
        }
    }
}
