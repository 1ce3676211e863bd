// Stand-in for TacticalAI.HealthScript of the AI package (edited by the project to count the death in
// a world variable): the health of an AI character. At zero it dies: its AI and targets stop, the
// variable is set, and the game fails if its TargetScript says so.
using UnityEngine;

namespace TacticalAI
{
    public class HealthScript : MonoBehaviour
    {
        public float health = 100;
        public bool isAllowedToBeKilled = true;
        // The world variable that this death counts (a spawner's object sets it).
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
                source.gameObject.SendMessage("FailGame");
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
            if (variableToSet != null && variableToSet.Variable is BoolDatabaseVariable flag)
                flag.Value = true;
            else if (variableToSet != null && variableToSet.Variable is IntegerDatabaseVariable count)
                count.Value++;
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
    }
}
