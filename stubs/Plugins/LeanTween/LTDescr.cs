// Stand-in for LTDescr (LeanTween tweening plug-in): one running tween. The setters chain; the
// no-argument cancel() is the form of older LeanTween versions. LeanTween advances it each frame.
using System;
using UnityEngine;

public class LTDescr
{
	// What the tween sets.
	internal enum EKind
	{
		MoveLocalX,
		MoveLocalY,
		MoveLocalZ,
		Move,
		Scale,
		RotateLocal,
		Alpha,
		ValueFloat,
		ValueVector2
	}

	internal readonly EKind kind;
	internal readonly GameObject target;
	// False when the caller passed no GameObject: such a tween is never dropped for a destroyed target.
	internal readonly bool hasTarget;
	internal readonly float time;
	internal Vector3 from;
	internal Vector3 to;
	internal Action<float> onUpdateFloat;
	internal Action<Vector2> onUpdateVector2;
	internal bool removed;

	private float delay;
	private float passed;
	private bool started;
	private LeanTweenType ease = LeanTweenType.linear;
	private Action onComplete;

	internal LTDescr(EKind pKind, GameObject pTarget, Vector3 pTo, float pTime)
	{
		kind = pKind;
		target = pTarget;
		hasTarget = !ReferenceEquals(pTarget, null);
		to = pTo;
		time = pTime;
	}

	public LTDescr setEase(LeanTweenType easeType)
	{
		ease = easeType;
		return this;
	}

	public LTDescr setDelay(float delay)
	{
		this.delay = delay;
		return this;
	}

	public LTDescr setOnComplete(Action onComplete)
	{
		this.onComplete = onComplete;
		return this;
	}

	/// <summary>Stops the tween where it is; its onComplete is not called.</summary>
	public LTDescr cancel()
	{
		LeanTween.Remove(this);
		return this;
	}

	internal Action OnComplete
	{
		get { return onComplete; }
	}

	/// <summary>True when the target GameObject was destroyed.</summary>
	internal bool TargetLost
	{
		get { return hasTarget && target == null; }
	}

	/// <summary>Moves the tween on by pDeltaTime; true once it has reached its end value.</summary>
	internal bool Advance(float pDeltaTime)
	{
		if (delay > 0f)
		{
			delay -= pDeltaTime;
			if (delay > 0f)
			{
				return false;
			}
			pDeltaTime = -delay;
			delay = 0f;
		}
		if (!started)
		{
			started = true;
			Begin();
		}
		passed += pDeltaTime;
		float ratio = time <= 0f ? 1f : Mathf.Clamp01(passed / time);
		Apply(ratio);
		return ratio >= 1f;
	}

	// Reads the start value when the tween starts (after its delay), as LeanTween does.
	private void Begin()
	{
		Transform trans = hasTarget ? target.transform : null;
		switch (kind)
		{
			case EKind.MoveLocalX:
			case EKind.MoveLocalY:
			case EKind.MoveLocalZ:
				from = trans.localPosition;
				break;
			case EKind.Move:
				from = trans.position;
				break;
			case EKind.Scale:
				from = trans.localScale;
				break;
			case EKind.RotateLocal:
				from = trans.localEulerAngles;
				// Each angle turns the shorter way round.
				to = new Vector3(ClosestAngle(from.x, to.x), ClosestAngle(from.y, to.y), ClosestAngle(from.z, to.z));
				break;
			case EKind.Alpha:
				from = new Vector3(ReadAlpha(trans), 0f, 0f);
				break;
		}
	}

	private void Apply(float pRatio)
	{
		Vector3 value;
		if (pRatio >= 1f)
		{
			value = to;
		}
		else
		{
			float e = Ease(ease, pRatio);
			value = new Vector3(from.x + (to.x - from.x) * e, from.y + (to.y - from.y) * e, from.z + (to.z - from.z) * e);
		}
		Transform trans = hasTarget ? target.transform : null;
		switch (kind)
		{
			case EKind.MoveLocalX:
			{
				Vector3 p = trans.localPosition;
				p.x = value.x;
				trans.localPosition = p;
				break;
			}
			case EKind.MoveLocalY:
			{
				Vector3 p = trans.localPosition;
				p.y = value.y;
				trans.localPosition = p;
				break;
			}
			case EKind.MoveLocalZ:
			{
				Vector3 p = trans.localPosition;
				p.z = value.z;
				trans.localPosition = p;
				break;
			}
			case EKind.Move:
				trans.position = value;
				break;
			case EKind.Scale:
				trans.localScale = value;
				break;
			case EKind.RotateLocal:
				trans.localEulerAngles = value;
				break;
			case EKind.Alpha:
				WriteAlpha(trans, value.x);
				break;
			case EKind.ValueFloat:
				onUpdateFloat?.Invoke(value.x);
				break;
			case EKind.ValueVector2:
				onUpdateVector2?.Invoke(new Vector2(value.x, value.y));
				break;
		}
	}

	private static float Ease(LeanTweenType pType, float t)
	{
		switch (pType)
		{
			case LeanTweenType.easeInOutQuad:
				return t < 0.5f ? 2f * t * t : 1f - (2f - 2f * t) * (2f - 2f * t) / 2f;
			case LeanTweenType.easeInCirc:
				return 1f - Mathf.Sqrt(1f - t * t);
			default:
				return t;
		}
	}

	// The target angle, shifted by whole turns, that lies nearest to pFrom.
	private static float ClosestAngle(float pFrom, float pTo)
	{
		float best = pTo;
		foreach (float candidate in new[] { pTo - 360f, pTo + 360f })
		{
			if (Math.Abs(candidate - pFrom) < Math.Abs(best - pFrom))
			{
				best = candidate;
			}
		}
		return best;
	}

	// Alpha of the first material found on the object or its children (1 when there is none).
	private static float ReadAlpha(Transform pTrans)
	{
		Material material = FirstMaterial(pTrans);
		return material == null ? 1f : material.color.a;
	}

	private static Material FirstMaterial(Transform pTrans)
	{
		Renderer renderer = pTrans.GetComponent<Renderer>();
		if (renderer != null && renderer.sharedMaterial != null)
		{
			return renderer.material;
		}
		for (int i = 0; i < pTrans.childCount; i++)
		{
			Material material = FirstMaterial(pTrans.GetChild(i));
			if (material != null)
			{
				return material;
			}
		}
		return null;
	}

	// Sets the alpha of every material of the object's renderers, children included.
	private static void WriteAlpha(Transform pTrans, float pAlpha)
	{
		Renderer renderer = pTrans.GetComponent<Renderer>();
		if (renderer != null)
		{
			foreach (Material material in renderer.materials)
			{
				if (material == null)
				{
					continue;
				}
				Color c = material.color;
				c.a = pAlpha;
				material.color = c;
			}
		}
		for (int i = 0; i < pTrans.childCount; i++)
		{
			WriteAlpha(pTrans.GetChild(i), pAlpha);
		}
	}
}
