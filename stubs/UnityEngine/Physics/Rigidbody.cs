// Stand-in for UnityEngine.Rigidbody (Unity engine): keeps a velocity and moves its transform by it in
// every fixed physics step; with useGravity it falls and comes to rest on the colliders below it, and a
// move along the ground stops at the collider in its way, which it then touches (the only contact
// response). Its colliders get OnTriggerEnter/OnCollisionEnter from Physics' step and can be swept with
// SweepTest.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody : Component
	{
		private Vector3 m_velocity;
		// Velocity change from AddForce, applied in the next physics step as Unity does.
		private Vector3 m_pendingVelocity;
		private bool m_useGravity = true;
		private bool m_isKinematic;
		private bool m_freezeRotation;
		private float m_drag;
		// Where the body stood after the last step it took part in, and that step's number.
		private Vector3 m_stepPosition;
		private int m_step = -1;
		// The collider its last move along the ground stopped at (null: it went free).
		private Collider m_wall;
		/// <summary>The collider this step's move stopped at when it did not stop at it the step before: a contact
		/// that begins, for Physics' step to tell both of.</summary>
		internal Collider touched;

		protected Rigidbody()
		{
			Physics.EnsureStarted();
		}

		/// <summary>The transform's world position; setting it moves the transform at once.</summary>
		public Vector3 position
		{
			get { return transform.position; }
			set { transform.position = value; }
		}

		public Vector3 velocity
		{
			get { return m_velocity; }
			set { m_velocity = value; }
		}

		/// <summary>Whether Physics.gravity pulls the body (true by default, as in Unity).</summary>
		public bool useGravity
		{
			get { return m_useGravity; }
			set { m_useGravity = value; }
		}

		/// <summary>A kinematic body is not moved by its velocity nor by forces.</summary>
		public bool isKinematic
		{
			get { return m_isKinematic; }
			set { m_isKinematic = value; }
		}

		/// <summary>Kept for the scripts; nothing rotates bodies.</summary>
		public bool freezeRotation
		{
			get { return m_freezeRotation; }
			set { m_freezeRotation = value; }
		}

		/// <summary>Linear damping: each step the velocity is divided by (1 + drag * step).</summary>
		public float drag
		{
			get { return m_drag; }
			set { m_drag = value; }
		}

		/// <summary>Changes the velocity in the next step by a*dt (ForceMode.Acceleration).</summary>
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (m_isKinematic)
			{
				return;
			}
			m_pendingVelocity += force * EngineHost.FixedStep;
		}

		/// <summary>How far a falling body sinks into what it lands on, so that it touches it (a contact).</summary>
		private const float Contact = 0.005f;

		/// <summary>How deep in what is under it a falling body may be and still be pushed out on top of it.</summary>
		private const float Lift = 0.5f;

		/// <summary>The longest move along the ground in one step that is stopped by a collider; a longer one is a teleport.</summary>
		private const float MaxWalk = 1f;

		/// <summary>How far before what is in its way a body stops along the ground, so that it can turn there (a box
		/// up to 1 wide turning in place reaches less far) without running into it.</summary>
		private const float Gap = 0.2f;

		/// <summary>One fixed step: gravity, forces, drag, then the move by velocity.</summary>
		internal void Integrate(float dt)
		{
			touched = null;
			if (m_isKinematic)
			{
				m_pendingVelocity = new Vector3(0f, 0f, 0f);
				return;
			}
			if (m_useGravity)
			{
				m_velocity += Physics.gravity * dt;
			}
			m_velocity += m_pendingVelocity;
			m_pendingVelocity = new Vector3(0f, 0f, 0f);
			if (m_drag > 0f)
			{
				m_velocity = m_velocity * (1f / (1f + m_drag * dt));
			}
			Vector3 move = m_velocity * dt;
			// Moved along the ground since the last step (by its velocity, or by a script that set its
			// position), it stops Gap before the first collider in its way and slides along it, as Unity's
			// solver keeps it out; swept from just above the ground it stands sunk in, so that the ground
			// is not in its way.
			Vector3 at = transform.position;
			Vector3 from = m_step == Physics.stepCount - 1 ? m_stepPosition : at;
			Vector3 walk = new Vector3(at.x - from.x + move.x, 0f, at.z - from.z + move.z);
			float length = (float)System.Math.Sqrt(PhysGeom.Len2(walk));
			if (length > 0f && length <= MaxWalk)
			{
				transform.position = new Vector3(from.x, at.y + 2f * Contact, from.z);
				RaycastHit wall;
				Collider was = m_wall;
				m_wall = null;
				if (SweepTest(walk, out wall, length + Gap, QueryTriggerInteraction.Ignore))
				{
					m_wall = wall.collider;
					touched = ReferenceEquals(m_wall, was) ? null : m_wall;
					// The rest of the move slides along the collider, unless something is in its way too.
					Vector3 stop = walk * (System.Math.Max(wall.distance - Gap, 0f) / length);
					Vector3 normal = PhysGeom.Norm(new Vector3(wall.normal.x, 0f, wall.normal.z));
					Vector3 slide = walk - stop - normal * PhysGeom.Dot(walk - stop, normal);
					transform.position = transform.position + stop;
					float slideLength = (float)System.Math.Sqrt(PhysGeom.Len2(slide));
					walk = slideLength > 0f && !SweepTest(slide, out wall, slideLength + Gap, QueryTriggerInteraction.Ignore)
						? slide : new Vector3(0f, 0f, 0f);
				}
				transform.position = transform.position + walk - new Vector3(0f, 2f * Contact, 0f);
			}
			else if (length > 0f)
			{
				transform.position = at + new Vector3(move.x, 0f, move.z);
			}
			move = new Vector3(0f, move.y, 0f);
			if (m_useGravity && move.y < 0f)
			{
				// Swept down from Lift above where it stands, it stops on the first collider it meets,
				// sunk by Contact into it so that the two touch.
				transform.position = transform.position + new Vector3(0f, Lift, 0f);
				RaycastHit ground;
				if (SweepTest(new Vector3(0f, -1f, 0f), out ground, Lift - move.y, QueryTriggerInteraction.Ignore))
				{
					move.y = -(ground.distance + Contact);
					m_velocity.y = 0f;
				}
				else
				{
					move.y -= Lift;
				}
			}
			if (move.y != 0f)
			{
				transform.position = transform.position + move;
			}
			m_step = Physics.stepCount;
			m_stepPosition = transform.position;
		}

		/// <summary>True when the collider belongs to this body (on its object or a child without a nearer Rigidbody).</summary>
		internal bool Owns(Collider c)
		{
			Transform mine = transform;
			for (Transform t = c.transform; t != null; t = t.parent)
			{
				if (ReferenceEquals(t, mine))
				{
					return ReferenceEquals(c.attachedRigidbody, this);
				}
			}
			return false;
		}

		/// <summary>Sweeps the body's (non-trigger) colliders along direction; the nearest collider they would
		/// hit within maxDistance. Colliders they already overlap are not hit, as in Unity.</summary>
		public bool SweepTest(Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
			QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = default(RaycastHit);
			Vector3 dir = PhysGeom.Norm(direction);
			if (PhysGeom.Len2(dir) == 0f || !(maxDistance >= 0f))
			{
				return false;
			}
			var own = new List<PhysShape>();
			var others = new List<Collider>();
			var otherShapes = new List<PhysShape>();
			foreach (Collider c in EngineHost.LiveComponents<Collider>())
			{
				if (c == null || !c.enabled)
				{
					continue;
				}
				PhysShape shape;
				if (Owns(c))
				{
					if (!c.isTrigger && c.TryGetShape(out shape))
					{
						own.Add(shape);
					}
				}
				else if (!(c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore) && c.TryGetShape(out shape))
				{
					others.Add(c);
					otherShapes.Add(shape);
				}
			}
			bool found = false;
			float best = maxDistance;
			for (int i = 0; i < own.Count; i++)
			{
				for (int j = 0; j < others.Count; j++)
				{
					float t;
					Vector3 point, normal;
					if (PhysGeom.Sweep(own[i], dir, best, otherShapes[j], out t, out point, out normal) && (!found || t < best))
					{
						found = true;
						best = t;
						hitInfo = new RaycastHit(others[j], point, normal, t);
					}
				}
			}
			return found;
		}
	}
}
