// Stand-in for LeanTween (LeanTween tweening plug-in): starts tweens and runs them over frames.
// Each frame (EngineHost.AfterUpdate) every running tween moves on by Time.deltaTime after its
// delay and sets its value; at the end it sets the final value, is dropped and calls onComplete
// once. A tween whose GameObject was destroyed is dropped without onComplete. Cleared on
// EngineHost.Resetting.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class LeanTween
{
	private static readonly List<LTDescr> running = new List<LTDescr>();

	static LeanTween()
	{
		EngineHost.AfterUpdate += Update;
		EngineHost.Resetting += () =>
		{
			foreach (LTDescr tween in running)
			{
				tween.removed = true;
			}
			running.Clear();
		};
	}

	public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
	{
		return Add(new LTDescr(LTDescr.EKind.MoveLocalX, gameObject, new Vector3(to, 0f, 0f), time));
	}

	public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
	{
		return Add(new LTDescr(LTDescr.EKind.MoveLocalY, gameObject, new Vector3(0f, to, 0f), time));
	}

	public static LTDescr moveLocalZ(GameObject gameObject, float to, float time)
	{
		return Add(new LTDescr(LTDescr.EKind.MoveLocalZ, gameObject, new Vector3(0f, 0f, to), time));
	}

	public static LTDescr move(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr(LTDescr.EKind.Move, gameObject, to, time));
	}

	public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr(LTDescr.EKind.Scale, gameObject, to, time));
	}

	public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
	{
		return Add(new LTDescr(LTDescr.EKind.RotateLocal, gameObject, to, time));
	}

	/// <summary>Fades the materials of the object's renderers (children included) to the alpha.</summary>
	public static LTDescr alpha(GameObject gameObject, float to, float time)
	{
		return Add(new LTDescr(LTDescr.EKind.Alpha, gameObject, new Vector3(to, 0f, 0f), time));
	}

	/// <summary>Calls callOnUpdate each frame with the value between from and to.</summary>
	public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
	{
		LTDescr tween = new LTDescr(LTDescr.EKind.ValueFloat, gameObject, new Vector3(to, 0f, 0f), time);
		tween.from = new Vector3(from, 0f, 0f);
		tween.onUpdateFloat = callOnUpdate;
		return Add(tween);
	}

	/// <summary>Calls callOnUpdate each frame with the value between from and to.</summary>
	public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time)
	{
		LTDescr tween = new LTDescr(LTDescr.EKind.ValueVector2, gameObject, new Vector3(to.x, to.y, 0f), time);
		tween.from = new Vector3(from.x, from.y, 0f);
		tween.onUpdateVector2 = callOnUpdate;
		return Add(tween);
	}

	/// <summary>Drops every tween on pGameObject without calling onComplete.</summary>
	public static void cancel(GameObject gameObject)
	{
		foreach (LTDescr tween in running.ToArray())
		{
			if (tween.hasTarget && tween.target == gameObject)
			{
				Remove(tween);
			}
		}
	}

	private static LTDescr Add(LTDescr pTween)
	{
		running.Add(pTween);
		return pTween;
	}

	internal static void Remove(LTDescr pTween)
	{
		pTween.removed = true;
		running.Remove(pTween);
	}

	private static void Update()
	{
		float dt = Time.deltaTime;
		// A snapshot: tweens started from a callback begin next frame; ones cancelled meanwhile are skipped.
		foreach (LTDescr tween in running.ToArray())
		{
			if (tween.removed)
			{
				continue;
			}
			if (tween.TargetLost)
			{
				Remove(tween);
				continue;
			}
			bool done;
			try
			{
				done = tween.Advance(dt);
			}
			catch (Exception e)
			{
				// As in Unity, a failing callback is logged and the rest of the frame goes on.
				Debug.LogException(e);
				Remove(tween);
				continue;
			}
			if (!done || tween.removed)
			{
				continue;
			}
			Remove(tween);
			try
			{
				tween.OnComplete?.Invoke();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}
	}
}
