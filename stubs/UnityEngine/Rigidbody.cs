// Stand-in for UnityEngine.Rigidbody: holds a body's physical values. There is no simulation, so
// nothing moves it: forces change its velocities at once, MovePosition places it.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public float sleepThreshold { get; set; } = 0.005f;

        // Impulse and VelocityChange apply whole; Force and Acceleration over the frame's time step.
        // Kinematic bodies ignore forces.
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                velocity += VelocityChange(force, mode);
            }
        }

        // A force pushing at a world point also turns the body about its position (its centre of mass here).
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        // The stand-in has no inertia tensor: the body turns as if its inertia were its mass on every axis.
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic)
            {
                angularVelocity += VelocityChange(torque, mode);
            }
        }

        // Torque about the body's own axes.
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(transform.TransformDirection(torque), mode);
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        private Vector3 VelocityChange(Vector3 amount, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return amount / mass;
                case ForceMode.VelocityChange: return amount;
                case ForceMode.Acceleration: return amount * Time.deltaTime;
                default: return amount / mass * Time.deltaTime;
            }
        }
    }
}
