// Engine stand-in: plain physics. Colliders are boxes along the axes (rotation is ignored), bodies
// fall and are pushed, stand on static colliders and pass through each other, and triggers report
// what starts to overlap them. Not the engine itself; see README.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Impulse
	}

	public enum RigidbodyConstraints
	{
		None
	}

	public struct LayerMask
	{
		public static int NameToLayer(string layerName)
		{
			return Array.IndexOf(Engine.layerNames, layerName);
		}
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public RigidbodyConstraints constraints;
		internal Vector3 force, impulse;

		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Impulse)
				impulse += f;
			else force += f;
		}

		// Rotation is not simulated, so the point does not matter.
		public void AddForceAtPosition(Vector3 f, Vector3 position)
		{
			AddForce(f);
		}

		public void ResetCenterOfMass()
		{
		}
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		internal HashSet<Collider> touching = new HashSet<Collider>();

		public abstract Bounds bounds { get; }

		// The Rigidbody on this object or its nearest parent.
		public Rigidbody attachedRigidbody
		{
			get {
				for (Transform t = transform; t != null; t = t.parent)
					if (t.GetComponent<Rigidbody>())
						return t.GetComponent<Rigidbody>();
				return null;
			}
		}

		public Vector3 ClosestPointOnBounds(Vector3 p)
		{
			Bounds b = bounds;
			return new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));
		}

		// Where the ray first meets the box, within maxDistance.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { bounds.min.x, bounds.min.y, bounds.min.z }, hi = { bounds.max.x, bounds.max.y, bounds.max.z };
			float near = 0, far = maxDistance;
			for (int i = 0; i < 3; i++) {
				if (d[i] == 0) {
					if (o[i] < lo[i] || o[i] > hi[i])
						return false;
					continue;
				}
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				near = Math.Max(near, Math.Min(a, b));
				far = Math.Min(far, Math.Max(a, b));
				if (near > far)
					return false;
			}
			hitInfo.point = ray.origin + ray.direction * near;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds => new Bounds(transform.TransformPoint(center), size);
	}

	public static class Physics
	{
		static Vector3 gravity = new Vector3(0, -9.81f, 0);

		// Taken as its box.
		public static bool CheckCapsule(Vector3 start, Vector3 end, float radius, int layerMask)
		{
			Vector3 half = new Vector3(Math.Abs(end.x - start.x), Math.Abs(end.y - start.y), Math.Abs(end.z - start.z)) / 2;
			return OverlapBox((start + end) / 2, half + Vector3.one * radius, Quaternion.identity, layerMask).Length > 0;
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask)
		{
			Bounds box = new Bounds(center, halfExtents * 2);
			return Engine.Active<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.Intersects(box)).ToArray();
		}

		internal static void Step(float dt)
		{
			List<Collider> colliders = Engine.Active<Collider>();
			List<Collider> statics = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == null).ToList();
			foreach (Rigidbody body in Engine.Active<Rigidbody>()) {
				body.velocity += (gravity + body.force / body.mass) * dt + body.impulse / body.mass;
				body.force = body.impulse = Vector3.zero;
				body.transform.position += body.velocity * dt;
				foreach (Collider c in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body))
					foreach (Collider s in statics.Where(s => s.bounds.Intersects(c.bounds))) {
						body.transform.position += Vector3.up * (s.bounds.max.y - c.bounds.min.y);
						body.velocity.y = Mathf.Max(body.velocity.y, 0);
					}
			}
			foreach (Collider trigger in colliders.Where(c => c.isTrigger)) {
				HashSet<Collider> now = colliders.Where(c => c != trigger && c.bounds.Intersects(trigger.bounds)).ToHashSet();
				foreach (Collider other in now.Except(trigger.touching))
					foreach (MonoBehaviour b in trigger.GetComponents<MonoBehaviour>())
						Engine.Send(b, "OnTriggerEnter", other);
				trigger.touching = now;
			}
		}
	}
}
