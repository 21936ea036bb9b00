// Stand-in for UnityEngine.Camera (Unity engine): a perspective camera through its transform, with a
// vertical field of view and the aspect of Screen.width/height. It draws nothing; it answers
// Camera.main, ScreenPointToRay and WorldToViewportPoint.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		private float m_fieldOfView = 60f;
		private float m_nearClipPlane = 0.3f;

		protected Camera()
		{
		}

		/// <summary>The first live, enabled camera whose GameObject is tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera cam in EngineHost.LiveComponents<Camera>())
				{
					if (cam != null && cam.enabled && cam.CompareTag("MainCamera"))
					{
						return cam;
					}
				}
				return null;
			}
		}

		/// <summary>Vertical field of view in degrees.</summary>
		public float fieldOfView
		{
			get { return m_fieldOfView; }
			set { m_fieldOfView = value; }
		}

		/// <summary>Screen.width / Screen.height.</summary>
		public float aspect
		{
			get
			{
				float h = Screen.height;
				return h > 0f ? Screen.width / h : 1f;
			}
		}

		private float TanHalfFov
		{
			get { return (float)Math.Tan(m_fieldOfView * 0.5 * Math.PI / 180.0); }
		}

		/// <summary>The ray from the near plane through a screen pixel (0,0 bottom left).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float w = Screen.width, h = Screen.height;
			float nx = w > 0f ? 2f * position.x / w - 1f : 0f;
			float ny = h > 0f ? 2f * position.y / h - 1f : 0f;
			float tan = TanHalfFov;
			var local = new Vector3(nx * tan * aspect, ny * tan, 1f);
			Transform t = transform;
			Quaternion rot = t.rotation;
			Vector3 origin = t.position + PhysGeom.Rotate(rot, local * m_nearClipPlane);
			return new Ray(origin, PhysGeom.Norm(PhysGeom.Rotate(rot, local)));
		}

		/// <summary>x, y in 0..1 across the view (0,0 bottom left), z the distance in front of the camera.</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 local = PhysGeom.InvRotate(t.rotation, position - t.position);
			float z = local.z;
			float tan = TanHalfFov;
			float depth = Math.Abs(z) < 1e-9f ? 1e-9f : z;
			float x = 0.5f + 0.5f * local.x / (depth * tan * aspect);
			float y = 0.5f + 0.5f * local.y / (depth * tan);
			return new Vector3(x, y, z);
		}
	}
}
