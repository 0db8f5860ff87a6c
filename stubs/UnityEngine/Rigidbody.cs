// Stand-in for Unity's UnityEngine.Rigidbody: not simulated. Forces are summed in addedForce; impulses and velocity changes go into velocity.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public bool isKinematic { get; set; }
		public float mass { get; set; } = 1f;
		public Vector3 velocity { get; set; }
		public Vector3 addedForce { get; set; }

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			addedForce += force;
			if (mode == ForceMode.Impulse) velocity += force / mass;
			else if (mode == ForceMode.VelocityChange) velocity += force;
		}

		// Unity's falloff: full force at the centre, none beyond the radius (a radius of 0 reaches everywhere).
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
		{
			Vector3 d = transform.position - explosionPosition;
			float dist = d.magnitude;
			if (explosionRadius > 0f && dist > explosionRadius) return;
			AddForce(d.normalized * explosionForce * (explosionRadius > 0f ? 1f - dist / explosionRadius : 1f), mode);
		}
	}
}
