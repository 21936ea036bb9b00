// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data object outside the scene.
// CreateInstance sends Awake and OnEnable, Destroy sends OnDisable and OnDestroy, as in Unity.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		internal bool scriptEnabled;

		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance(typeof(T));
		}

		public static ScriptableObject CreateInstance(Type type)
		{
			if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
			{
				Debug.LogError("Instance of " + (type == null ? "null" : type.FullName) + " couldn't be created because it is not a ScriptableObject type.");
				return null;
			}
			var instance = (ScriptableObject)Activator.CreateInstance(type, nonPublic: true);
			instance.name = "";
			EngineHost.OnScriptableObjectCreated(instance);
			return instance;
		}
	}
}
