// Stand-in for UnityEngine.Object (Unity engine): name, instance id, Unity's null semantics (a
// destroyed object == null and is false), Destroy at the end of the frame, DontDestroyOnLoad and
// FindObjectOfType. Instantiate is in Object.Instantiate.cs.
namespace UnityEngine
{
	public partial class Object
	{
		static int nextInstanceId;

		// Engine bookkeeping (never copied by Instantiate).
		internal int instanceId;
		internal bool isDestroyed;
		/// <summary>Being destroyed right now (its OnDisable/OnDestroy run): no more messages.</summary>
		internal bool dying;
		string objectName = "";

		protected Object()
		{
			instanceId = ++nextInstanceId;
		}

		/// <summary>A component shares its GameObject's name, as in Unity.</summary>
		public string name
		{
			get
			{
				var component = this as Component;
				if (component != null && component.owner != null)
				{
					return component.owner.name;
				}
				return objectName;
			}
			set
			{
				var component = this as Component;
				if (component != null && component.owner != null)
				{
					component.owner.name = value;
					return;
				}
				objectName = value ?? "";
			}
		}

		public int GetInstanceID()
		{
			return instanceId;
		}

		public override int GetHashCode()
		{
			return instanceId;
		}

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
			{
				return false;
			}
			return Compare(this, other as Object);
		}

		public override string ToString()
		{
			if (isDestroyed)
			{
				return "null";
			}
			return name + " (" + GetType().FullName + ")";
		}

		static bool Compare(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null);
			bool bNull = ReferenceEquals(b, null);
			if (aNull && bNull)
			{
				return true;
			}
			if (bNull)
			{
				return a.isDestroyed;
			}
			if (aNull)
			{
				return b.isDestroyed;
			}
			return ReferenceEquals(a, b);
		}

		public static implicit operator bool(Object exists)
		{
			return !ReferenceEquals(exists, null) && !exists.isDestroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			return Compare(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !Compare(x, y);
		}

		// ---- destruction ----

		/// <summary>Destroys the object at the end of the frame (a GameObject with its children and components).</summary>
		public static void Destroy(Object obj)
		{
			Destroy(obj, 0f);
		}

		/// <summary>Destroys the object t seconds (scaled time) from now, at the end of that frame.</summary>
		public static void Destroy(Object obj, float t)
		{
			if (!obj)
			{
				return;
			}
			if (IsAssetObject(obj))
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			EngineHost.QueueDestroy(obj, t);
		}

		internal static bool IsAssetObject(Object obj)
		{
			var go = obj as GameObject;
			if (go == null)
			{
				var component = obj as Component;
				go = component != null ? component.owner : null;
			}
			return go != null && go.isAsset;
		}

		/// <summary>Keeps the root GameObject (of a component) alive across SceneManager.LoadScene.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			if (!target)
			{
				return;
			}
			var go = target as GameObject;
			if (go == null)
			{
				var component = target as Component;
				go = component != null ? component.owner : null;
			}
			if (go == null)
			{
				return;
			}
			if (go.transform.parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.dontDestroyOnLoad = true;
		}

		// ---- finding ----

		/// <summary>The first object of type T on an active live GameObject, or null.</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var found in EngineHost.FindLive(typeof(T)))
			{
				return (T)found;
			}
			return null;
		}
	}
}
