// Plain stand-in for Unity's NavMeshAgent and NavMeshSurface (engine not on any registry): members the game calls only.
// No navigation mesh: an agent moves straight toward its destination at its speed each frame.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 m_destination;
        bool m_hasPath;

        public float speed { get; set; } = 3.5f;
        public float acceleration { get; set; } = 8f;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public Vector3 destination { get { return m_hasPath ? m_destination : transform.position; } set { SetDestination(value); } }
        public Vector3 steeringTarget { get { return destination; } }
        public float remainingDistance { get { return m_hasPath ? Vector3.Distance(transform.position, m_destination) : 0f; } }

        public bool SetDestination(Vector3 target) { m_destination = target; m_hasPath = true; return true; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; m_hasPath = false; return true; }

        void Update()
        {
            if (!m_hasPath || isStopped) return;
            Vector3 from = transform.position, to = m_destination - from;
            if (updateRotation && (to.x != 0f || to.z != 0f)) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0f, to.z));
            transform.position = Vector3.MoveTowards(from, m_destination, speed * Time.deltaTime);
        }
    }

    public class NavMeshSurface : Behaviour
    {
        public void BuildNavMesh() { }
    }
}
