// Stand-in for the Unity engine's navigation (UnityEngine.AI), plain: all the ground is walkable,
// a path runs straight to its end, less the stopping distance, and an activated off-mesh link stops an
// agent that comes within a unit of its start on the way to a destination nearer the link's end.
using System;

namespace UnityEngine.AI
{
    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        /// <summary>
        /// This always succeeds and gives back the same point, ignoring maxDistance and areaMask,
        /// while Unity returns false when no navmesh lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public struct OffMeshLinkData
    {
        public Vector3 startPos;
        public Vector3 endPos;
    }

    public class OffMeshLink : Behaviour
    {
        public bool activated = true;
        public Transform startTransform;
        public Transform endTransform;
    }

    public class NavMeshObstacle : Behaviour { }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float radius = 0.5f;
        public float stoppingDistance;
        public bool autoTraverseOffMeshLink = true;
        public bool updatePosition = true;
        public bool updateRotation = true;
        [NonSerialized] public Vector3 velocity;
        [NonSerialized] public NavMeshPath path = new NavMeshPath();
        [NonSerialized] public bool isOnOffMeshLink;
        [NonSerialized] public OffMeshLinkData currentOffMeshLinkData;
        [NonSerialized] bool stopped;

        public bool hasPath { get { return enabled && path.corners.Length > 0; } }

        public float remainingDistance
        {
            get { return hasPath ? Vector3.Distance(transform.position, path.corners[path.corners.Length - 1]) : 0f; }
        }

        internal override void OnEnabledChanged()
        {
            if (!enabled)
            {
                path = new NavMeshPath();
                isOnOffMeshLink = false;
                velocity = Vector3.zero;
            }
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            // The path here is always one straight leg from the agent to the target, and the
            // result is always true, while Unity routes round obstacles over the navmesh and can
            // report failure.
            path.corners = new[] { transform.position, targetPosition };
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            this.path = new NavMeshPath { corners = (Vector3[])path.corners.Clone() };
            return true;
        }

        public bool SetDestination(Vector3 target)
        {
            return SetPath(new NavMeshPath { corners = new[] { transform.position, target } });
        }

        public void Stop()
        {
            stopped = true;
        }

        public void Resume()
        {
            stopped = false;
        }

        public void CompleteOffMeshLink()
        {
            if (!isOnOffMeshLink)
                return;
            isOnOffMeshLink = false;
            transform.position = currentOffMeshLinkData.endPos;
        }

        /// <summary>One frame of walking, called by Host.</summary>
        internal void Move(float deltaTime)
        {
            velocity = Vector3.zero;
            if (!enabled || !hasPath || stopped)
                return;
            Vector3 destination = path.corners[path.corners.Length - 1];
            if (isOnOffMeshLink)
            {
                if (autoTraverseOffMeshLink && Walk(currentOffMeshLinkData.endPos, deltaTime))
                    isOnOffMeshLink = false;
                return;
            }
            foreach (OffMeshLink link in Host.Live<OffMeshLink>())
            {
                if (!link.activated || !link.enabled)
                    continue;
                Vector3 start = link.startTransform.position, end = link.endTransform.position;
                Vector3 flat = transform.position - start;
                flat.y = 0;
                if (flat.magnitude <= 1f && Vector3.Distance(end, destination) < Vector3.Distance(start, destination))
                {
                    isOnOffMeshLink = true;
                    currentOffMeshLinkData = new OffMeshLinkData { startPos = start, endPos = end };
                    return;
                }
            }
            if (remainingDistance > stoppingDistance)
                Walk(destination, deltaTime);
        }

        bool Walk(Vector3 target, float deltaTime)
        {
            Vector3 offset = target - transform.position;
            float step = speed * deltaTime;
            bool arrived = offset.magnitude <= step;
            Vector3 move = arrived ? offset : offset.normalized * step;
            if (deltaTime > 0)
                velocity = move / deltaTime;
            if (updatePosition)
                transform.position = transform.position + move;
            Vector3 flat = new Vector3(move.x, 0, move.z);
            if (updateRotation && flat.magnitude > 1e-4f)
                transform.rotation = Quaternion.LookRotation(flat);
            return arrived;
        }
    }
}
