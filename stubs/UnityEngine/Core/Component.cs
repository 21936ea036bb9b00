// Stand-in for UnityEngine.Component (Unity engine): something attached to a GameObject, with the
// forwards to its GameObject (transform, CompareTag, GetComponent*).
namespace UnityEngine
{
	public class Component : Object
	{
		// Engine bookkeeping (never copied by Instantiate).
		internal GameObject owner;
		/// <summary>Index in the engine's per-type list of live components (-1 when not in it).</summary>
		internal int registryIndex = -1;

		public GameObject gameObject
		{
			get { return owner; }
		}

		public Transform transform
		{
			get { return owner != null ? owner.transformComponent : null; }
		}

		public bool CompareTag(string tag)
		{
			return owner.CompareTag(tag);
		}

		public T GetComponent<T>()
		{
			return owner.GetComponent<T>();
		}

		/// <summary>The first T on this object or a parent, of active objects only.</summary>
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T found = t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default(T);
				if (found != null)
				{
					return found;
				}
			}
			return default(T);
		}
	}
}
