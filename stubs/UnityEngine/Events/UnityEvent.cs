// Stand-in for UnityEngine.Events.UnityEvent (Unity engine): a list of listeners that Invoke calls
// in the order they were added. Listeners added during Invoke count from the next Invoke.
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

		public void AddListener(UnityAction call)
		{
			if (listeners == null)
			{
				listeners = new CallList<UnityAction>();
			}
			listeners.calls.Add(call);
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
}
