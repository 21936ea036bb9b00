// Stand-in for UnityEngine.Rigidbody (Unity engine): keeps a velocity and moves its transform by it in
// every fixed physics step (no gravity solver, no contact response). Its colliders get
// OnTriggerEnter/OnCollisionEnter from Physics' step and can be swept with SweepTest.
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

		/// <summary>Kept for the scripts; there is no gravity solver.</summary>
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

		/// <summary>One fixed step: forces, drag, then the move by velocity.</summary>
		internal void Integrate(float dt)
		{
			if (m_isKinematic)
			{
				m_pendingVelocity = new Vector3(0f, 0f, 0f);
				return;
			}
			m_velocity += m_pendingVelocity;
			m_pendingVelocity = new Vector3(0f, 0f, 0f);
			if (m_drag > 0f)
			{
				m_velocity = m_velocity * (1f / (1f + m_drag * dt));
			}
			if (PhysGeom.Len2(m_velocity) > 0f)
			{
				transform.position = transform.position + m_velocity * dt;
			}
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
