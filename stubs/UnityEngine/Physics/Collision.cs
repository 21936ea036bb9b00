// Stand-in for UnityEngine.Collision (Unity engine): the argument of OnCollisionEnter, describing the
// other object of the contact.
namespace UnityEngine
{
	public class Collision
	{
		private readonly Collider m_collider;

		internal Collision(Collider pOther)
		{
			m_collider = pOther;
		}

		/// <summary>The other collider.</summary>
		public Collider collider
		{
			get { return m_collider; }
		}

		/// <summary>As in Unity: the other rigidbody's transform, else the other collider's.</summary>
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

		public GameObject gameObject
		{
			get
			{
				Transform t = transform;
				return t != null ? t.gameObject : null;
			}
		}
	}
}
