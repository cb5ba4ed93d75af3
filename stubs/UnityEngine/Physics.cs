// A plain stand-in for the Unity engine, written for this game; not Unity's code.
// Physics: rigidbodies, sphere and box colliders, trigger and collision messages, bodies kept out of
// solid colliders, ray casts, layers, and the navigation agent that plans a grid path around what blocks it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly string[] names = new string[32];

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        int mask;
        public int value { get { return mask; } set { mask = value; } }
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int i) => new LayerMask { mask = i };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames)
        {
            int m = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) m |= 1 << layer;
            }
            return m;
        }

        /// <summary>Host-facing (not Unity API): names the first free user layer (8 up) and returns its
        /// index; a name already known returns its index.</summary>
        public static int AddLayer(string name)
        {
            int layer = NameToLayer(name);
            if (layer >= 0) return layer;
            layer = Array.IndexOf(names, null, 8);
            names[layer] = name;
            return layer;
        }
    }

    public sealed class Rigidbody : Component
    {
        Vector3 force;
        public Vector3 velocity;
        public float mass = 1f;
        public float drag;
        public bool isKinematic;

        /// <summary>Adds a force (mass times acceleration) for the next physics step.</summary>
        public void AddForce(Vector3 f) { force += f; }

        internal void Integrate(float dt)
        {
            if (!isKinematic)
            {
                velocity += force / mass * dt;
                velocity *= Mathf.Clamp01(1f - drag * dt);
                transform.position += velocity * dt;
            }
            force = Vector3.zero;
        }
    }

    /// <summary>A collider's shape in world space, for one physics step or query.</summary>
    struct Shape
    {
        public bool sphere;
        public Vector3 center, half;
        public float radius;
        public Quaternion rot;
        public Vector3 min, max;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        internal Shape shape;
        internal Rigidbody body;

        public Rigidbody attachedRigidbody => go.GetComponentInParent<Rigidbody>();
        internal abstract Shape World();
        internal bool Active => Engine.Live(this) && enabled && go.activeInHierarchy;
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Shape World()
        {
            Vector3 s = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            Vector3 c = transform.TransformPoint(center), e = new Vector3(r, r, r);
            return new Shape { sphere = true, center = c, radius = r, rot = Quaternion.identity, min = c - e, max = c + e };
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Shape World()
        {
            Vector3 s = transform.lossyScale;
            Vector3 h = new Vector3(Math.Abs(s.x * size.x), Math.Abs(s.y * size.y), Math.Abs(s.z * size.z)) * 0.5f;
            Quaternion q = transform.rotation;
            Vector3 c = transform.TransformPoint(center), e = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = q * new Vector3(i == 0 ? h.x : 0, i == 1 ? h.y : 0, i == 2 ? h.z : 0);
                e += new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z));
            }
            return new Shape { center = c, half = h, rot = q, min = c - e, max = c + e };
        }
    }

    public class Collision
    {
        public readonly Collider collider;
        public readonly Rigidbody rigidbody;

        internal Collision(Collider other)
        {
            collider = other;
            rigidbody = other.body;
        }

        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider == null ? null : collider.transform;
        public Rigidbody rigidbody => collider == null ? null : collider.attachedRigidbody;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        /// <summary>Pairs touching after the last step; true for trigger contacts.</summary>
        static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        /// <summary>Pairs of layers that never touch.</summary>
        static readonly bool[,] ignored = new bool[32, 32];

        internal static void Clear() => contacts.Clear();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;
        }

        /// <summary>Moves the rigidbodies, then finds the pairs that touch, when one side has a rigidbody (a
        /// non-kinematic one for collisions) and their layers don't ignore each other, as Unity does; parts
        /// the colliding pairs (see Separate) and sends the pairs' enter/stay/exit messages.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody rb in Engine.bodies.ToArray())
            {
                if (Engine.Live(rb) && rb.gameObject.activeInHierarchy) rb.Integrate(dt);
            }
            List<Collider> live = new List<Collider>();
            foreach (Collider c in Engine.colliders)
            {
                if (!c.Active) continue;
                c.shape = c.World();
                c.body = c.attachedRigidbody;
                live.Add(c);
            }
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            for (int i = 0; i < live.Count; i++)
            {
                Collider a = live[i];
                if (a.body == null) continue;
                for (int j = 0; j < live.Count; j++)
                {
                    Collider b = live[j];
                    if (j == i || (b.body != null && j < i) || a.body == b.body || ignored[a.gameObject.layer, b.gameObject.layer]) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!trigger && a.body.isKinematic && (b.body == null || b.body.isKinematic)) continue;
                    if (Overlap(a.shape, b.shape)) now[a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a)] = trigger;
                }
            }
            foreach (KeyValuePair<(Collider, Collider), bool> pair in now)
            {
                if (!pair.Value) Separate(pair.Key.Item1, pair.Key.Item2);
            }
            foreach (KeyValuePair<(Collider, Collider), bool> pair in now)
            {
                Collider a = pair.Key.Item1, b = pair.Key.Item2;
                bool was = contacts.ContainsKey(pair.Key);
                if (pair.Value)
                {
                    string message = was ? "OnTriggerStay" : "OnTriggerEnter";
                    Deliver(a, message, b);
                    Deliver(b, message, a);
                }
                else if (!was)
                {
                    Deliver(a, "OnCollisionEnter", new Collision(b));
                    Deliver(b, "OnCollisionEnter", new Collision(a));
                }
            }
            foreach (KeyValuePair<(Collider, Collider), bool> pair in contacts)
            {
                Collider a = pair.Key.Item1, b = pair.Key.Item2;
                if (!pair.Value || now.ContainsKey(pair.Key) || !a.Active || !b.Active) continue;
                Deliver(a, "OnTriggerExit", b);
                Deliver(b, "OnTriggerExit", a);
            }
            contacts = now;
        }

        /// <summary>To the scripts on the collider's object and on its rigidbody's object.</summary>
        static void Deliver(Collider self, string message, object arg)
        {
            GameObject owner = self.gameObject, bodyOwner = self.body == null ? owner : self.body.gameObject;
            foreach (GameObject g in owner == bodyOwner ? new[] { owner } : new[] { owner, bodyOwner })
            {
                if (!g.activeInHierarchy) continue;
                foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>()) Engine.Send(mb, message, arg);
            }
        }

        /// <summary>Moves the non-kinematic body's sphere (the game's bodies are spheres) out of the other
        /// collider along the contact normal, all the way, or halfway each when the other is a
        /// non-kinematic body too, and takes away each body's velocity into the other. Shapes are read
        /// afresh, so a sphere that an earlier pair pushed clear stays; one that only touches stays.</summary>
        static void Separate(Collider a, Collider b)
        {
            if (!Moves(a))
            {
                Collider t = a;
                a = b;
                b = t;
            }
            Vector3 normal;
            float depth = Depth(a.World(), b.World(), out normal);
            if (depth <= 0) return;
            float share = Moves(b) ? depth / 2 : depth;
            Push(a.body, normal * share);
            if (Moves(b)) Push(b.body, normal * -share);
        }

        static bool Moves(Collider c) => c.body != null && !c.body.isKinematic;

        static void Push(Rigidbody body, Vector3 by)
        {
            body.transform.position += by;
            Vector3 n = by.normalized;
            body.velocity -= n * Math.Min(0f, Vector3.Dot(body.velocity, n));
        }

        internal static bool Overlap(Shape a, Shape b)
        {
            if (a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y || b.max.y < a.min.y ||
                a.max.z < b.min.z || b.max.z < a.min.z) return false;
            Vector3 normal;
            if (a.sphere) return Depth(a, b, out normal) >= 0;
            if (b.sphere) return Depth(b, a, out normal) >= 0;
            return BoxBox(a, b);
        }

        /// <summary>How far sphere s reaches into shape o (below 0: apart), and the way out for s. Spheres on
        /// one point part along x; a centre inside a box leaves by the nearest face.</summary>
        static float Depth(Shape s, Shape o, out Vector3 normal)
        {
            if (o.sphere)
            {
                Vector3 d = s.center - o.center;
                float apart = d.magnitude;
                normal = apart > 0 ? d / apart : Vector3.right;
                return s.radius + o.radius - apart;
            }
            Vector3 p = Quaternion.Inverse(o.rot) * (s.center - o.center), n = Vector3.zero;
            Vector3 off = p - new Vector3(Mathf.Clamp(p.x, -o.half.x, o.half.x),
                Mathf.Clamp(p.y, -o.half.y, o.half.y), Mathf.Clamp(p.z, -o.half.z, o.half.z));
            float dist = off.magnitude, depth = s.radius - dist;
            if (dist > 0) n = off / dist;
            else
            {
                int axis = 0;
                for (int i = 1; i < 3; i++)
                {
                    if (o.half[i] - Math.Abs(p[i]) < o.half[axis] - Math.Abs(p[axis])) axis = i;
                }
                n[axis] = p[axis] < 0 ? -1f : 1f;
                depth += o.half[axis] - Math.Abs(p[axis]);
            }
            normal = o.rot * n;
            return depth;
        }

        /// <summary>Separating axis test of two oriented boxes.</summary>
        static bool BoxBox(Shape a, Shape b)
        {
            Vector3[] ua = { a.rot * Vector3.right, a.rot * Vector3.up, a.rot * Vector3.forward };
            Vector3[] ub = { b.rot * Vector3.right, b.rot * Vector3.up, b.rot * Vector3.forward };
            List<Vector3> axes = new List<Vector3>(ua);
            axes.AddRange(ub);
            foreach (Vector3 x in ua)
            {
                foreach (Vector3 y in ub) axes.Add(Vector3.Cross(x, y));
            }
            Vector3 d = b.center - a.center;
            foreach (Vector3 axis in axes)
            {
                if (axis.sqrMagnitude < 1e-8f) continue;
                float ra = 0, rb = 0;
                for (int i = 0; i < 3; i++)
                {
                    ra += Math.Abs(Vector3.Dot(ua[i], axis)) * a.half[i];
                    rb += Math.Abs(Vector3.Dot(ub[i], axis)) * b.half[i];
                }
                if (Math.Abs(Vector3.Dot(d, axis)) > ra + rb) return false;
            }
            return true;
        }

        /// <summary>Where a ray from outside the shape enters it; a ray starting inside hits nothing.</summary>
        static bool Cast(Shape s, Vector3 origin, Vector3 dir, out float distance, out Vector3 normal)
        {
            distance = 0;
            normal = Vector3.zero;
            if (s.sphere)
            {
                Vector3 oc = origin - s.center;
                float c = oc.sqrMagnitude - s.radius * s.radius;
                if (c <= 0) return false;
                float b = Vector3.Dot(oc, dir), disc = b * b - c;
                if (disc < 0) return false;
                distance = -b - (float)Math.Sqrt(disc);
                if (distance < 0) return false;
                normal = (origin + dir * distance - s.center).normalized;
                return true;
            }
            Quaternion inv = Quaternion.Inverse(s.rot);
            Vector3 o = inv * (origin - s.center), d = inv * dir;
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (Math.Abs(o[i]) > s.half[i]) return false;
                    continue;
                }
                float t1 = (-s.half[i] - o[i]) / d[i], t2 = (s.half[i] - o[i]) / d[i];
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                if (t1 > tmin) { tmin = t1; axis = i; }
                tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0) return false;
            Vector3 n = Vector3.zero;
            n[axis] = d[axis] > 0 ? -1f : 1f;
            distance = tmin;
            normal = s.rot * n;
            return true;
        }

        static List<RaycastHit> Hits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero) return hits;
            foreach (Collider c in Engine.colliders)
            {
                if (!c.Active || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                float dist;
                Vector3 normal;
                if (Cast(c.World(), origin, dir, out dist, out normal) && dist <= maxDistance)
                {
                    hits.Add(new RaycastHit { point = origin + dir * dist, normal = normal, distance = dist, collider = c });
                }
            }
            return hits;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo,
            float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool any = false;
            foreach (RaycastHit h in Hits(origin, direction, maxDistance, layerMask))
            {
                if (any && h.distance >= hitInfo.distance) continue;
                hitInfo = h;
                any = true;
            }
            return any;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers) => Hits(origin, direction, maxDistance, layerMask).Count > 0;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers) => Hits(origin, direction, maxDistance, layerMask).ToArray();

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers) => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask);
    }

    public static class NavMesh
    {
        public static float avoidancePredictionTime = 2f;
    }

    public class NavMeshObstacle : Behaviour
    {
        public bool carving;
    }

    /// <summary>Plans a path to its destination around what blocks it, and walks the path's corners at its
    /// speed, level with its start, stopping stoppingDistance short (within a millimetre counts as there);
    /// it turns to face its way when updateRotation is set. Paths are planned at once (none is pending) on
    /// a grid of nodes half a unit apart over the scene's static colliders, eight ways, not cutting
    /// corners: a node is blocked where the agent, radius wide and at its height, would meet an enabled
    /// non-trigger collider without a non-kinematic body or an agent (one with a NavMeshObstacle only while
    /// that is enabled); agents pass one another. The path runs from the free node nearest the agent to the
    /// destination, or to the free node nearest it when that lies half a unit or more away (a destination
    /// that can't be reached: to the reachable node nearest it); with no path (no free node near either end)
    /// the agent stays put.</summary>
    public class NavMeshAgent : Behaviour
    {
        const float arrived = 1e-3f, spacing = 0.5f;
        /// <summary>Nodes searched around a point for the nearest free one: two units each way.</summary>
        const int reach = 4;

        /// <summary>The static colliders' blocked nodes, kept until those colliders, the height or the
        /// radius change; node (0, 0) lies at gridMin.</summary>
        static List<Collider> gridFrom = new List<Collider>();
        static bool[,] gridBlocked;
        static Vector3 gridMin;
        static float gridRadius;

        Vector3 target;
        readonly List<Vector3> corners = new List<Vector3>();
        bool stopped;

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public float radius = 0.5f;
        public bool updateRotation = true;

        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public Vector3 velocity { get; private set; }
        public Vector3 destination { get { return target; } set { SetDestination(value); } }

        public float remainingDistance
        {
            get
            {
                float d = Left();
                return !hasPath ? 0f : d - stoppingDistance < arrived ? Math.Min(d, stoppingDistance) : d;
            }
        }

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0f, v.z);

        /// <summary>The way along the corners still ahead.</summary>
        float Left()
        {
            float d = 0f;
            Vector3 from = transform.position;
            foreach (Vector3 corner in corners)
            {
                d += Flat(corner - from).magnitude;
                from = corner;
            }
            return d;
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            corners.Clear();
            hasPath = Plan(transform.position, target);
            return hasPath;
        }

        public void Stop()
        {
            stopped = true;
            velocity = Vector3.zero;
        }

        public void Resume() { stopped = false; }

        internal static void MoveAll(float dt)
        {
            foreach (NavMeshAgent a in Engine.agents.ToArray())
            {
                if (Engine.Live(a) && a.enabled && a.gameObject.activeInHierarchy) a.Move(dt);
            }
        }

        void Move(float dt)
        {
            float step = Math.Min(speed * dt, Left() - stoppingDistance);
            if (!hasPath || stopped || step < arrived)
            {
                velocity = Vector3.zero;
                return;
            }
            Vector3 moved = Vector3.zero;
            while (step > 0 && corners.Count > 0)
            {
                Vector3 to = Flat(corners[0] - transform.position - moved);
                float d = to.magnitude;
                if (d > step)
                {
                    moved += to * (step / d);
                    break;
                }
                moved += to;
                step -= d;
                corners.RemoveAt(0);
            }
            transform.position += moved;
            velocity = moved / dt;
            if (updateRotation && moved != Vector3.zero)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(moved), angularSpeed * dt);
            }
        }

        /// <summary>Fills corners with the path from one point to the other (A* on the grid, a corner
        /// where the way turns), or, when the other can't be reached, to the reachable node nearest it, as
        /// Unity's partial path does; false when either point has no free node within reach.</summary>
        bool Plan(Vector3 from, Vector3 to)
        {
            bool[,] blocked = Blocked(from.y);
            int w = blocked.GetLength(0), start = Nearest(blocked, from), goal = Nearest(blocked, to);
            if (start < 0 || goal < 0) return false;
            float[] cost = Enumerable.Repeat(float.PositiveInfinity, blocked.Length).ToArray();
            int[] previous = new int[blocked.Length];
            PriorityQueue<int, float> open = new PriorityQueue<int, float>();
            cost[start] = 0f;
            open.Enqueue(start, 0f);
            int end = start;
            while (open.TryDequeue(out int n, out float _) && n != goal)
            {
                if (Flat(Node(n, w) - to).sqrMagnitude < Flat(Node(end, w) - to).sqrMagnitude) end = n;
                int x = n % w, z = n / w;
                for (int dx = -1; dx <= 1; dx++)
                {
                    for (int dz = -1; dz <= 1; dz++)
                    {
                        if (Closed(blocked, x + dx, z + dz) || Closed(blocked, x + dx, z) || Closed(blocked, x, z + dz)) continue;
                        int m = n + dx + dz * w;
                        float c = cost[n] + spacing * (dx != 0 && dz != 0 ? 1.41421356f : 1f);
                        if (c >= cost[m]) continue;
                        cost[m] = c;
                        previous[m] = n;
                        open.Enqueue(m, c + Flat(Node(m, w) - Node(goal, w)).magnitude);
                    }
                }
            }
            if (!float.IsPositiveInfinity(cost[goal])) end = goal;
            corners.Add(end == goal && Flat(Node(goal, w) - to).magnitude < spacing ? to : Node(end, w));
            for (int n = end; n != start && previous[n] != start; n = previous[n])
            {
                int p = previous[n];
                if (n - p != p - previous[p]) corners.Add(Node(p, w));
            }
            corners.Reverse();
            return true;
        }

        static Vector3 Node(int n, int w) => gridMin + new Vector3(n % w * spacing, 0f, n / w * spacing);

        static bool Closed(bool[,] blocked, int x, int z) =>
            x < 0 || z < 0 || x >= blocked.GetLength(0) || z >= blocked.GetLength(1) || blocked[x, z];

        /// <summary>The free node nearest the point, within reach; -1 when there is none.</summary>
        static int Nearest(bool[,] blocked, Vector3 p)
        {
            int w = blocked.GetLength(0), best = -1;
            int x0 = (int)Math.Round((p.x - gridMin.x) / spacing), z0 = (int)Math.Round((p.z - gridMin.z) / spacing);
            for (int x = x0 - reach; x <= x0 + reach; x++)
            {
                for (int z = z0 - reach; z <= z0 + reach; z++)
                {
                    if (Closed(blocked, x, z)) continue;
                    if (best < 0 || Flat(Node(x + z * w, w) - p).sqrMagnitude < Flat(Node(best, w) - p).sqrMagnitude) best = x + z * w;
                }
            }
            return best;
        }

        /// <summary>The blocked nodes for this agent at height y: the static colliders' (those with no
        /// rigidbody and no NavMeshObstacle), then the other blocking colliders' (agents' aside).</summary>
        bool[,] Blocked(float y)
        {
            List<Collider> statics = new List<Collider>(), others = new List<Collider>();
            foreach (Collider c in Engine.colliders)
            {
                if (!c.Active || c.isTrigger || c.GetComponent<NavMeshAgent>() != null) continue;
                Rigidbody body = c.attachedRigidbody;
                NavMeshObstacle obstacle = c.GetComponent<NavMeshObstacle>();
                if (body == null && obstacle == null) statics.Add(c);
                else if ((body == null || body.isKinematic) && (obstacle == null || obstacle.enabled)) others.Add(c);
            }
            if (gridBlocked == null || y != gridMin.y || radius != gridRadius || !statics.SequenceEqual(gridFrom))
            {
                Vector3 min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue;
                foreach (Collider c in statics)
                {
                    Shape s = c.World();
                    min = Vector3.Min(min, s.min);
                    max = Vector3.Max(max, s.max);
                }
                gridMin = new Vector3(min.x, y, min.z);
                gridRadius = radius;
                gridFrom = statics;
                gridBlocked = new bool[(int)((max.x - min.x) / spacing) + 1, (int)((max.z - min.z) / spacing) + 1];
                foreach (Collider c in statics) Mark(gridBlocked, c.World());
            }
            bool[,] blocked = (bool[,])gridBlocked.Clone();
            foreach (Collider c in others) Mark(blocked, c.World());
            return blocked;
        }

        /// <summary>Blocks the nodes where the agent's footprint, radius wide and half a radius up and down
        /// from its height, meets the shape.</summary>
        void Mark(bool[,] blocked, Shape s)
        {
            Vector3 half = new Vector3(radius, radius / 2, radius);
            int x1 = Math.Max(0, (int)Math.Ceiling((s.min.x - radius - gridMin.x) / spacing));
            int z1 = Math.Max(0, (int)Math.Ceiling((s.min.z - radius - gridMin.z) / spacing));
            for (int x = x1; x < blocked.GetLength(0) && gridMin.x + x * spacing <= s.max.x + radius; x++)
            {
                for (int z = z1; z < blocked.GetLength(1) && gridMin.z + z * spacing <= s.max.z + radius; z++)
                {
                    Vector3 c = gridMin + new Vector3(x * spacing, 0f, z * spacing);
                    Shape foot = new Shape { center = c, half = half, rot = Quaternion.identity, min = c - half, max = c + half };
                    if (Physics.Overlap(foot, s)) blocked[x, z] = true;
                }
            }
        }
    }
}
