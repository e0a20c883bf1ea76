// Stand-in for Unity's physics (UnityEngine): not a physics engine. Each fixed step moves the non-kinematic
// bodies by their velocity (plus ConstantForce) and turns them by their angular velocity; when two enabled
// colliders start to overlap, a trigger gets OnTriggerEnter, otherwise both objects get OnCollisionEnter and a
// struck non-kinematic body is pushed away along the contact normal and tipped over. No gravity, no floor.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float mass = 1, drag, angularDrag = 0.05f;
        public bool isKinematic;
        /// <summary>
        /// This is a constant here. In Unity, maxAngularVelocity is a per-body property that
        /// defaults to 7 and can be changed.
        /// </summary>
        public const float maxAngularVelocity = 7;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode, mass);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            // Torque is divided by mass here. Unity divides it by the body's inertia tensor
            // instead.
            angularVelocity += Change(torque, mode, mass);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }
        static Vector3 Change(Vector3 v, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return v / mass * Time.fixedDeltaTime;
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }
        /// <summary>
        /// Does nothing. Unity puts the body to sleep until something wakes it.
        /// </summary>
        public void Sleep() { }
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 force;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public Vector3 center;
        public Rigidbody attachedRigidbody
        {
            get { for (Transform t = transform; t != null; t = t.parent) { var rb = t.GetComponent<Rigidbody>(); if (rb != null) return rb; } return null; }
        }
        internal virtual float Radius => 0;
        internal Vector3 WorldCenter => transform.TransformPoint(center);
    }
    public class SphereCollider : Collider { public float radius = 0.5f; internal override float Radius => radius; }
    /// <summary>Met as a sphere of its radius.</summary>
    public class CapsuleCollider : Collider { public float radius = 0.5f; internal override float Radius => radius; }
    /// <summary>Met as a sphere of its radius.</summary>
    public class MeshCollider : Collider { public float radius = 0.06f; internal override float Radius => radius; }
    public class BoxCollider : Collider { public Vector3 size = Vector3.one; }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        const float Restitution = 0.8f, TipPerSpeed = 4f;
        static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = (Math.Min(layer1, layer2), Math.Max(layer1, layer2));
            if (ignore) ignored.Add(key); else ignored.Remove(key);
        }

        static bool Dynamic(Rigidbody rb) => rb != null && !rb.isKinematic;

        internal static void Step(float dt)
        {
            var colliders = new List<Collider>();
            foreach (GameObject go in Engine.Objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Rigidbody rb && Dynamic(rb)) Move(rb, dt);
                    else if (c is Collider col && col.enabled) colliders.Add(col);
                }
            }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (a.gameObject == b.gameObject || (ra != null && ra == rb)) continue;
                    if (ignored.Contains((Math.Min(a.gameObject.layer, b.gameObject.layer), Math.Max(a.gameObject.layer, b.gameObject.layer)))) continue;
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (!(Dynamic(ra) || Dynamic(rb) || (trigger && (ra != null || rb != null)))) continue;
                    if (!Overlap(a, b, out Vector3 point, out Vector3 normal)) continue;
                    now.Add((a, b));
                    // Only the first step of an overlap sends a message. Nothing plays the part of
                    // Unity's OnTriggerStay, OnTriggerExit, OnCollisionStay or OnCollisionExit.
                    if (touching.Contains((a, b))) continue;
                    if (trigger)
                    {
                        a.gameObject.SendMessage("OnTriggerEnter", b);
                        b.gameObject.SendMessage("OnTriggerEnter", a);
                    }
                    else Contact(a, b, ra, rb, point, normal);
                }
            touching = now;
        }

        static void Move(Rigidbody rb, float dt)
        {
            ConstantForce cf = rb.GetComponent<ConstantForce>();
            if (cf != null && cf.enabled) rb.velocity += cf.force / rb.mass * dt;
            rb.velocity *= Math.Max(0, 1 - rb.drag * dt);
            rb.angularVelocity *= Math.Max(0, 1 - rb.angularDrag * dt);
            Transform t = rb.transform;
            t.position += rb.velocity * dt;
            float w = rb.angularVelocity.magnitude;
            if (w > 1e-4f) t.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, rb.angularVelocity) * t.rotation;
        }

        /// <summary>Spheres against spheres and boxes; the normal points from a to b.</summary>
        static bool Overlap(Collider a, Collider b, out Vector3 point, out Vector3 normal)
        {
            point = normal = Vector3.zero;
            // Two boxes never meet here, while Unity collides boxes with each other.
            if (a is BoxCollider && b is BoxCollider) return false;
            if (a is BoxCollider box) { bool hit = Overlap(b, a, out point, out normal); normal = -normal; return hit; }
            Vector3 c = a.WorldCenter;
            if (b is BoxCollider bb)
            {
                Transform t = bb.transform;
                // Box size is scaled only by the box's own localScale, and sphere radii are not
                // scaled at all. Unity scales colliders by the object's world (lossy) scale.
                Vector3 half = Vector3.Scale(bb.size, t.localScale) / 2;
                Vector3 local = Quaternion.Inverse(t.rotation) * (c - bb.WorldCenter);
                Vector3 clamped = new Vector3(Mathf.Clamp(local.x, -half.x, half.x), Mathf.Clamp(local.y, -half.y, half.y), Mathf.Clamp(local.z, -half.z, half.z));
                point = bb.WorldCenter + t.rotation * clamped;
                Vector3 d = point - c;
                if (d.magnitude >= a.Radius) return false;
                normal = d.magnitude > 1e-5f ? d.normalized : (bb.WorldCenter - c).normalized;
                return true;
            }
            Vector3 between = b.WorldCenter - c;
            if (between.magnitude >= a.Radius + b.Radius) return false;
            normal = between.normalized;
            point = c + normal * a.Radius;
            return true;
        }

        static void Contact(Collider a, Collider b, Rigidbody ra, Rigidbody rb, Vector3 point, Vector3 n)
        {
            Vector3 va = ra != null ? ra.velocity : Vector3.zero, vb = rb != null ? rb.velocity : Vector3.zero;
            Vector3 relative = va - vb;
            float approach = Vector3.Dot(relative, n);
            if (approach > 0)
            {
                float inverseA = Dynamic(ra) ? 1 / ra.mass : 0, inverseB = Dynamic(rb) ? 1 / rb.mass : 0;
                float j = (1 + Restitution) * approach / (inverseA + inverseB);
                if (Dynamic(ra)) Push(ra, -n * (j * inverseA));
                if (Dynamic(rb)) Push(rb, n * (j * inverseB));
            }
            a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b, relativeVelocity = relative, contacts = new[] { new ContactPoint { point = point } } });
            b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a, relativeVelocity = relative, contacts = new[] { new ContactPoint { point = point } } });
        }

        static void Push(Rigidbody body, Vector3 change)
        {
            body.velocity += change;
            Vector3 axis = Vector3.Cross(Vector3.up, new Vector3(change.x, 0, change.z));
            if (axis.magnitude < 1e-4f) return;
            body.angularVelocity += axis.normalized * Math.Min(change.magnitude * TipPerSpeed, Rigidbody.maxAngularVelocity);
        }
    }
}
