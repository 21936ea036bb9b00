// Stand-in for UnityEngine.BoxCollider (Unity engine): an oriented box (center, size in local space).
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		private Vector3 m_center = new Vector3(0f, 0f, 0f);
		private Vector3 m_size = new Vector3(1f, 1f, 1f);

		protected BoxCollider()
		{
		}

		public Vector3 center
		{
			get { return m_center; }
			set
			{
				m_center = value;
				ShapeChanged();
			}
		}

		public Vector3 size
		{
			get { return m_size; }
			set
			{
				m_size = value;
				ShapeChanged();
			}
		}

		internal override bool BuildShape(in PhysPose pose, out PhysShape shape)
		{
			Vector3 half = PhysGeom.Abs(PhysGeom.Mul(pose.scale, m_size)) * 0.5f;
			shape = PhysShape.Box(pose.ToWorld(m_center), pose.rot, half);
			return true;
		}
	}
}
