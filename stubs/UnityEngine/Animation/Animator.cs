// Stand-in for UnityEngine.Animator (Unity engine): plays no clips, but keeps triggers, speed and
// the current state, and sends the animation events that the host declared, as messages.
//
// Model (there is no animator controller here):
// - An animator starts in the state "Idle" and returns to it when a declared state's length has
//   passed; a looping state (a looping clip) starts over instead, and its events come again.
// - SetTrigger(t) at once enters the state declared for t with DeclareState (or, without one, a
//   state named t that holds until the next trigger), restarts it if it is already running,
//   drops the events still pending from the state it leaves, and schedules the events declared
//   for t with DeclareEvent.
// - Time in a state is the sum of Time.deltaTime × speed over the frames in which the animator
//   is enabled and its GameObject active (ticked on EngineHost.AfterUpdate, between Update and
//   LateUpdate as in Unity). An event whose delay has passed is sent with
//   gameObject.SendMessage(method, DontRequireReceiver); events due after the state's length are
//   dropped with the state.
// - ResetTrigger does nothing: triggers are used at once, so none is ever left pending.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		/// <summary>The state an animator starts in and returns to when a declared state ends.</summary>
		internal const string DefaultStateName = "Idle";

		// Trigger names by hash, for SetTrigger(int). Never cleared: hashes are fixed by the name,
		// and the scripts keep them in static fields across engine resets.
		private static readonly Dictionary<int, string> namesByHash = new Dictionary<int, string>();

		private struct StateDeclaration
		{
			public string trigger;
			public string state;
			public float length;
			public bool loop;
		}

		private struct EventDeclaration
		{
			public string trigger;
			public float delay;
			public string method;
		}

		private struct PendingEvent
		{
			public float at;
			public string method;
		}

		// Plain fields and lists of structs, so Instantiate copies the declarations with a prefab.
		private List<StateDeclaration> declaredStates = new List<StateDeclaration>();
		private List<EventDeclaration> declaredEvents = new List<EventDeclaration>();
		private List<PendingEvent> pendingEvents = new List<PendingEvent>();
		private string currentState = DefaultStateName;
		private string currentTrigger;
		private bool stateLoops;
		private float stateTime;
		private float stateLength;
		private float playbackSpeed = 1f;

		static Animator()
		{
			EngineHost.AfterUpdate += TickAll;
		}

		/// <summary>Playback speed; 1 by default, 0 pauses the state and its events.</summary>
		public float speed
		{
			get { return playbackSpeed; }
			set { playbackSpeed = value; }
		}

		/// <summary>
		/// Host-facing (not Unity API): pressing trigger enters stateName, which lasts length seconds
		/// of animator time and then returns to "Idle" (length ≤ 0: it holds until the next trigger), or
		/// with loop starts over. Declare on the prefab before it is instantiated; clones copy it.
		/// </summary>
		public void DeclareState(string trigger, string stateName, float length, bool loop = false)
		{
			declaredStates.RemoveAll(d => d.trigger == trigger);
			declaredStates.Add(new StateDeclaration { trigger = trigger, state = stateName, length = length, loop = loop });
			StringToHash(trigger);
		}

		/// <summary>
		/// Host-facing (not Unity API): delay seconds of animator time after trigger, the message
		/// method is sent to this GameObject (an animation event). Several may be declared per trigger.
		/// </summary>
		public void DeclareEvent(string trigger, float delay, string method)
		{
			declaredEvents.Add(new EventDeclaration { trigger = trigger, delay = delay, method = method });
			StringToHash(trigger);
		}

		public static int StringToHash(string name)
		{
			// FNV-1a over the characters: the same name always gives the same id.
			uint hash = 2166136261;
			foreach (char c in name)
			{
				hash = (hash ^ c) * 16777619;
			}
			int id = unchecked((int)hash);
			lock (namesByHash)
			{
				namesByHash[id] = name;
			}
			return id;
		}

		public void SetTrigger(int id)
		{
			EnterState(TriggerName(id));
		}

		public void ResetTrigger(int id)
		{
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(currentState);
		}

		private string TriggerName(int id)
		{
			foreach (var d in declaredStates)
			{
				if (StringToHash(d.trigger) == id)
				{
					return d.trigger;
				}
			}
			lock (namesByHash)
			{
				string name;
				return namesByHash.TryGetValue(id, out name) ? name : id.ToString();
			}
		}

		private void EnterState(string trigger)
		{
			currentState = trigger;
			currentTrigger = trigger;
			stateLength = 0f;
			stateLoops = false;
			foreach (var d in declaredStates)
			{
				if (d.trigger == trigger)
				{
					currentState = d.state;
					stateLength = d.length;
					stateLoops = d.loop;
				}
			}
			stateTime = 0f;
			pendingEvents.Clear();
			foreach (var e in declaredEvents)
			{
				if (e.trigger == trigger)
				{
					// Kept in order of time, so events due together are sent in that order.
					int at = pendingEvents.Count;
					while (at > 0 && pendingEvents[at - 1].at > e.delay)
					{
						at--;
					}
					pendingEvents.Insert(at, new PendingEvent { at = e.delay, method = e.method });
				}
			}
		}

		private static void TickAll()
		{
			float dt = Time.deltaTime;
			foreach (var animator in EngineHost.LiveComponents<Animator>())
			{
				// An earlier animator's event may have destroyed or disabled this one.
				if (animator != null && animator.isActiveAndEnabled)
				{
					animator.Tick(dt);
				}
			}
		}

		private void Tick(float dt)
		{
			float step = dt * playbackSpeed;
			if (!(step > 0f))
			{
				return;
			}
			stateTime += step;
			const float Epsilon = 1e-4f;
			List<string> due = null;
			while (pendingEvents.Count > 0 && pendingEvents[0].at <= stateTime + Epsilon)
			{
				if (due == null)
				{
					due = new List<string>();
				}
				due.Add(pendingEvents[0].method);
				pendingEvents.RemoveAt(0);
			}
			if (stateLength > 0f && stateTime >= stateLength - Epsilon && stateLoops)
			{
				EnterState(currentTrigger);
			}
			else if (stateLength > 0f && stateTime >= stateLength - Epsilon)
			{
				currentState = DefaultStateName;
				stateTime = 0f;
				stateLength = 0f;
				pendingEvents.Clear();
			}
			if (due == null)
			{
				return;
			}
			// The state is settled first, so an event that fires a new trigger starts it cleanly.
			foreach (var method in due)
			{
				if (this == null)
				{
					return;
				}
				gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
