// Part of the stand-in for Unity's script messages (not a Unity API): finds a script type's message
// methods (Awake, OnEnable, Start, Update, ...) by reflection as Unity does (any visibility,
// declared in the class or a base class, no parameters) and caches them per type. Also finds the
// targets of SendMessage (0 or 1 parameter).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal sealed class ScriptMessages
	{
		const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static readonly Dictionary<Type, ScriptMessages> cache = new Dictionary<Type, ScriptMessages>();

		readonly Type type;
		public readonly Action<Object> Awake;
		public readonly Action<Object> OnEnable;
		public readonly Action<Object> Start;
		public readonly Action<Object> Update;
		public readonly Action<Object> LateUpdate;
		public readonly Action<Object> FixedUpdate;
		public readonly Action<Object> OnDisable;
		public readonly Action<Object> OnDestroy;
		readonly Dictionary<string, Target> targets = new Dictionary<string, Target>();

		/// <summary>The methods a message name reaches: the one without and the one with a parameter.</summary>
		sealed class Target
		{
			public MethodInfo none;
			public MethodInfo one;
		}

		ScriptMessages(Type type)
		{
			this.type = type;
			Awake = Message("Awake");
			OnEnable = Message("OnEnable");
			Start = Message("Start");
			Update = Message("Update");
			LateUpdate = Message("LateUpdate");
			FixedUpdate = Message("FixedUpdate");
			OnDisable = Message("OnDisable");
			OnDestroy = Message("OnDestroy");
		}

		public static ScriptMessages For(Type type)
		{
			ScriptMessages messages;
			if (!cache.TryGetValue(type, out messages))
			{
				messages = new ScriptMessages(type);
				cache[type] = messages;
			}
			return messages;
		}

		static bool IsEngineBase(Type t)
		{
			return t == null || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Behaviour)
				|| t == typeof(Component) || t == typeof(Object) || t == typeof(object);
		}

		/// <summary>The most derived method of that name with the given parameter count, or null.</summary>
		MethodInfo FindMethod(string name, int parameterCount)
		{
			for (var t = type; !IsEngineBase(t); t = t.BaseType)
			{
				foreach (var method in t.GetMethods(Declared))
				{
					if (method.Name == name && !method.IsGenericMethodDefinition && method.GetParameters().Length == parameterCount)
					{
						return method;
					}
				}
			}
			return null;
		}

		Action<Object> Message(string name)
		{
			var method = FindMethod(name, 0);
			if (method == null)
			{
				return null;
			}
			var call = (Action<Object>)typeof(ScriptMessages).GetMethod(nameof(Bind), BindingFlags.NonPublic | BindingFlags.Static)
				.MakeGenericMethod(method.DeclaringType).Invoke(null, new object[] { method });
			if (typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
			{
				// "IEnumerator Start()" runs as a coroutine, as in Unity.
				return target =>
				{
					var script = target as MonoBehaviour;
					var routine = (IEnumerator)method.Invoke(target, null);
					if (script != null && routine != null)
					{
						script.StartCoroutine(routine);
					}
				};
			}
			return call;
		}

		static Action<Object> Bind<T>(MethodInfo method) where T : class
		{
			if (method.ReturnType == typeof(void))
			{
				var call = (Action<T>)method.CreateDelegate(typeof(Action<T>));
				return target => call((T)(object)target);
			}
			return target => method.Invoke(target, null);
		}

		/// <summary>Calls the message (if the type has it) on target; exceptions are logged, as Unity does.</summary>
		public static void Call(Action<Object> message, Object target)
		{
			if (message == null)
			{
				return;
			}
			try
			{
				message(target);
			}
			catch (Exception exception)
			{
				EngineHost.ReportException(exception);
			}
		}

		Target FindTarget(string name)
		{
			Target target;
			if (!targets.TryGetValue(name, out target))
			{
				target = new Target { none = FindMethod(name, 0), one = FindMethod(name, 1) };
				targets[name] = target;
			}
			return target;
		}

		/// <summary>
		/// Calls methodName on target with value (when the method takes one parameter) or without.
		/// Returns whether the target has such a method.
		/// </summary>
		public static bool Send(Object target, string methodName, object value)
		{
			var found = For(target.GetType()).FindTarget(methodName);
			MethodInfo method = null;
			object[] arguments = null;
			if (found.one != null && Accepts(found.one.GetParameters()[0].ParameterType, value))
			{
				method = found.one;
				arguments = new[] { value };
			}
			else if (found.none != null)
			{
				method = found.none;
			}
			else if (found.one != null)
			{
				Debug.LogError("Failed to call function " + methodName + " of class " + target.GetType().Name
					+ ": the argument does not fit its parameter.");
				return true;
			}
			if (method == null)
			{
				return false;
			}
			try
			{
				var result = method.Invoke(target, arguments);
				var routine = result as IEnumerator;
				var script = target as MonoBehaviour;
				if (routine != null && script != null)
				{
					script.StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException exception)
			{
				EngineHost.ReportException(exception.InnerException ?? exception);
			}
			catch (Exception exception)
			{
				EngineHost.ReportException(exception);
			}
			return true;
		}

		static bool Accepts(Type parameterType, object value)
		{
			if (value == null)
			{
				return !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null;
			}
			return parameterType.IsInstanceOfType(value);
		}
	}
}
