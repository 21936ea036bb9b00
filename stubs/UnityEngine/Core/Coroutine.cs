// Stand-in for UnityEngine.Coroutine (Unity engine): a running coroutine. Step() advances it to its
// next yield: null or any other value waits a frame, WaitForSeconds scaled time, WaitForEndOfFrame
// until after LateUpdate, a Coroutine until that one ends, a nested IEnumerator runs at once as a
// sub-coroutine and the outer one goes on when it ends.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait
		{
			NextFrame,
			Seconds,
			EndOfFrame,
			Coroutine
		}

		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		readonly List<IEnumerator> stack = new List<IEnumerator>();
		internal bool finished;
		bool stepping;
		internal Wait wait;
		internal int resumeFrame;
		internal double resumeTime;
		List<Coroutine> waiters;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			this.routine = routine;
			stack.Add(routine);
		}

		/// <summary>Due now in the Update-time pass (after Update).</summary>
		internal bool DueAfterUpdate(int frame, double time)
		{
			if (finished || stepping || frame < resumeFrame)
			{
				return false;
			}
			if (wait == Wait.NextFrame)
			{
				return true;
			}
			return wait == Wait.Seconds && time >= resumeTime - 1e-5;
		}

		/// <summary>Due now in the end-of-frame pass (after LateUpdate).</summary>
		internal bool DueAtEndOfFrame(int frame)
		{
			return !finished && !stepping && wait == Wait.EndOfFrame && frame >= resumeFrame;
		}

		internal void Step()
		{
			if (stepping)
			{
				return;
			}
			stepping = true;
			try
			{
				Advance();
			}
			finally
			{
				stepping = false;
			}
			if (finished)
			{
				WakeWaiters();
			}
		}

		void Advance()
		{
			while (!finished)
			{
				var top = stack[stack.Count - 1];
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception exception)
				{
					EngineHost.ReportException(exception);
					End();
					return;
				}
				if (finished)
				{
					return;
				}
				if (!moved)
				{
					stack.RemoveAt(stack.Count - 1);
					if (stack.Count == 0)
					{
						End();
						return;
					}
					continue;
				}
				object yielded = top.Current;
				int frame = Time.frameCount;
				if (yielded == null)
				{
					wait = Wait.NextFrame;
					resumeFrame = frame + 1;
					return;
				}
				var seconds = yielded as WaitForSeconds;
				if (seconds != null)
				{
					wait = Wait.Seconds;
					resumeFrame = frame + 1;
					resumeTime = EngineHost.frameStartTime + seconds.seconds;
					return;
				}
				if (yielded is WaitForEndOfFrame)
				{
					wait = Wait.EndOfFrame;
					resumeFrame = EngineHost.inEndOfFramePass || !EngineHost.inFrame ? frame + 1 : frame;
					return;
				}
				var other = yielded as Coroutine;
				if (other != null)
				{
					if (other.finished || ReferenceEquals(other, this))
					{
						continue;
					}
					wait = Wait.Coroutine;
					resumeFrame = int.MaxValue;
					if (other.waiters == null)
					{
						other.waiters = new List<Coroutine>();
					}
					other.waiters.Add(this);
					return;
				}
				var nested = yielded as IEnumerator;
				if (nested != null)
				{
					stack.Add(nested);
					continue;
				}
				// Any other value (a number, an object) waits one frame, as in Unity.
				wait = Wait.NextFrame;
				resumeFrame = frame + 1;
				return;
			}
		}

		void End()
		{
			finished = true;
			stack.Clear();
			if (owner.coroutines != null)
			{
				owner.coroutines.Remove(this);
			}
		}

		/// <summary>Ends the coroutine; coroutines waiting for it go on.</summary>
		internal void Stop()
		{
			if (finished)
			{
				return;
			}
			End();
			if (!stepping)
			{
				WakeWaiters();
			}
		}

		void WakeWaiters()
		{
			if (waiters == null)
			{
				return;
			}
			var list = waiters;
			waiters = null;
			foreach (var waiter in list)
			{
				if (!waiter.finished)
				{
					waiter.Step();
				}
			}
		}
	}
}
