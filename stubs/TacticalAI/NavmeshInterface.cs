// Stand-in for TacticalAI.NavmeshInterface of the AI package (BaseScript.navmeshInterfaceClass): moves
// the character to its destination. Path finding is plain: a straight line at the set speed.
using UnityEngine;

namespace TacticalAI
{
    public class NavmeshInterface : MonoBehaviour
    {
        public float speed = 1.5f;
        public float stoppingDistance = 0.5f;

        private Vector3? destination;

        public float StoppingDistance => stoppingDistance;

        public Vector3? Destination => destination;

        public void SetDestination(Vector3 point)
        {
            destination = point;
        }

        public void SetSpeed(float value)
        {
            speed = value;
        }

        public void SetStoppingDistance(float value)
        {
            stoppingDistance = value;
        }

        public float GetRemainingDistance()
        {
            return destination.HasValue ? Vector3.Distance(transform.position, destination.Value) : 0;
        }

        /// <summary>
        /// This stub plans no path and moves in a straight line, so PathPending and PathPartial
        /// always return false; a Unity NavMeshAgent reports pathPending while it is still
        /// computing a path.
        /// </summary>
        public bool PathPending()
        {
            return false;
        }

        public bool PathPartial()
        {
            return false;
        }

        public bool ReachedDestination()
        {
            return GetRemainingDistance() <= stoppingDistance;
        }

        private void Update()
        {
            if (!destination.HasValue || ReachedDestination())
            {
                return;
            }
            Vector3 position = transform.position;
            Vector3 next = Vector3.MoveTowards(position, destination.Value, speed * Time.deltaTime);
            Vector3 direction = next - position;
            direction.y = 0;
            if (direction.sqrMagnitude > 0.0001f)
            {
                transform.rotation = Quaternion.LookRotation(direction);
            }
            transform.position = next;
        }
    }
}
