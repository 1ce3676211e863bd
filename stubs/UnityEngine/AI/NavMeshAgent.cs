// Stand-in for UnityEngine.AI.NavMeshAgent (Unity's engine is not here): keeps its destination and
// settings. There is no navigation here: the path to the destination is a straight line from where the
// agent stands, and the agent is moved only by Warp.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour
    {
        private Vector3 m_Destination;

        public bool hasPath { get; private set; }

        public bool isStopped { get; set; }

        public float speed { get; set; } = 3.5f;

        public float stoppingDistance { get; set; }

        public float radius { get; set; } = 0.5f;

        public int areaMask { get; set; } = NavMesh.AllAreas;

        public Vector3 velocity { get; set; }

        public Vector3 destination
        {
            get { return hasPath ? m_Destination : transform.position; }
            set { SetDestination(value); }
        }

        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, m_Destination) : 0f;

        // Without a path, the path to where the agent stands.
        public NavMeshPath path
        {
            get
            {
                NavMeshPath result = new NavMeshPath();
                if (hasPath)
                    NavMesh.CalculatePath(transform.position, m_Destination, areaMask, result);
                else
                    result.corners = new[] { transform.position };
                return result;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            hasPath = true;
            return true;
        }

        // The host moves an agent each frame straight towards its destination at its speed.
        internal void Step(float deltaTime)
        {
            if (!enabled || !hasPath || isStopped)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 offset = m_Destination - transform.position;
            float step = speed * deltaTime;
            if (offset.magnitude <= Mathf.Max(step, stoppingDistance))
            {
                if (offset.magnitude > stoppingDistance)
                    transform.position = m_Destination;
                velocity = Vector3.zero;
                return;
            }
            velocity = offset.normalized * speed;
            transform.position += velocity * deltaTime;
        }

        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition;
            hasPath = false;
            velocity = Vector3.zero;
            return true;
        }
    }
}
