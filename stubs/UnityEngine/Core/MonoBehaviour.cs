// Stand-in for UnityEngine.MonoBehaviour (Unity engine): the base of scripts. The engine finds the
// messages (Awake, OnEnable, Start, Update, ...) by reflection (ScriptMessages.cs) and calls them
// from the frame loop (EngineHost.Loop.cs). Coroutines are run by the same loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		// Engine bookkeeping (never copied by Instantiate).
		internal ScriptMessages messages;
		internal bool awoken;
		internal bool live;
		internal bool started;
		internal bool startQueued;
		internal bool inScriptList;
		internal List<Coroutine> coroutines;

		internal ScriptMessages Messages
		{
			get
			{
				if (messages == null)
				{
					messages = ScriptMessages.For(GetType());
				}
				return messages;
			}
		}

		// ---- coroutines ----

		/// <summary>Runs the routine up to its first yield now, then on from the frame loop.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (isDestroyed || owner == null || owner.isAsset || !owner.activeInHierarchyFlag)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var coroutine = new Coroutine(this, routine);
			if (coroutines == null)
			{
				coroutines = new List<Coroutine>();
			}
			coroutines.Add(coroutine);
			EngineHost.AddCoroutine(coroutine);
			coroutine.Step();
			return coroutine;
		}

		/// <summary>Stops the coroutine that was started with this enumerator.</summary>
		public void StopCoroutine(IEnumerator routine)
		{
			if (routine == null || coroutines == null)
			{
				return;
			}
			foreach (var coroutine in coroutines.ToArray())
			{
				if (ReferenceEquals(coroutine.routine, routine))
				{
					coroutine.Stop();
				}
			}
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine == null || !ReferenceEquals(routine.owner, this))
			{
				return;
			}
			routine.Stop();
		}

		public void StopAllCoroutines()
		{
			if (coroutines == null || coroutines.Count == 0)
			{
				return;
			}
			foreach (var coroutine in coroutines.ToArray())
			{
				coroutine.Stop();
			}
		}
	}
}
