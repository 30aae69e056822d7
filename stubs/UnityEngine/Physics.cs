// Stand-in for the Unity engine, not the engine itself: bodies, colliders and a plain physics step.
// Colliders are boxes (the transform's position and scale); a body is tested by its centre alone and
// stops against solid boxes without bouncing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
	}

	public class BoxCollider : Collider
	{
		internal bool Holds (Vector3 point)
		{
			Vector3 centre = transform.position, size = transform.localScale;
			return Mathf.Abs(point.x - centre.x) <= size.x / 2 && Mathf.Abs(point.y - centre.y) <= size.y / 2 && Mathf.Abs(point.z - centre.z) <= size.z / 2;
		}
	}

	public class SphereCollider : Collider
	{
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public struct ClothSphereColliderPair
	{
		public SphereCollider first, second;
	}

	public class Cloth : Component
	{
		public ClothSphereColliderPair[] sphereColliders;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool useGravity = true;
		public bool isKinematic;
		public float drag;
		public RigidbodyConstraints constraints;
		internal int stillSteps;
		internal List<BoxCollider> touching = new List<BoxCollider>(), inside = new List<BoxCollider>();

		public void AddForce (Vector3 force, ForceMode mode)
		{
			velocity = velocity + force;
		}

		// Bodies do not turn.
		public void AddTorque (float x, float y, float z)
		{
		}

		public void AddRelativeTorque (float x, float y, float z)
		{
		}

		public bool IsSleeping () => stillSteps >= 5;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static List<BoxCollider> Boxes () => GameObject.scene.Select(g => g.GetComponent<BoxCollider>()).Where(b => b != null).ToList();

		// The nearest box ahead (+z) of the ray's origin that holds its point.
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			Vector3 o = ray.origin;
			BoxCollider hit = Boxes().Where(b => b.transform.position.z > o.z && b.transform.position.z - o.z <= maxDistance && b.Holds(new Vector3(o.x, o.y, b.transform.position.z)))
				.OrderBy(b => b.transform.position.z).FirstOrDefault();
			hitInfo = new RaycastHit { collider = hit };
			return hit != null;
		}

		// Moves each body one axis at a time, stopping the axis that would enter a solid box, then
		// sends its scripts OnCollisionEnter for boxes newly touched and the trigger messages.
		public static void Simulate (float step)
		{
			foreach(Rigidbody body in GameObject.scene.Select(g => g.GetComponent<Rigidbody>()).Where(r => r != null && !r.isKinematic).ToList())
			{
				GameObject go = body.gameObject;
				Vector3 v = body.velocity;
				if(body.useGravity) v = v + gravity * step;
				body.velocity = v = v * Mathf.Clamp01(1 - body.drag * step);
				Vector3 from = go.transform.position, to = from, d = v * step;
				List<BoxCollider> boxes = Boxes(), touched = new List<BoxCollider>();
				BoxCollider Wall (Vector3 point) => boxes.FirstOrDefault(b => !b.isTrigger && b.gameObject != go && b.Holds(point));
				foreach(Vector3 move in new[] { new Vector3(d.x, 0, 0), new Vector3(0, d.y, 0), new Vector3(0, 0, d.z) })
				{
					BoxCollider wall = Wall(to + move);
					if(wall == null) { to = to + move; continue; }
					// Closes in on the wall's face, so that the body stays in touch with it.
					for(Vector3 part = move * 0.5f; part.magnitude > 0.0001f; part = part * 0.5f) if(Wall(to + part) == null) to = to + part;
					touched.Add(wall);
					v = new Vector3(move.x == 0 ? v.x : 0, move.y == 0 ? v.y : 0, move.z == 0 ? v.z : 0);
				}
				go.transform.position = to;
				body.stillSteps = (to - from).magnitude < 0.001f ? body.stillSteps + 1 : 0;
				foreach(BoxCollider wall in touched.Except(body.touching)) go.SendMessage("OnCollisionEnter", new Collision { gameObject = wall.gameObject });
				body.touching = touched;
				body.velocity = v;
				List<BoxCollider> inside = boxes.Where(b => b.isTrigger && b.Holds(to)).ToList();
				foreach(BoxCollider trigger in inside) go.SendMessage(body.inside.Contains(trigger) ? "OnTriggerStay" : "OnTriggerEnter", trigger);
				foreach(BoxCollider trigger in body.inside.Except(inside)) go.SendMessage("OnTriggerExit", trigger);
				body.inside = inside;
			}
		}
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0, -9.81f);
	}
}
