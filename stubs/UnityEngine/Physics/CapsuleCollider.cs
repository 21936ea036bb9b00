// Stand-in for UnityEngine.CapsuleCollider (Unity engine): a capsule (center, radius 0.5, height
// along the local Y axis).
using System;

namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		private Vector3 m_center = new Vector3(0f, 0f, 0f);
		/// <summary>
		/// Fixed radius, and the axis is always local Y; Unity's CapsuleCollider has a settable
		/// radius and direction.
		/// </summary>
		private const float Radius = 0.5f;
		private float m_height = 2f;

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

		public float height
		{
			get { return m_height; }
			set
			{
				m_height = value;
				ShapeChanged();
			}
		}

		internal override bool BuildShape(in PhysPose pose, out PhysShape shape)
		{
			Vector3 s = PhysGeom.Abs(pose.scale);
			float r = Radius * Math.Max(s.x, s.z);
			float halfSegment = Math.Max(0f, Math.Abs(m_height) * s.y * 0.5f - r);
			Vector3 axis = PhysGeom.Rotate(pose.rot, new Vector3(0f, 1f, 0f));
			Vector3 c = pose.ToWorld(m_center);
			shape = PhysShape.Capsule(c - axis * halfSegment, c + axis * halfSegment, r);
			return true;
		}
	}
}
