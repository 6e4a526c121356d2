// Stand-in for Unity's 2D physics, plain: bodies move by their velocity, circle colliders raise OnTriggerEnter2D when they begin to overlap.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		/// <summary>
		/// Step never reads this, so bodies feel no gravity here, unlike Unity, where gravity times
		/// this scale speeds them up.
		/// </summary>
		public float gravityScale = 1f;

		/// <summary>
		/// Mass is ignored: velocity changes as it would for a mass of 1, while Unity divides the
		/// force by the body's mass.
		/// </summary>
		public void AddForce(Vector2 force)
		{
			velocity = velocity + force * Time.fixedDeltaTime;
		}
	}

	public class Collider2D : Behaviour
	{
		public float radius = 50f;
	}

	public static class Physics2D
	{
		static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		static List<Collider2D> Colliders()
		{
			return SceneGraph.roots.ToList().SelectMany(r => SceneGraph.Tree(r, false))
				.SelectMany(g => g.components.OfType<Collider2D>()).Where(c => c.enabled).ToList();
		}

		static bool Overlap(Vector2 point, float radius, Collider2D c)
		{
			return ((Vector2)c.transform.position - point).magnitude <= radius + c.radius;
		}

		public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask)
		{
			return Colliders().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Overlap(point, radius, c));
		}

		internal static void Step(float dt)
		{
			foreach (GameObject g in SceneGraph.roots.ToList().SelectMany(r => SceneGraph.Tree(r, false)).ToList()) {
				Rigidbody2D body = g.GetComponent<Rigidbody2D>();
				if (body != null) g.transform.position = g.transform.position + (Vector3)(body.velocity * dt);
			}
			List<Collider2D> colliders = Colliders();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					// Any overlapping pair with a body raises OnTriggerEnter2D, while Unity does
					// so only when a collider is a trigger and otherwise sends collision messages.
					if (a.rigidbody2D == null && b.rigidbody2D == null) continue;
					if (Overlap(a.transform.position, a.radius, b)) now.Add((a, b));
				}
			}
			foreach ((Collider2D a, Collider2D b) in now.Where(p => !touching.Contains(p)).ToList()) {
				if (a.enabled && b.enabled && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy) {
					Messages.Send(a.gameObject, "OnTriggerEnter2D", b, false);
					Messages.Send(b.gameObject, "OnTriggerEnter2D", a, false);
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		internal static void Clear()
		{
			touching.Clear();
		}
	}
}
