// Stand-in for the game engine's physics (namespace UnityEngine), kept plain: rigidbodies integrate forces,
// gravity and drag and rest on the active terrain; rays hit only the terrain; the ground is the one contact
// found here, the host delivers the others.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rigidbodies gather force and torque between steps, and Physics.Step integrates each
    /// non-kinematic body that World finds. Each body is then stood on the active terrain, and the
    /// ground contact is reported through Host. Rays, character controllers and bodies see only the
    /// terrain, whose heights TerrainData interpolates bilinearly from a grid of fractions of
    /// size.y.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public Vector3 centerOfMass;
        public Vector3 inertiaTensor = Vector3.one;
        [NonSerialized] Vector3 force, torque;
        [NonSerialized] float stillTime;
        [NonSerialized] bool onGround;

        public Vector3 worldCenterOfMass => transform.TransformPoint(centerOfMass);

        public void AddForce(Vector3 f) => AddForce(f, ForceMode.Force);
        public void AddForce(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: force += f; break;
                case ForceMode.Acceleration: force += f * mass; break;
                case ForceMode.Impulse: velocity += f / mass; break;
                case ForceMode.VelocityChange: velocity += f; break;
            }
            stillTime = 0;
        }
        public void AddRelativeForce(Vector3 f, ForceMode mode) => AddForce(transform.TransformDirection(f), mode);
        public void AddForceAtPosition(Vector3 f, Vector3 position)
        {
            AddForce(f, ForceMode.Force);
            torque += Vector3.Cross(position - worldCenterOfMass, f);
        }
        public bool IsSleeping() => stillTime > 0.5f;

        internal void Integrate(float dt, Terrain terrain)
        {
            Vector3 accel = force / mass + (useGravity ? Physics.gravity : Vector3.zero);
            velocity = (velocity + accel * dt) * Mathf.Clamp01(1f - drag * dt);
            // Torque turns through the inertia of the body's own axes.
            Vector3 localTorque = transform.InverseTransformDirection(torque);
            Vector3 alpha = transform.TransformDirection(new Vector3(localTorque.x / inertiaTensor.x, localTorque.y / inertiaTensor.y, localTorque.z / inertiaTensor.z));
            angularVelocity = (angularVelocity + alpha * dt) * Mathf.Clamp01(1f - angularDrag * dt);
            force = torque = Vector3.zero;
            Vector3 pivot = worldCenterOfMass;
            float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
            if (angle > 0)
            {
                Quaternion turn = Quaternion.AngleAxis(angle, angularVelocity);
                transform.rotation = turn * transform.rotation;
                transform.position = pivot + turn * (transform.position - pivot);
            }
            transform.position += velocity * dt;
            if (terrain != null) Ground(terrain);
            bool still = velocity.sqrMagnitude < 0.005f && angularVelocity.sqrMagnitude < 0.005f;
            stillTime = still ? stillTime + dt : 0;
        }

        // Below the terrain's surface the body is set on it, its speed into the ground removed and the
        // rest slowed by friction (0.6, the engine's default); it gets OnCollisionEnter on the first
        // touch, OnCollisionStay after, with the ground's velocity against it at impact.
        void Ground(Terrain terrain)
        {
            Vector3 p = transform.position;
            float ground = terrain.SampleHeight(p) + terrain.transform.position.y;
            bool touched = onGround;
            onGround = terrain.Covers(p) && p.y <= ground;
            if (!onGround) return;
            transform.position = new Vector3(p.x, ground, p.z);
            Vector3 normal = terrain.NormalAt(p), impact = velocity;
            float into = Mathf.Max(0, -Vector3.Dot(velocity, normal));
            velocity = Vector3.MoveTowards(velocity + normal * into, Vector3.zero, 0.6f * into);
            angularVelocity = Vector3.MoveTowards(angularVelocity, Vector3.zero, 0.6f * into);
            Host.Contact(touched ? "OnCollisionStay" : "OnCollisionEnter", gameObject, terrain.gameObject, impact, transform.position, normal);
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.rigidbody != null) return t.gameObject.rigidbody;
                return null;
            }
        }
    }

    public class MeshCollider : Collider { }

    // Moves its transform and stands it on the active terrain.
    public class CharacterController : Collider
    {
        /// <summary>
        /// slopeLimit is never read here, while Unity's controller will not climb slopes steeper
        /// than it.
        /// </summary>
        public float slopeLimit = 45f;
        public bool detectCollisions = true;
        [NonSerialized] bool grounded;
        public bool isGrounded => grounded;

        /// <summary>
        /// Unity's Move returns CollisionFlags and collides with every collider, while this one
        /// returns nothing and only clamps to the terrain.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 p = transform.position + motion;
            Terrain terrain = Terrain.activeTerrain;
            grounded = false;
            if (terrain != null)
            {
                float ground = terrain.SampleHeight(p) + terrain.transform.position.y;
                if (p.y <= ground + 0.01f)
                {
                    p.y = ground;
                    grounded = true;
                }
            }
            transform.position = p;
        }
    }

    /// <summary>
    /// No joint is solved here: connectedBody is not held and breakForce never breaks anything,
    /// unlike Unity's joints.
    /// </summary>
    public class Joint : Component
    {
        public Rigidbody connectedBody;
        public float breakForce = float.PositiveInfinity;
    }

    public class HingeJoint : Joint { }

    public struct ContactPoint
    {
        public Collider thisCollider;
        public Vector3 point;
        public Vector3 normal;
        internal ContactPoint(Collider thisCollider, Vector3 point, Vector3 normal)
        {
            this.thisCollider = thisCollider;
            this.point = point;
            this.normal = normal;
        }
    }

    public class Collision
    {
        public Collider collider;
        public Rigidbody rigidbody;
        public GameObject gameObject;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        internal Collision(Collider other, GameObject otherObject, Vector3 relativeVelocity, ContactPoint contact)
        {
            collider = other;
            gameObject = otherObject;
            rigidbody = other != null ? other.attachedRigidbody : otherObject.rigidbody;
            this.relativeVelocity = relativeVelocity;
            contacts = new[] { contact };
        }
    }

    public class ControllerColliderHit
    {
        public CharacterController controller;
        public Collider collider;
        public Rigidbody rigidbody;
        public Vector3 point;
        public Vector3 normal;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);

        /// <summary>
        /// This is an empty body, while Unity stops the two colliders from colliding. No
        /// collider-to-collider contacts are computed here.
        /// </summary>
        public static void IgnoreCollision(Collider a, Collider b) { }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) =>
            Raycast(origin, direction, out hit, float.PositiveInfinity, -1);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance) =>
            Raycast(origin, direction, out hit, distance, -1);

        /// <summary>
        /// Only the active terrain is hit, found by stepping along the ray and bisecting the
        /// crossing, while Unity tests every collider in the mask.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask)
        {
            hit = new RaycastHit();
            Terrain terrain = Terrain.activeTerrain;
            if (terrain == null || direction.sqrMagnitude < 1e-12f || (layerMask & (1 << terrain.gameObject.layer)) == 0) return false;
            Vector3 dir = direction.normalized;
            TerrainData data = terrain.terrainData;
            float reach = Mathf.Min(distance, data.size.magnitude + Mathf.Abs(origin.y) + 10f);
            float step = Mathf.Max(0.05f, Mathf.Min(data.size.x, data.size.z) / Mathf.Max(1, data.heightmapResolution - 1) * 0.5f);
            float Above(float t)
            {
                Vector3 p = origin + dir * t;
                return terrain.Covers(p) ? p.y - terrain.SampleHeight(p) - terrain.transform.position.y : 1f;
            }
            float before = Above(0), t0 = 0;
            for (float t = Mathf.Min(step, reach); t0 < reach; t = Mathf.Min(t + step, reach))
            {
                float now = Above(t);
                if (before >= 0 && now < 0)
                {
                    float lo = t0, hi = t;
                    for (int i = 0; i < 20; i++)
                    {
                        float mid = (lo + hi) * 0.5f;
                        if (Above(mid) >= 0) lo = mid; else hi = mid;
                    }
                    hit.distance = lo;
                    hit.point = origin + dir * lo;
                    hit.normal = terrain.NormalAt(hit.point);
                    hit.collider = terrain.collider;
                    return true;
                }
                before = now;
                t0 = t;
            }
            return false;
        }

        internal static void Step(float dt)
        {
            Terrain terrain = Terrain.activeTerrain;
            foreach (Object o in World.FindAll(typeof(Rigidbody)))
            {
                var body = (Rigidbody)o;
                if (!body.isKinematic) body.Integrate(dt, terrain);
            }
        }
    }

    public class TerrainData
    {
        public Vector3 size = new Vector3(1000, 600, 1000);
        public int heightmapResolution = 33;
        float[,] heights = new float[33, 33];

        // Heights are fractions of size.y, indexed [z, x] from the terrain's corner.
        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            if (heights.GetLength(0) != heightmapResolution) heights = new float[heightmapResolution, heightmapResolution];
            for (int z = 0; z < values.GetLength(0); z++)
                for (int x = 0; x < values.GetLength(1); x++)
                    heights[yBase + z, xBase + x] = values[z, x];
        }

        public float GetInterpolatedHeight(float u, float v)
        {
            int n = heights.GetLength(0) - 1;
            float fx = Mathf.Clamp01(u) * n, fz = Mathf.Clamp01(v) * n;
            int x = Math.Min((int)fx, n - 1), z = Math.Min((int)fz, n - 1);
            float ax = fx - x, az = fz - z;
            float h = Mathf.Lerp(Mathf.Lerp(heights[z, x], heights[z, x + 1], ax), Mathf.Lerp(heights[z + 1, x], heights[z + 1, x + 1], ax), az);
            return h * size.y;
        }

        public Vector3 GetInterpolatedNormal(float u, float v)
        {
            float du = 1f / Mathf.Max(1, heights.GetLength(0) - 1);
            float dx = (GetInterpolatedHeight(u + du, v) - GetInterpolatedHeight(u - du, v)) / (2 * du * size.x);
            float dz = (GetInterpolatedHeight(u, v + du) - GetInterpolatedHeight(u, v - du)) / (2 * du * size.z);
            return new Vector3(-dx, 1, -dz).normalized;
        }
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData = new TerrainData();
        public float detailObjectDistance = 80;
        public float basemapDistance = 1000;
        public float treeDistance = 2000;
        public float treeBillboardDistance = 50;
        public int heightmapMaximumLOD;
        public float heightmapPixelError = 5;

        public static Terrain activeTerrain
        {
            get
            {
                Object[] all = FindObjectsOfType(typeof(Terrain));
                for (int i = all.Length - 1; i >= 0; i--)
                    if (((Terrain)all[i]).enabled) return (Terrain)all[i];
                return null;
            }
        }

        // The height of the surface at a world position, relative to the terrain's own height.
        public float SampleHeight(Vector3 worldPosition)
        {
            Vector3 local = worldPosition - transform.position;
            return terrainData.GetInterpolatedHeight(local.x / terrainData.size.x, local.z / terrainData.size.z);
        }

        internal bool Covers(Vector3 p)
        {
            Vector3 local = p - transform.position;
            return local.x >= 0 && local.z >= 0 && local.x <= terrainData.size.x && local.z <= terrainData.size.z;
        }

        internal Vector3 NormalAt(Vector3 p)
        {
            Vector3 local = p - transform.position;
            return terrainData.GetInterpolatedNormal(local.x / terrainData.size.x, local.z / terrainData.size.z);
        }
    }
}
