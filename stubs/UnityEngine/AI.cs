// Stand-in for Unity's navigation: no baked mesh, the tops of the solids are walkable; an agent walks straight to its destination, on them, or by a link.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete,
        PathPartial,
        PathInvalid
    }

    public class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];

        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;

        internal void Straight(Vector3 from, Vector3 to)
        {
            corners = new[] { from, to };
            status = NavMeshPathStatus.PathComplete;
        }
    }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }

        public float distance { get; set; }

        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        private const float AgentWidth = 1f;

        // The walkable ground is the top of each solid (not a trigger, nor a walker: a character controller or an agent's own
        // colliders), over the solid's own shape, turned with it (not only within its world box); the nearest point is the
        // nearest point of such a top within maxDistance of the point, in any direction. As Unity's default agent is 1 m across,
        // a solid no more than that across either way of its own shape carries no ground.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            return SampleGround(sourcePosition, out hit, maxDistance) != null;
        }

        // The solid whose top holds that nearest point, or null.
        internal static Collider SampleGround(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance)
        {
            hit = new NavMeshHit { position = sourcePosition, distance = float.PositiveInfinity };
            Collider nearest = null;
            foreach (Collider ground in Physics.OverlapSphere(sourcePosition, maxDistance, ~0, QueryTriggerInteraction.Ignore))
            {
                Bounds shape = ground.LocalShape();
                Vector3 scale = ground.transform.lossyScale;
                if (ground is CharacterController || ground.GetComponentInParent<NavMeshAgent>() != null
                    || Math.Abs(shape.size.x * scale.x) <= AgentWidth || Math.Abs(shape.size.z * scale.z) <= AgentWidth)
                {
                    continue;
                }
                Vector3 local = ground.transform.InverseTransformPoint(sourcePosition);
                Vector3 top = ground.transform.TransformPoint(new Vector3(Mathf.Clamp(local.x, shape.min.x, shape.max.x), shape.max.y, Mathf.Clamp(local.z, shape.min.z, shape.max.z)));
                top.y = ground.bounds.max.y;
                float distance = Vector3.Distance(top, sourcePosition);
                if (distance <= Math.Min(maxDistance, hit.distance))
                {
                    hit = new NavMeshHit { position = top, distance = distance, hit = true };
                    nearest = ground;
                }
            }
            return nearest;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.Straight(sourcePosition, targetPosition);
            return true;
        }
    }

    // A MonoBehaviour inside the stand-in so that the player loop calls its Update.
    public class NavMeshAgent : MonoBehaviour
    {
        private Vector3 target;
        private bool hasTarget;
        private Vector3 simulatedPosition;
        private float currentSpeed;
        private bool followTransform = true;
        private bool crossing;
        private Vector3 linkFrom;
        private Vector3 linkTo;
        private const float GroundReach = 2f;
        private const float ReturnReach = 10f;

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float acceleration = 8f;
        public float stoppingDistance;
        public bool isStopped;
        public bool updateRotation = true;

        public bool updatePosition
        {
            get => followTransform;
            set
            {
                if (followTransform && !value)
                {
                    simulatedPosition = transform.position;
                }
                followTransform = value;
            }
        }

        public Vector3 velocity { get; set; }

        public Vector3 destination { get => hasTarget ? target : nextPosition; set => SetDestination(value); }

        public bool hasPath => hasTarget;

        public bool pathPending => false;

        public bool isOnNavMesh => isActiveAndEnabled;

        public NavMeshPathStatus pathStatus => NavMeshPathStatus.PathComplete;

        public float remainingDistance => hasTarget ? Vector3.Distance(nextPosition, target) : 0f;

        public NavMeshPath path
        {
            get
            {
                NavMeshPath current = new NavMeshPath();
                if (hasTarget)
                {
                    current.Straight(nextPosition, target);
                }
                return current;
            }
        }

        public Vector3 nextPosition
        {
            get => updatePosition ? transform.position : simulatedPosition;
            set
            {
                simulatedPosition = value;
                if (updatePosition)
                {
                    transform.position = value;
                }
            }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh)
            {
                return false;
            }
            bool onGround = NavMesh.SamplePosition(target, out NavMeshHit ground, GroundReach, NavMesh.AllAreas);
            this.target = onGround ? ground.position : target;
            hasTarget = true;
            crossing = false;
            if (!onGround)
            {
                return true;
            }
            // A link (the cave's mouth) joins two grounds that a straight walk can't: an agent that stands on the ground of one
            // of its ends, with its destination on ground nearer the height of the other end, walks to the near end and is carried
            // to the far one.
            Collider under = NavMesh.SampleGround(nextPosition, out _, GroundReach);
            foreach (NavMeshLink link in NavMeshLink.Enabled)
            {
                Collider start = NavMesh.SampleGround(link.transform.TransformPoint(link.startPoint), out NavMeshHit startHit, GroundReach);
                Collider end = NavMesh.SampleGround(link.transform.TransformPoint(link.endPoint), out NavMeshHit endHit, GroundReach);
                if (start != end && (under == start || under == end))
                {
                    linkFrom = under == start ? startHit.position : endHit.position;
                    linkTo = under == start ? endHit.position : startHit.position;
                    crossing = Math.Abs(this.target.y - linkTo.y) < Math.Abs(this.target.y - linkFrom.y);
                    if (crossing)
                    {
                        break;
                    }
                }
            }
            return true;
        }

        public void ResetPath()
        {
            hasTarget = false;
            velocity = Vector3.zero;
        }

        public bool Warp(Vector3 newPosition)
        {
            ResetPath();
            simulatedPosition = newPosition;
            transform.position = newPosition;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            path.Straight(nextPosition, targetPosition);
            return true;
        }

        private void Update()
        {
            // Like Unity's agent it never leaves the walkable ground: one carried off it (by a leap, a charge or a push) is put
            // back onto the nearest ground.
            if (NavMesh.SamplePosition(nextPosition, out NavMeshHit stand, ReturnReach, NavMesh.AllAreas) && stand.distance > 0f)
            {
                nextPosition = stand.position;
            }
            if (hasTarget && crossing && Vector3.Distance(nextPosition, linkFrom) < 0.01f)
            {
                nextPosition = linkTo;
                crossing = false;
            }
            float dt = Time.deltaTime;
            Vector3 from = nextPosition;
            Vector3 toTarget = (crossing ? linkFrom : target) - from;
            float remaining = toTarget.magnitude - (crossing ? 0f : stoppingDistance);
            if (!hasTarget || isStopped || remaining <= 1e-4f || dt <= 0f)
            {
                currentSpeed = 0f;
                velocity = Vector3.zero;
                return;
            }
            currentSpeed = Mathf.MoveTowards(currentSpeed, speed, acceleration * dt);
            Vector3 direction = toTarget.normalized;
            float step = Math.Min(currentSpeed * dt, remaining);
            // It keeps to the walkable ground: a step off it is not taken.
            if (!NavMesh.SamplePosition(from + direction * step, out NavMeshHit ground, GroundReach, NavMesh.AllAreas))
            {
                currentSpeed = 0f;
                velocity = Vector3.zero;
                return;
            }
            velocity = (ground.position - from) / dt;
            nextPosition = ground.position;
            Vector3 flat = new Vector3(direction.x, 0f, direction.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * dt);
            }
        }
    }

    public class NavMeshLink : MonoBehaviour
    {
        internal static readonly List<NavMeshLink> Enabled = new List<NavMeshLink>();

        public Vector3 startPoint;
        public Vector3 endPoint;

        private void OnEnable()
        {
            Enabled.Add(this);
        }

        private void OnDisable()
        {
            Enabled.Remove(this);
        }
    }
}
