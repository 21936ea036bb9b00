// Stand-in for UnityEngine.Object.Instantiate (Unity engine): clones a GameObject hierarchy (or the
// hierarchy of a component, or a plain asset such as a ScriptableObject). Every component's fields
// are copied through reflection (public and private, base classes included); references to objects
// inside the cloned hierarchy point at their clones; arrays, lists and dictionaries are copied,
// [Serializable] classes and structs deep-copied. Delegates and other containers keep the value the
// clone's constructor gave them, as a field Unity does not serialise would. Awake/OnEnable run
// once the whole clone is built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public partial class Object
	{
		public static Object Instantiate(Object original)
		{
			return Cloner.Clone(original, null);
		}

		public static Object Instantiate(Object original, Transform parent)
		{
			return Cloner.Clone(original, parent);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Instantiate((Object)original, parent);
		}

		/// <summary>Gives an object made without its constructor a fresh instance id.</summary>
		internal void AssignNewInstanceId()
		{
			instanceId = ++nextInstanceId;
		}
	}

	/// <summary>The copying behind Instantiate (not a Unity API).</summary>
	internal static class Cloner
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, FieldInfo[]> allFieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Dictionary<Type, bool> plainStructCache = new Dictionary<Type, bool>();

		public static Object Clone(Object original, Transform parent)
		{
			if (!original)
			{
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			var sourceObject = original as GameObject;
			if (sourceObject == null && original is Component)
			{
				sourceObject = ((Component)original).owner;
			}
			if (sourceObject == null)
			{
				return CloneAsset(original);
			}

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var created = new List<GameObject>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root;
			EngineHost.cloneDepth++;
			try
			{
				root = CloneHierarchy(sourceObject, null, map, created, pairs);
				root.name = sourceObject.name + "(Clone)";
				var source = sourceObject.transformComponent;
				var target = root.transformComponent;
				target.localPositionValue = source.position;
				target.localRotationValue = source.rotation;
				target.localScaleValue = source.localScaleValue;
				foreach (var pair in pairs)
				{
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
				}
				if (parent != null)
				{
					target.SetParent(parent, false);
				}
			}
			finally
			{
				EngineHost.cloneDepth--;
			}
			if (!root.isAsset && EngineHost.cloneDepth == 0 && EngineHost.sceneBuildDepth == 0)
			{
				EngineHost.ReleaseDeferred(created);
			}
			object result;
			if (original is GameObject)
			{
				return root;
			}
			return map.TryGetValue(original, out result) ? (Object)result : null;
		}

		static GameObject CloneHierarchy(GameObject source, GameObject parentClone, Dictionary<object, object> map,
			List<GameObject> created, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(source.name);
			created.Add(go);
			map[source] = go;
			go.layer = source.layer;
			go.tag = source.tag;
			go.SetActive(source.activeSelf);
			if (source.transformComponent is RectTransform)
			{
				go.AddComponent(typeof(RectTransform));
			}
			go.transformComponent.CopyLocalFrom(source.transformComponent);
			map[source.transformComponent] = go.transformComponent;
			if (parentClone != null)
			{
				go.transformComponent.SetParent(parentClone.transformComponent, false);
			}
			var components = source.components.ToArray();
			for (int i = 1; i < components.Length; i++)
			{
				var component = components[i];
				if (component.isDestroyed)
				{
					continue;
				}
				var copy = (Component)Activator.CreateInstance(component.GetType(), nonPublic: true);
				var behaviour = component as Behaviour;
				if (behaviour != null)
				{
					((Behaviour)copy).enabledFlag = behaviour.enabledFlag;
				}
				go.Attach(copy);
				map[component] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(component, copy));
			}
			foreach (var child in source.transformComponent.children.ToArray())
			{
				CloneHierarchy(child.owner, go, map, created, pairs);
			}
			return go;
		}

		/// <summary>A copy of an asset that is not a GameObject (ScriptableObject, Material, ...).</summary>
		static Object CloneAsset(Object original)
		{
			var type = original.GetType();
			Object copy;
			if (type.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
			{
				copy = (Object)Activator.CreateInstance(type, nonPublic: true);
			}
			else
			{
				copy = (Object)RuntimeHelpers.GetUninitializedObject(type);
				copy.AssignNewInstanceId();
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			map[original] = copy;
			CopyFields(original, copy, type, map);
			copy.name = original.name + "(Clone)";
			var scriptable = copy as ScriptableObject;
			if (scriptable != null)
			{
				EngineHost.OnScriptableObjectCreated(scriptable);
			}
			return copy;
		}

		static bool IsEngineCore(Type t)
		{
			return t == null || t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform)
				|| t == typeof(RectTransform) || t == typeof(GameObject);
		}

		/// <summary>The instance fields of type and its bases below the engine's own classes.</summary>
		static FieldInfo[] FieldsOf(Type type, bool stopAtEngineCore)
		{
			var cache = stopAtEngineCore ? fieldCache : allFieldCache;
			FieldInfo[] fields;
			if (cache.TryGetValue(type, out fields))
			{
				return fields;
			}
			var list = new List<FieldInfo>();
			for (var t = type; t != null && t != typeof(object) && !(stopAtEngineCore && IsEngineCore(t)); t = t.BaseType)
			{
				foreach (var field in t.GetFields(Declared))
				{
					if (!field.IsLiteral)
					{
						list.Add(field);
					}
				}
			}
			fields = list.ToArray();
			cache[type] = fields;
			return fields;
		}

		static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
		{
			// Every instance field declared below the engine base classes is copied, private ones
			// included. Unity copies only serialised fields: public ones not marked
			// [NonSerialized] and private ones marked [SerializeField]. In Unity, any other field
			// of the clone keeps what its constructor and initialisers gave it.
			foreach (var field in FieldsOf(type, true))
			{
				object copy;
				if (Convert(field.GetValue(source), map, out copy))
				{
					field.SetValue(target, copy);
				}
			}
		}

		/// <summary>
		/// The value a clone's field gets for value. False when the clone keeps its own value
		/// (delegates and containers other than arrays, lists and dictionaries).
		/// </summary>
		static bool Convert(object value, Dictionary<object, object> map, out object copy)
		{
			copy = value;
			if (value == null || value is string)
			{
				return true;
			}
			var engineObject = value as Object;
			if (engineObject != null)
			{
				object mapped;
				if (map.TryGetValue(engineObject, out mapped))
				{
					copy = mapped;
				}
				return true;
			}
			var type = value.GetType();
			if (type.IsValueType)
			{
				if (!IsPlainStruct(type))
				{
					copy = CopyStruct(value, type, map);
				}
				return true;
			}
			if (value is Delegate)
			{
				return false;
			}
			object done;
			if (map.TryGetValue(value, out done))
			{
				copy = done;
				return true;
			}
			var array = value as Array;
			if (array != null)
			{
				// Unity does not serialise multidimensional arrays, while this stub gives the
				// clone a shallow copy of one.
				if (array.Rank != 1)
				{
					var cloned = (Array)array.Clone();
					map[value] = cloned;
					copy = cloned;
					return true;
				}
				var newArray = Array.CreateInstance(type.GetElementType(), array.Length);
				map[value] = newArray;
				for (int i = 0; i < array.Length; i++)
				{
					newArray.SetValue(Element(array.GetValue(i), map), i);
				}
				copy = newArray;
				return true;
			}
			if (type.IsGenericType)
			{
				var definition = type.GetGenericTypeDefinition();
				if (definition == typeof(List<>))
				{
					var source = (IList)value;
					var list = (IList)Activator.CreateInstance(type, source.Count);
					map[value] = list;
					foreach (var item in source)
					{
						list.Add(Element(item, map));
					}
					copy = list;
					return true;
				}
				// Dictionaries are copied here. Unity does not serialise Dictionary fields, so a
				// Unity clone keeps the value its field initialiser gives.
				if (definition == typeof(Dictionary<,>))
				{
					var comparer = type.GetProperty("Comparer").GetValue(value);
					var dictionary = (IDictionary)Activator.CreateInstance(type, comparer);
					map[value] = dictionary;
					foreach (DictionaryEntry entry in (IDictionary)value)
					{
						dictionary[Element(entry.Key, map)] = Element(entry.Value, map);
					}
					copy = dictionary;
					return true;
				}
			}
			if (IsSerializableClass(type))
			{
				copy = CopyClass(value, type, map);
				return true;
			}
			return false;
		}

		/// <summary>An element of a copied collection (kept as it is where a field would keep its own value).</summary>
		static object Element(object value, Dictionary<object, object> map)
		{
			object copy;
			return Convert(value, map, out copy) ? copy : value;
		}

		static bool IsSerializableClass(Type type)
		{
			if (!type.IsClass || (type.Attributes & TypeAttributes.Serializable) == 0 || typeof(Delegate).IsAssignableFrom(type))
			{
				return false;
			}
			string assembly = type.Assembly.GetName().Name;
			return type.Assembly != typeof(object).Assembly && !assembly.StartsWith("System", StringComparison.Ordinal)
				&& !assembly.StartsWith("Microsoft", StringComparison.Ordinal);
		}

		static object CopyClass(object value, Type type, Dictionary<object, object> map)
		{
			object copy;
			if (type.GetConstructor(Declared & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null)
			{
				copy = Activator.CreateInstance(type, nonPublic: true);
			}
			else
			{
				copy = RuntimeHelpers.GetUninitializedObject(type);
			}
			// Recording the copy in map makes every reference to one serialisable object point at
			// one shared copy. Unity's serialiser, without [SerializeReference], gives each field
			// its own copy.
			map[value] = copy;
			foreach (var field in FieldsOf(type, false))
			{
				object fieldCopy;
				if (Convert(field.GetValue(value), map, out fieldCopy))
				{
					field.SetValue(copy, fieldCopy);
				}
			}
			return copy;
		}

		static object CopyStruct(object boxed, Type type, Dictionary<object, object> map)
		{
			var copy = RuntimeHelpers.GetUninitializedObject(type);
			foreach (var field in FieldsOf(type, false))
			{
				object fieldCopy = field.GetValue(boxed);
				object converted;
				if (Convert(fieldCopy, map, out converted))
				{
					fieldCopy = converted;
				}
				field.SetValue(copy, fieldCopy);
			}
			return copy;
		}

		/// <summary>A struct with no reference fields other than strings (copied as it is).</summary>
		static bool IsPlainStruct(Type type)
		{
			if (type.IsPrimitive || type.IsEnum)
			{
				return true;
			}
			bool plain;
			if (plainStructCache.TryGetValue(type, out plain))
			{
				return plain;
			}
			plainStructCache[type] = true;
			plain = true;
			foreach (var field in FieldsOf(type, false))
			{
				var fieldType = field.FieldType;
				if (fieldType == typeof(string))
				{
					continue;
				}
				if (!fieldType.IsValueType || !IsPlainStruct(fieldType))
				{
					plain = false;
					break;
				}
			}
			plainStructCache[type] = plain;
			return plain;
		}
	}
}
