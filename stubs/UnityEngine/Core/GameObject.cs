// Stand-in for UnityEngine.GameObject (Unity engine): a list of components (the Transform first),
// active state with hierarchy, layer, tag, SendMessage, FindWithTag. Objects made while a
// prefab is built (EngineHost.RegisterPrefab) are assets: no messages, never in the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformComponent;
		bool activeSelfFlag = true;
		internal bool activeInHierarchyFlag;

		/// <summary>A prefab asset: gets no messages and is never in a scene.</summary>
		internal bool isAsset;
		/// <summary>Made during a scene build or an Instantiate: messages wait until it is complete.</summary>
		internal bool deferred;
		/// <summary>Set by DontDestroyOnLoad (read on the root).</summary>
		internal bool dontDestroyOnLoad;
		/// <summary>Index in the engine's list of scene objects (-1 when not in it).</summary>
		internal int sceneIndex = -1;

		int layerValue;
		string tagValue = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			activeInHierarchyFlag = true;
			EngineHost.OnGameObjectCreated(this);
			transformComponent = new Transform();
			Attach(transformComponent);
		}

		public Transform transform
		{
			get { return transformComponent; }
		}

		public int layer
		{
			get { return layerValue; }
			set
			{
				if (value < 0 || value > 31)
				{
					Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
					return;
				}
				layerValue = value;
			}
		}

		public string tag
		{
			get { return tagValue; }
			set { tagValue = string.IsNullOrEmpty(value) ? "Untagged" : value; }
		}

		public bool CompareTag(string tag)
		{
			return tagValue == tag;
		}

		public bool activeSelf
		{
			get { return activeSelfFlag; }
		}

		public bool activeInHierarchy
		{
			get { return activeInHierarchyFlag; }
		}

		public void SetActive(bool value)
		{
			if (isDestroyed || activeSelfFlag == value)
			{
				return;
			}
			activeSelfFlag = value;
			EngineHost.RefreshActive(this);
		}

		/// <summary>Active in hierarchy as computed from activeSelf and the parent's state.</summary>
		internal bool ComputeActiveInHierarchy()
		{
			var parent = transformComponent.parentTransform;
			return activeSelfFlag && (parent == null || parent.owner.activeInHierarchyFlag);
		}

		// ---- components ----

		internal void Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
			EngineHost.OnComponentAdded(component);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			if (isDestroyed)
			{
				return null;
			}
			if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
			{
				Debug.LogError("AddComponent asking for invalid type " + (componentType == null ? "null" : componentType.FullName));
				return null;
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(transformComponent is RectTransform))
				{
					return ReplaceTransform(new RectTransform());
				}
				Debug.LogError("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added to the game object!");
				return null;
			}
			foreach (var required in EngineHost.RequiredComponents(componentType))
			{
				if (GetComponent(required) == null)
				{
					AddComponent(required);
				}
			}
			var component = (Component)Activator.CreateInstance(componentType, nonPublic: true);
			Attach(component);
			var script = component as MonoBehaviour;
			if (script != null)
			{
				EngineHost.UpdateScriptState(script);
			}
			return component;
		}

		/// <summary>Swaps the plain Transform for a RectTransform, keeping its values, parent and children.</summary>
		Transform ReplaceTransform(Transform replacement)
		{
			var old = transformComponent;
			replacement.CopyLocalFrom(old);
			replacement.parentTransform = old.parentTransform;
			if (old.parentTransform != null)
			{
				int index = old.parentTransform.children.IndexOf(old);
				old.parentTransform.children[index] = replacement;
			}
			replacement.children.AddRange(old.children);
			foreach (var child in old.children)
			{
				child.parentTransform = replacement;
			}
			old.children.Clear();
			old.parentTransform = null;
			replacement.owner = this;
			components[0] = replacement;
			transformComponent = replacement;
			EngineHost.OnComponentRemoved(old);
			old.isDestroyed = true;
			EngineHost.OnComponentAdded(replacement);
			return replacement;
		}

		public T GetComponent<T>()
		{
			for (int i = 0; i < components.Count; i++)
			{
				if (components[i] is T found)
				{
					return found;
				}
			}
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			for (int i = 0; i < components.Count; i++)
			{
				if (type.IsInstanceOfType(components[i]))
				{
					return components[i];
				}
			}
			return null;
		}

		/// <summary>The components of type on this object and all below it, depth first (inactive ones too when asked).</summary>
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			var found = new List<Component>();
			CollectComponents(type, includeInactive, found);
			return found.ToArray();
		}

		void CollectComponents(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchyFlag)
			{
				return;
			}
			found.AddRange(components.FindAll(type.IsInstanceOfType));
			foreach (var child in transformComponent.children)
			{
				child.owner.CollectComponents(type, includeInactive, found);
			}
		}

		// ---- messages ----

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		/// <summary>Calls methodName (any visibility, 0 or 1 parameter) on every MonoBehaviour of this active GameObject.</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (isDestroyed || isAsset || !activeInHierarchyFlag)
			{
				return;
			}
			int receivers = 0;
			var snapshot = components.ToArray();
			foreach (var component in snapshot)
			{
				var script = component as MonoBehaviour;
				if (script == null || script.isDestroyed)
				{
					continue;
				}
				if (ScriptMessages.Send(script, methodName, value))
				{
					receivers++;
				}
			}
			if (receivers == 0 && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		// ---- finding ----

		public static GameObject FindWithTag(string tag)
		{
			return FindGameObjectWithTag(tag);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (var go in EngineHost.SceneObjects())
			{
				if (go.activeInHierarchyFlag && go.tagValue == tag)
				{
					return go;
				}
			}
			return null;
		}
	}
}
