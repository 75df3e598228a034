// A plain stand-in for the Unity engine's physics: bodies fall and move, boxes touch and push. No physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum CollisionDetectionMode2D { Discrete, Continuous }

	[Flags]
	public enum RigidbodyConstraints2D { FreezePositionX = 1, FreezeRotationZ = 4 }

	/// <summary>
	/// Not a Unity type: what the stand-in's two kinds of body share.
	/// </summary>
	public class Body : Component {
		internal Vector3 v, force;
		internal float gravity = 1f;
		public float mass = 1f;
	}

	public class Rigidbody2D : Body {
		public float angularVelocity;
		public bool freezeRotation;
		public RigidbodyConstraints2D constraints;
		public CollisionDetectionMode2D collisionDetectionMode;

		public Vector2 position { get { return transform.position; } set { transform.position = value; } }
		public Vector2 velocity { get { return v; } set { v = value; } }
		public float gravityScale { get { return gravity; } set { gravity = value; } }
		public void AddForce(Vector2 f) { force = force + f; }
	}

	public class Rigidbody : Body {
		public void AddForce(Vector3 f) { force = force + f; }
	}

	public class Collider2D : Component { }

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1f, 1f);
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	public class Collision {
		public GameObject gameObject;
	}

	static class Physics2D {
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		/// <summary>
		/// Gravity and forces move the bodies; then each pair of boxes that starts to touch gets its
		/// messages, and the lighter body of a touching pair is moved out along y and takes the other's
		/// y velocity.
		/// </summary>
		internal static void Step() {
			foreach (Body b in Object.FindObjectsOfType<Body>()) {
				b.v.x += b.force.x / b.mass / 60f;
				b.v.y += (b.force.y / b.mass - 9.81f * b.gravity) / 60f;
				b.force = new Vector3();
				b.transform.position += new Vector3(b.v.x, b.v.y, 0f) / 60f;
			}
			BoxCollider2D[] cols = Object.FindObjectsOfType<BoxCollider2D>();
			HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < cols.Length; i++) {
				for (int j = i + 1; j < cols.Length; j++) {
					BoxCollider2D a = cols[i], b = cols[j];
					Body ba = BodyOf(a.transform), bb = BodyOf(b.transform);
					if (ba == bb) continue;
					float ma = ba ? ba.mass : float.MaxValue, mb = bb ? bb.mass : float.MaxValue;
					if (ma > mb) (a, b, ba, bb) = (b, a, bb, ba);
					float[] sa = Shape(a), sb = Shape(b);
					bool up = sa[1] >= sb[1];
					float push = Push(sa, sb, up);
					if (float.IsNaN(push)) continue;
					now.Add((cols[i], cols[j]));
					if (!touching.Contains((cols[i], cols[j]))) {
						Hit(ba, a, bb, b);
						Hit(bb, b, ba, a);
					}
					if (ma == mb) continue;
					ba.transform.position += new Vector3(0f, up ? push : -push, 0f);
					ba.v.y = bb ? bb.v.y : 0f;
				}
			}
			touching = now;
		}

		static Body BodyOf(Transform t) {
			Body b = t.GetComponent<Body>();
			return b ? b : t.parent ? BodyOf(t.parent) : null;
		}

		static void Hit(Body mine, Collider2D me, Body other, Collider2D it) {
			GameObject g = mine ? mine.gameObject : me.gameObject, o = other ? other.gameObject : it.gameObject;
			foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToList()) {
				if (mine is Rigidbody) Host.Send(m, "OnCollisionEnter", new Collision { gameObject = o });
				else Host.Send(m, "OnCollisionEnter2D", new Collision2D { gameObject = o });
			}
		}

		/// <summary>
		/// A box: its centre, the cosine and sine of its turn about z, and its half sizes.
		/// </summary>
		static float[] Shape(BoxCollider2D k) {
			double turn = k.transform.eulerAngles.z * Math.PI / 180.0;
			Vector3 p = k.transform.position;
			return new[] { p.x, p.y, (float)Math.Cos(turn), (float)Math.Sin(turn), k.size.x / 2f, k.size.y / 2f };
		}

		/// <summary>
		/// The low (side -1) or high (side 1) end of the box along the unit axis (nx, ny).
		/// </summary>
		static float End(float[] s, float nx, float ny, float side) {
			return s[0] * nx + s[1] * ny + side * (s[4] * Math.Abs(s[2] * nx + s[3] * ny) + s[5] * Math.Abs(s[2] * ny - s[3] * nx));
		}

		/// <summary>
		/// NaN where the boxes are apart along one of their axes; else how far a must move along y,
		/// up or down, to clear b.
		/// </summary>
		static float Push(float[] a, float[] b, bool up) {
			float least = float.MaxValue;
			foreach (float[] s in new[] { a, b }) {
				for (int k = 0; k < 2; k++) {
					float nx = k == 0 ? s[2] : -s[3], ny = k == 0 ? s[3] : s[2];
					if (ny < 0) { nx = -nx; ny = -ny; }
					float aLow = End(a, nx, ny, -1), aHigh = End(a, nx, ny, 1), bLow = End(b, nx, ny, -1), bHigh = End(b, nx, ny, 1);
					if (aLow > bHigh + 1e-4f || bLow > aHigh + 1e-4f) return float.NaN;
					if (ny > 1e-6f) least = Math.Min(least, (up ? bHigh - aLow : aHigh - bLow) / ny);
				}
			}
			return Math.Max(least, 0f);
		}
	}
}
