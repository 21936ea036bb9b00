// Part of the stand-in for the Unity player (not a Unity API): the engine's world state. Lists of
// live scene objects and components (per type), the scripts that get Update, the message rules
// (Awake once when first active, OnEnable/OnDisable on changes, Start before the first Update),
// deferred messages while a scene or a clone is being built, destruction at the end of the frame.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		// ---- clock (read by Time) ----
		internal static int frameCount;
		internal static double frameStartTime;
		internal static double fixedTime;
		internal static double fixedAccumulator;
		internal static float timeScaleValue = 1f;
		internal static bool inFrame;
		internal static bool inFixedStep;
		internal static bool inEndOfFramePass;

		// ---- modes ----
		/// <summary>Above 0 while a prefab is built: new GameObjects are assets.</summary>
		internal static int assetDepth;
		/// <summary>Above 0 while a scene is built: messages wait until the build is over.</summary>
		internal static int sceneBuildDepth;
		/// <summary>Above 0 while Instantiate builds a clone.</summary>
		internal static int cloneDepth;

		// ---- registries ----
		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly Dictionary<Type, List<Component>> componentsByType = new Dictionary<Type, List<Component>>();
		static readonly Dictionary<Type, List<Component>[]> bucketsByQuery = new Dictionary<Type, List<Component>[]>();
		static readonly List<GameObject> deferredSceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> startQueue = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<PendingDestroy> destroyQueue = new List<PendingDestroy>();
		static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();

		struct PendingDestroy
		{
			public Object target;
			public double time;
		}

		/// <summary>How many exceptions scripts threw (logged and swallowed, as Unity does) since the last Reset.</summary>
		public static int ExceptionCount { get; private set; }

		/// <summary>How many errors were logged (Debug.LogError) since the last Reset.</summary>
		public static int ErrorCount { get; internal set; }

		internal static void ReportException(Exception exception)
		{
			ExceptionCount++;
			Debug.LogException(exception);
		}

		// ---- objects and components ----

		internal static void OnGameObjectCreated(GameObject go)
		{
			if (assetDepth > 0)
			{
				go.isAsset = true;
				return;
			}
			go.sceneIndex = sceneObjects.Count;
			sceneObjects.Add(go);
			if (sceneBuildDepth > 0 || cloneDepth > 0)
			{
				go.deferred = true;
			}
			if (sceneBuildDepth > 0)
			{
				deferredSceneObjects.Add(go);
			}
		}

		static void RemoveSceneObject(GameObject go)
		{
			int index = go.sceneIndex;
			if (index < 0)
			{
				return;
			}
			int last = sceneObjects.Count - 1;
			var moved = sceneObjects[last];
			sceneObjects[index] = moved;
			moved.sceneIndex = index;
			sceneObjects.RemoveAt(last);
			go.sceneIndex = -1;
		}

		internal static void OnComponentAdded(Component component)
		{
			if (component.owner.isAsset)
			{
				return;
			}
			var type = component.GetType();
			List<Component> bucket;
			if (!componentsByType.TryGetValue(type, out bucket))
			{
				bucket = new List<Component>();
				componentsByType[type] = bucket;
				bucketsByQuery.Clear();
			}
			component.registryIndex = bucket.Count;
			bucket.Add(component);
		}

		internal static void OnComponentRemoved(Component component)
		{
			int index = component.registryIndex;
			List<Component> bucket;
			if (index < 0 || !componentsByType.TryGetValue(component.GetType(), out bucket))
			{
				return;
			}
			int last = bucket.Count - 1;
			var moved = bucket[last];
			bucket[index] = moved;
			moved.registryIndex = index;
			bucket.RemoveAt(last);
			component.registryIndex = -1;
		}

		static List<Component>[] BucketsFor(Type query)
		{
			List<Component>[] buckets;
			if (!bucketsByQuery.TryGetValue(query, out buckets))
			{
				var list = new List<List<Component>>();
				foreach (var entry in componentsByType)
				{
					if (query.IsAssignableFrom(entry.Key))
					{
						list.Add(entry.Value);
					}
				}
				buckets = list.ToArray();
				bucketsByQuery[query] = buckets;
			}
			return buckets;
		}

		/// <summary>
		/// Components of type T on live scene objects (not prefab assets, not destroyed) whose
		/// GameObject is active in the hierarchy. A snapshot: safe while objects come and go.
		/// </summary>
		public static IEnumerable<T> LiveComponents<T>() where T : Component
		{
			var result = new List<T>();
			foreach (var bucket in BucketsFor(typeof(T)))
			{
				for (int i = 0; i < bucket.Count; i++)
				{
					var component = bucket[i];
					if (!component.isDestroyed && component.owner.activeInHierarchyFlag)
					{
						result.Add((T)component);
					}
				}
			}
			return result;
		}

		/// <summary>LiveComponents for a type known at run time (a class or an interface).</summary>
		public static IEnumerable<Component> LiveComponents(Type type)
		{
			var result = new List<Component>();
			foreach (var bucket in BucketsFor(type))
			{
				for (int i = 0; i < bucket.Count; i++)
				{
					var component = bucket[i];
					if (!component.isDestroyed && component.owner.activeInHierarchyFlag)
					{
						result.Add(component);
					}
				}
			}
			return result;
		}

		/// <summary>A snapshot of every live scene GameObject (active or not).</summary>
		internal static GameObject[] SceneObjects()
		{
			return sceneObjects.ToArray();
		}

		/// <summary>What FindObjectOfType sees: active GameObjects, their components, live ScriptableObjects.</summary>
		internal static IEnumerable<Object> FindLive(Type type)
		{
			if (type == typeof(GameObject))
			{
				foreach (var go in SceneObjects())
				{
					if (!go.isDestroyed && go.activeInHierarchyFlag)
					{
						yield return go;
					}
				}
				yield break;
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				foreach (var scriptable in scriptableObjects.ToArray())
				{
					if (!scriptable.isDestroyed && type.IsInstanceOfType(scriptable))
					{
						yield return scriptable;
					}
				}
				yield break;
			}
			foreach (var component in LiveComponents(type))
			{
				yield return component;
			}
		}

		/// <summary>Component types listed by a [RequireComponent] on type or its bases.</summary>
		internal static IEnumerable<Type> RequiredComponents(Type type)
		{
			foreach (var attribute in type.GetCustomAttributes(true))
			{
				var attributeType = attribute.GetType();
				if (attributeType.Name != "RequireComponent" && attributeType.Name != "RequireComponentAttribute")
				{
					continue;
				}
				foreach (var field in attributeType.GetFields())
				{
					var required = field.GetValue(attribute) as Type;
					if (field.FieldType == typeof(Type) && required != null)
					{
						yield return required;
					}
				}
				foreach (var property in attributeType.GetProperties())
				{
					if (property.PropertyType == typeof(Type) && property.GetIndexParameters().Length == 0)
					{
						var required = property.GetValue(attribute) as Type;
						if (required != null)
						{
							yield return required;
						}
					}
				}
			}
		}

		// ---- messages ----

		/// <summary>Brings a script's state in line: Awake when first active, OnEnable/OnDisable on changes.</summary>
		internal static void UpdateScriptState(MonoBehaviour script)
		{
			var go = script.owner;
			if (script.isDestroyed || go == null || go.isAsset || go.deferred || go.isDestroyed || script.dying || go.dying)
			{
				return;
			}
			if (go.activeInHierarchyFlag && !script.awoken)
			{
				script.awoken = true;
				ScriptMessages.Call(script.Messages.Awake, script);
			}
			bool wanted = go.activeInHierarchyFlag && script.enabledFlag && !script.isDestroyed && !script.dying && !go.dying;
			if (wanted && !script.live)
			{
				script.live = true;
				if (!script.inScriptList)
				{
					script.inScriptList = true;
					scripts.Add(script);
				}
				if (!script.started && !script.startQueued)
				{
					script.startQueued = true;
					startQueue.Add(script);
				}
				ScriptMessages.Call(script.Messages.OnEnable, script);
			}
			else if (!wanted && script.live)
			{
				script.live = false;
				ScriptMessages.Call(script.Messages.OnDisable, script);
			}
		}

		/// <summary>Recomputes activeInHierarchy below go and sends the messages the changes call for.</summary>
		internal static void RefreshActive(GameObject go)
		{
			var changed = new List<GameObject>();
			CollectActiveChanges(go, changed);
			foreach (var target in changed)
			{
				if (target.isDestroyed || target.isAsset || target.deferred)
				{
					continue;
				}
				var components = target.components.ToArray();
				foreach (var component in components)
				{
					var script = component as MonoBehaviour;
					if (script == null)
					{
						continue;
					}
					UpdateScriptState(script);
					if (!target.activeInHierarchyFlag)
					{
						script.StopAllCoroutines();
					}
				}
			}
		}

		static void CollectActiveChanges(GameObject go, List<GameObject> changed)
		{
			bool active = go.ComputeActiveInHierarchy();
			if (active == go.activeInHierarchyFlag)
			{
				return;
			}
			go.activeInHierarchyFlag = active;
			changed.Add(go);
			var children = go.transformComponent.children;
			for (int i = 0; i < children.Count; i++)
			{
				CollectActiveChanges(children[i].owner, changed);
			}
		}

		/// <summary>Ends the wait of objects built during a scene load or an Instantiate: Awake/OnEnable in creation order.</summary>
		internal static void ReleaseDeferred(List<GameObject> objects)
		{
			foreach (var go in objects)
			{
				go.deferred = false;
			}
			foreach (var go in objects)
			{
				if (go.isDestroyed || !go.activeInHierarchyFlag)
				{
					continue;
				}
				foreach (var component in go.components.ToArray())
				{
					var script = component as MonoBehaviour;
					if (script != null)
					{
						UpdateScriptState(script);
					}
				}
			}
		}

		internal static void OnScriptableObjectCreated(ScriptableObject scriptable)
		{
			scriptableObjects.Add(scriptable);
			var messages = ScriptMessages.For(scriptable.GetType());
			ScriptMessages.Call(messages.Awake, scriptable);
			scriptable.scriptEnabled = true;
			ScriptMessages.Call(messages.OnEnable, scriptable);
		}

		/// <summary>Sends message (with arg when the method takes a parameter) to every script of every active live object.</summary>
		public static void SendToAll(string message, object arg)
		{
			foreach (var component in LiveComponents(typeof(MonoBehaviour)))
			{
				var script = (MonoBehaviour)component;
				if (!script.isDestroyed && script.awoken && script.owner.activeInHierarchyFlag)
				{
					ScriptMessages.Send(script, message, arg);
				}
			}
		}

		// ---- coroutines ----

		internal static void AddCoroutine(Coroutine coroutine)
		{
			coroutines.Add(coroutine);
		}

		// ---- destruction ----

		internal static void QueueDestroy(Object target, float delay)
		{
			destroyQueue.Add(new PendingDestroy { target = target, time = delay > 0f ? frameStartTime + delay : double.MinValue });
		}

		/// <summary>Destroys what is due: queued with no delay, or whose delay has passed.</summary>
		static void ProcessDestroyQueue()
		{
			for (int round = 0; round < 100 && destroyQueue.Count > 0; round++)
			{
				var due = new List<Object>();
				for (int i = 0; i < destroyQueue.Count; i++)
				{
					if (destroyQueue[i].time <= frameStartTime + 1e-5)
					{
						due.Add(destroyQueue[i].target);
						destroyQueue.RemoveAt(i);
						i--;
					}
				}
				if (due.Count == 0)
				{
					return;
				}
				foreach (var target in due)
				{
					DestroyNow(target);
				}
			}
		}

		internal static void DestroyNow(Object target)
		{
			if (target.isDestroyed)
			{
				return;
			}
			var go = target as GameObject;
			if (go != null)
			{
				DestroyGameObject(go);
				return;
			}
			var component = target as Component;
			if (component != null)
			{
				DestroyComponent(component);
				return;
			}
			var scriptable = target as ScriptableObject;
			if (scriptable != null)
			{
				var messages = ScriptMessages.For(scriptable.GetType());
				scriptable.dying = true;
				if (scriptable.scriptEnabled)
				{
					scriptable.scriptEnabled = false;
					ScriptMessages.Call(messages.OnDisable, scriptable);
				}
				ScriptMessages.Call(messages.OnDestroy, scriptable);
				scriptableObjects.Remove(scriptable);
			}
			target.isDestroyed = true;
		}

		static void CollectHierarchy(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			var children = go.transformComponent.children;
			for (int i = 0; i < children.Count; i++)
			{
				CollectHierarchy(children[i].owner, all);
			}
		}

		/// <summary>OnDisable, then OnDestroy for every script of the hierarchy; then it is gone.</summary>
		static void DestroyGameObject(GameObject go)
		{
			var all = new List<GameObject>();
			CollectHierarchy(go, all);
			foreach (var target in all)
			{
				target.dying = true;
			}
			bool messages = !go.isAsset;
			if (messages)
			{
				foreach (var target in all)
				{
					foreach (var component in target.components.ToArray())
					{
						var script = component as MonoBehaviour;
						if (script == null || script.isDestroyed)
						{
							continue;
						}
						if (script.live)
						{
							script.live = false;
							ScriptMessages.Call(script.Messages.OnDisable, script);
						}
						script.StopAllCoroutines();
					}
				}
				foreach (var target in all)
				{
					foreach (var component in target.components.ToArray())
					{
						var script = component as MonoBehaviour;
						if (script != null && !script.isDestroyed && script.awoken)
						{
							ScriptMessages.Call(script.Messages.OnDestroy, script);
						}
					}
				}
			}
			var parent = go.transformComponent.parentTransform;
			if (parent != null)
			{
				parent.children.Remove(go.transformComponent);
				go.transformComponent.parentTransform = null;
			}
			foreach (var target in all)
			{
				foreach (var component in target.components)
				{
					component.isDestroyed = true;
					OnComponentRemoved(component);
				}
				target.isDestroyed = true;
				target.activeInHierarchyFlag = false;
				RemoveSceneObject(target);
			}
		}

		static void DestroyComponent(Component component)
		{
			if (component is Transform)
			{
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
				return;
			}
			var script = component as MonoBehaviour;
			if (script != null && !component.owner.isAsset)
			{
				script.dying = true;
				if (script.live)
				{
					script.live = false;
					ScriptMessages.Call(script.Messages.OnDisable, script);
				}
				script.StopAllCoroutines();
				if (script.awoken)
				{
					ScriptMessages.Call(script.Messages.OnDestroy, script);
				}
			}
			component.isDestroyed = true;
			component.owner.components.Remove(component);
			OnComponentRemoved(component);
		}

		/// <summary>Marks a GameObject's hierarchy destroyed without messages (Reset, forgotten prefabs).</summary>
		internal static void MarkDestroyed(GameObject go)
		{
			var all = new List<GameObject>();
			CollectHierarchy(go, all);
			foreach (var target in all)
			{
				foreach (var component in target.components)
				{
					component.isDestroyed = true;
				}
				target.isDestroyed = true;
				target.activeInHierarchyFlag = false;
			}
		}
	}
}
