// Stand-in for Unity's 2D physics, plain: springs, velocity and drag, carried and held bodies,
// circle overlaps and rays. Written from what src/ calls. Not Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public float mass = 1f;
		public Vector2 velocity;
		public float drag;
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		/// <summary>Centre of the circle from the object's position (set by the scene).</summary>
		public Vector2 offset;

		internal Rigidbody2D attachedRigidbody
		{
			get { return this.GetComponentInParent<Rigidbody2D>(); }
		}

		internal Vector2 center
		{
			get { return (Vector2)this.transform.position + this.offset; }
		}
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;
	}

	public class Collision2D
	{
		public Collider2D collider;
		public Vector2 relativeVelocity;
	}

	public struct RaycastHit2D
	{
		public Collider2D collider;
	}

	public class Joint2D : Behaviour
	{
		public Rigidbody2D connectedBody;
		/// <summary>
		/// No code here reads breakForce, so a joint in this stub never breaks, whereas Unity
		/// breaks a joint whose reaction force goes past it.
		/// </summary>
		public float breakForce = float.PositiveInfinity;
		public bool enableCollision;
	}

	public class TargetJoint2D : Joint2D
	{
		public Vector2 target;
		public Vector2 anchor;
		public float maxForce = 1000f;
		public float dampingRatio = 1f;
		public float frequency = 5f;
	}

	public class RelativeJoint2D : Joint2D
	{
		public Vector2 linearOffset;
		public float maxForce = 10000f;
		public float maxTorque = 10000f;
		public float correctionScale = 0.3f;
		public bool autoConfigureOffset = true;
	}

	public class FixedJoint2D : Joint2D
	{
	}

	public static class LayerMask
	{
		public static int NameToLayer(string name)
		{
			// This stub gives 8 for "Bullets" and 0 for any other name, whereas Unity gives -1 for
			// a name that no layer has.
			return name == "Bullets" ? 8 : 0;
		}
	}

	public static class Physics2D
	{
		static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

		static Rigidbody2D HeldBy(Rigidbody2D body)
		{
			var hold = body.gameObject.components.OfType<FixedJoint2D>().FirstOrDefault(x => x.enabled && x.connectedBody);
			return hold ? hold.connectedBody : null;
		}

		/// <summary>
		/// Moves the bodies one step, then sends the trigger and collision messages.
		/// </summary>
		internal static void Step(float dt)
		{
			var bodies = Engine.Active<Rigidbody2D>().ToList();
			var before = bodies.ToDictionary(x => x, x => x.transform.position);
			foreach (var body in bodies)
			{
				var holder = HeldBy(body);
				if (holder)
				{
					body.velocity = holder.velocity;
					continue;
				}
				foreach (var joint in body.gameObject.components.OfType<TargetJoint2D>().Where(x => x.enabled))
				{
					// A damped spring pulling the anchor toward the target, capped by maxForce.
					float w = 2f * (float)Math.PI * joint.frequency;
					var pull = (joint.target - ((Vector2)body.transform.position + joint.anchor)) * (body.mass * w * w);
					var force = pull - body.velocity * (2f * body.mass * joint.dampingRatio * w);
					if (force.magnitude > joint.maxForce)
					{
						force = force.normalized * joint.maxForce;
					}
					body.velocity += force * (dt / body.mass);
				}
				body.velocity = body.velocity / (1f + body.drag * dt);
				body.transform.position += (Vector3)(body.velocity * dt);
			}
			foreach (var joint in Engine.Active<RelativeJoint2D>().Where(x => x.enabled && x.connectedBody))
			{
				var body = joint.GetComponent<Rigidbody2D>();
				var carried = joint.connectedBody;
				if (body && before.ContainsKey(body) && before.ContainsKey(carried) && !HeldBy(carried))
				{
					// The carried body makes the same move as the joint's body this step.
					var move = body.transform.position - before[body];
					carried.transform.position = before[carried] + move;
					carried.velocity = (Vector2)move / dt;
				}
			}
			Overlaps();
		}

		static void Overlaps()
		{
			var colliders = Engine.Active<CircleCollider2D>().Where(x => x.enabled).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					CircleCollider2D a = colliders[i], b = colliders[j];
					Rigidbody2D bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
					// In this stub, overlapping circles are only reported and never pushed apart,
					// and no exit or collision stay messages are sent; Unity resolves the contact
					// and also sends OnTriggerExit2D, OnCollisionStay2D and OnCollisionExit2D.
					if ((!bodyA && !bodyB) || bodyA == bodyB || (a.center - b.center).magnitude >= a.radius + b.radius)
					{
						continue;
					}
					now.Add((a, b));
					bool started = !contacts.Contains((a, b));
					if (a.isTrigger || b.isTrigger)
					{
						if (started)
						{
							Engine.SendAll(a.gameObject, "OnTriggerEnter2D", b);
							Engine.SendAll(b.gameObject, "OnTriggerEnter2D", a);
						}
						Engine.SendAll(a.gameObject, "OnTriggerStay2D", b);
						Engine.SendAll(b.gameObject, "OnTriggerStay2D", a);
					}
					else if (started)
					{
						var velocity = (bodyA ? bodyA.velocity : Vector2.zero) - (bodyB ? bodyB.velocity : Vector2.zero);
						Engine.SendAll(a.gameObject, "OnCollisionEnter2D", new Collision2D { collider = b, relativeVelocity = velocity });
						Engine.SendAll(b.gameObject, "OnCollisionEnter2D", new Collision2D { collider = a, relativeVelocity = -velocity });
					}
				}
			}
			contacts = now;
		}

		/// <summary>
		/// The nearest solid circle along the ray; one holding the origin is hit at once.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			var dir = direction.normalized;
			Collider2D best = null;
			float bestT = float.MaxValue;
			// This stub skips trigger circles and tests only circle colliders, whereas Unity's
			// raycasts hit triggers by default and test every collider shape.
			foreach (var c in Engine.Active<CircleCollider2D>().Where(x => x.enabled && !x.isTrigger))
			{
				var to = c.center - origin;
				float along = to.x * dir.x + to.y * dir.y;
				float miss = to.sqrMagnitude - along * along;
				if (miss > c.radius * c.radius)
				{
					continue;
				}
				float t = to.magnitude <= c.radius ? 0f : along - (float)Math.Sqrt(c.radius * c.radius - miss);
				if (t >= 0 && t <= distance && t < bestT)
				{
					best = c;
					bestT = t;
				}
			}
			return new RaycastHit2D { collider = best };
		}
	}
}
