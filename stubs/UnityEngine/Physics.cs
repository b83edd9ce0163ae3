// Stand-in for Unity's physics types (the engine is not here): Rigidbody keeps what is applied and moves nothing;
// colliders hold their values; Collision and ContactPoint are made by the host, which sends OnCollision*/OnTrigger*;
// Physics.Raycast finds nothing.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public float mass = 1f, maxAngularVelocity = 7f;
        /// <summary>Sums of what was applied (world space); nothing moves.</summary>
        public Vector3 appliedForce, appliedTorque;
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { appliedForce += force; }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { appliedTorque += torque; }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { appliedTorque += transform.rotation * torque; }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
    }
    public class BoxCollider : Collider { }
    public class WheelCollider : Collider { }

    public struct ContactPoint
    {
        public ContactPoint(Collider thisCollider, Collider otherCollider, Vector3 point, Vector3 normal)
        {
            this.thisCollider = thisCollider; this.otherCollider = otherCollider; this.point = point; this.normal = normal;
        }
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
        public Vector3 point { get; }
        public Vector3 normal { get; }
    }

    public class Collision
    {
        public Collision(Collider collider, Vector3 relativeVelocity, ContactPoint[] contacts)
        {
            this.collider = collider; this.relativeVelocity = relativeVelocity; this.contacts = contacts;
        }
        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public float distance { get; }
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = default(RaycastHit); return false; }
    }
}
