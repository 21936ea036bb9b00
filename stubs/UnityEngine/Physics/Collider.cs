// Stand-in for UnityEngine.Collider (Unity engine): the base of the box, capsule and mesh
// colliders. Physics queries and the trigger/collision step read its world shape from the transform.
namespace UnityEngine
{
	public class Collider : Component
	{
		private bool m_enabled = true;
		private bool m_isTrigger;
		// World shape cache (see TryGetShape).
		private int shapeVersion;
		private int cacheVersion;
		private int cacheOwner;
		private bool cacheHasShape;
		private Vector3 cachePos;
		private Quaternion cacheRot;
		private Vector3 cacheScale;
		private PhysShape cacheShape;

		internal Collider()
		{
		}

		/// <summary>A disabled collider takes no part in queries or contacts.</summary>
		public bool enabled
		{
			get { return m_enabled; }
			set { m_enabled = value; }
		}

		public bool isTrigger
		{
			get { return m_isTrigger; }
			set { m_isTrigger = value; }
		}

		/// <summary>The Rigidbody on this GameObject or the nearest parent that has one.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null)
					{
						return body;
					}
				}
				return null;
			}
		}

		/// <summary>World-space box around the collider (empty when it has no shape).</summary>
		public Bounds bounds
		{
			get
			{
				PhysShape shape;
				if (!TryGetShape(out shape))
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				return new Bounds(shape.bounds.Center, shape.bounds.Size);
			}
		}

		/// <summary>The collider's shape in world space now; false when it has none (no mesh, zero scale).
		/// Cached until the transform's position, rotation or scale, or the collider's settings change.</summary>
		internal bool TryGetShape(out PhysShape shape)
		{
			Transform t = transform;
			Vector3 p = t.position;
			Quaternion r = t.rotation;
			Vector3 s = t.lossyScale;
			// The owner id keeps a clone made by Instantiate from using the original's cache.
			if (cacheOwner != 0 && cacheOwner == GetInstanceID() && cacheVersion == shapeVersion && !ContentChanged()
				&& p.x == cachePos.x && p.y == cachePos.y && p.z == cachePos.z
				&& r.x == cacheRot.x && r.y == cacheRot.y && r.z == cacheRot.z && r.w == cacheRot.w
				&& s.x == cacheScale.x && s.y == cacheScale.y && s.z == cacheScale.z)
			{
				shape = cacheShape;
				return cacheHasShape;
			}
			PhysPose pose;
			pose.pos = p;
			pose.rot = r;
			pose.scale = s;
			cacheHasShape = BuildShape(pose, out cacheShape);
			cacheOwner = GetInstanceID();
			cacheVersion = shapeVersion;
			cachePos = p;
			cacheRot = r;
			cacheScale = s;
			shape = cacheShape;
			return cacheHasShape;
		}

		/// <summary>Called by the setters of center, size, radius, ...</summary>
		internal void ShapeChanged()
		{
			shapeVersion++;
		}

		/// <summary>True when data outside the collider's fields changed (a mesh collider's mesh).</summary>
		internal virtual bool ContentChanged()
		{
			return false;
		}

		internal virtual bool BuildShape(in PhysPose pose, out PhysShape shape)
		{
			shape = default(PhysShape);
			return false;
		}
	}
}
