// Stand-in for UnityEngine.SphereCollider (Unity engine): a sphere (center, radius in local space,
// the radius scaled by the largest axis of the lossy scale).
using System;

namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		private Vector3 m_center = new Vector3(0f, 0f, 0f);
		private float m_radius = 0.5f;

		protected SphereCollider()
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

		public float radius
		{
			get { return m_radius; }
			set
			{
				m_radius = value;
				ShapeChanged();
			}
		}

		internal override bool BuildShape(in PhysPose pose, out PhysShape shape)
		{
			Vector3 s = PhysGeom.Abs(pose.scale);
			float r = Math.Abs(m_radius) * Math.Max(s.x, Math.Max(s.y, s.z));
			shape = PhysShape.Sphere(pose.ToWorld(m_center), r);
			return true;
		}
	}
}
