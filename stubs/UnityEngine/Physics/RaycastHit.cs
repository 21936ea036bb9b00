// Stand-in for UnityEngine.RaycastHit (Unity engine): what a raycast or sweep hit. default(RaycastHit)
// is "no hit" (collider null).
namespace UnityEngine
{
	public struct RaycastHit
	{
		private Vector3 m_point;
		private Vector3 m_normal;
		private float m_distance;
		private Collider m_collider;

		internal RaycastHit(Collider pCollider, Vector3 pPoint, Vector3 pNormal, float pDistance)
		{
			m_collider = pCollider;
			m_point = pPoint;
			m_normal = pNormal;
			m_distance = pDistance;
		}

		public Vector3 point
		{
			get { return m_point; }
			set { m_point = value; }
		}

		public Vector3 normal
		{
			get { return m_normal; }
			set { m_normal = value; }
		}

		public float distance
		{
			get { return m_distance; }
			set { m_distance = value; }
		}

		public Collider collider
		{
			get { return m_collider; }
		}

		/// <summary>The Rigidbody the hit collider is attached to, or null.</summary>
		public Rigidbody rigidbody
		{
			get { return m_collider != null ? m_collider.attachedRigidbody : null; }
		}

		/// <summary>As in Unity: the hit rigidbody's transform, else the hit collider's.</summary>
		public Transform transform
		{
			get
			{
				if (m_collider == null)
				{
					return null;
				}
				Rigidbody body = m_collider.attachedRigidbody;
				return body != null ? body.transform : m_collider.transform;
			}
		}
	}
}
