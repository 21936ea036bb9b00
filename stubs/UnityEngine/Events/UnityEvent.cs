// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): a list of listeners that Invoke calls
// in the order they were added. Listeners added or removed during Invoke count from the next Invoke.
// Listeners added at run time are not serialized in Unity, so Instantiate does not copy them: they
// live in a holder class that is not [Serializable], which the engine's cloner leaves alone.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	// The runtime listeners of one event (deliberately not [Serializable]).
	internal sealed class CallList<TCall> where TCall : Delegate
	{
		public readonly List<TCall> calls = new List<TCall>();
	}

	[Serializable]
	public class UnityEvent
	{
		private CallList<UnityAction> listeners;

		public UnityEvent()
		{
		}

		public void AddListener(UnityAction call)
		{
			if (listeners == null)
			{
				listeners = new CallList<UnityAction>();
			}
			listeners.calls.Add(call);
		}

		public void RemoveListener(UnityAction call)
		{
			if (listeners != null)
			{
				listeners.calls.RemoveAll(c => c == call);
			}
		}

		public void RemoveAllListeners()
		{
			listeners = null;
		}

		public void Invoke()
		{
			if (listeners == null)
			{
				return;
			}
			foreach (var call in listeners.calls.ToArray())
			{
				call();
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		private CallList<UnityAction<T0>> listeners;

		public UnityEvent()
		{
		}

		public void AddListener(UnityAction<T0> call)
		{
			if (listeners == null)
			{
				listeners = new CallList<UnityAction<T0>>();
			}
			listeners.calls.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			if (listeners != null)
			{
				listeners.calls.RemoveAll(c => c == call);
			}
		}

		public void RemoveAllListeners()
		{
			listeners = null;
		}

		public void Invoke(T0 arg0)
		{
			if (listeners == null)
			{
				return;
			}
			foreach (var call in listeners.calls.ToArray())
			{
				call(arg0);
			}
		}
	}
}
