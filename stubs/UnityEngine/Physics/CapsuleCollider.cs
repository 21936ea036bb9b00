// Stand-in for UnityEngine.CapsuleCollider (Unity engine): a capsule (center, radius, height along
// the local axis `direction`: 0 = X, 1 = Y, 2 = Z).
using System;

namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		private Vector3 m_center = new Vector3(0f, 0f, 0f);
		private float m_radius = 0.5f;
		private float m_height = 2f;
		private int m_direction = 1;

		protected CapsuleCollider()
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

		public float height
		{
			get { return m_height; }
			set
			{
				m_height = value;
				ShapeChanged();
			}
		}

		public int direction
		{
			get { return m_direction; }
			set
			{
				m_direction = value;
				ShapeChanged();
			}
		}

		internal override bool BuildShape(in PhysPose pose, out PhysShape shape)
		{
			Vector3 s = PhysGeom.Abs(pose.scale);
			int dir = m_direction < 0 || m_direction > 2 ? 1 : m_direction;
			float along = dir == 0 ? s.x : dir == 1 ? s.y : s.z;
			float across = dir == 0 ? Math.Max(s.y, s.z) : dir == 1 ? Math.Max(s.x, s.z) : Math.Max(s.x, s.y);
			float r = Math.Abs(m_radius) * across;
			float halfSegment = Math.Max(0f, Math.Abs(m_height) * along * 0.5f - r);
			Vector3 axis = PhysGeom.Rotate(pose.rot, dir == 0 ? new Vector3(1f, 0f, 0f) : dir == 1 ? new Vector3(0f, 1f, 0f) : new Vector3(0f, 0f, 1f));
			Vector3 c = pose.ToWorld(m_center);
			shape = PhysShape.Capsule(c - axis * halfSegment, c + axis * halfSegment, r);
			return true;
		}
	}
}
