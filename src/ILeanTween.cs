/*
 * Declares tweening calls over the LeanTween types LTDescr, LTRect, LTBezierPath and LTSpline as
 * members of one interface, so an instance can be passed around and called. Methods that start a
 * tween or a delayed action return an LTDescr. The cancel, pause and resume methods act on
 * existing tweens, picked by uniqueId, GameObject or LTRect.
 */
using System;
using UnityEngine;

public interface ILeanTween
{
    /// <summary>
    /// Two removal overloads: by index i alone, or by index with a uniqueId.
    /// </summary>
    void removeTween(int i, int uniqueId);
    void removeTween(int i);
    Vector3[] add(Vector3[] a, Vector3 b);
    float closestRot(float from, float to);
    /// <summary>
    /// Cancel overloads pick targets by GameObject, by uniqueId, by GameObject with uniqueId, or by
    /// LTRect with uniqueId. The bool variants carry a callComplete or callOnComplete flag.
    /// </summary>
    void cancelAll();
    void cancelAll(bool callComplete);
    void cancel(GameObject gameObject);
    void cancel(GameObject gameObject, bool callOnComplete);
    void cancel(GameObject gameObject, int uniqueId);
    void cancel(LTRect ltRect, int uniqueId);
    void cancel(int uniqueId);
    void cancel(int uniqueId, bool callOnComplete);
    /// <summary>
    /// descr and description take the same uniqueId. descriptions takes an optional GameObject,
    /// null by default, and returns an array.
    /// </summary>
    LTDescr descr(int uniqueId);
    LTDescr description(int uniqueId);
    LTDescr[] descriptions(GameObject gameObject = null);
    /// <summary>
    /// Pause and resume each accept a uniqueId or a GameObject; pauseAll and resumeAll take no
    /// target.
    /// </summary>
    void pause(int uniqueId);
    void pause(GameObject gameObject);
    void pauseAll();
    void resumeAll();
    void resume(int uniqueId);
    void resume(GameObject gameObject);
    /// <summary>
    /// isTweening can be asked of a GameObject (null by default), a uniqueId or an LTRect.
    /// </summary>
    bool isTweening(GameObject gameObject = null);
    bool isTweening(int uniqueId);
    bool isTweening(LTRect ltRect);
    /// <summary>
    /// Takes four points, a to d; arrowSize defaults to 0 and arrowTransform to null.
    /// </summary>
    void drawBezierPath(Vector3 a, Vector3 b, Vector3 c, Vector3 d, float arrowSize = 0f, Transform arrowTransform = null);
    /// <summary>
    /// options takes either a seed LTDescr or nothing.
    /// </summary>
    LTDescr options(LTDescr seed);
    LTDescr options();
    /// <summary>
    /// Declared with a getter only.
    /// </summary>
    GameObject tweenEmpty { get; }
    /// <summary>
    /// Tween builders mostly take the target first, the end value "to" next and the duration "time"
    /// last.
    /// </summary>
    LTDescr alpha(GameObject gameObject, float to, float time);
    LTDescr alpha(LTRect ltRect, float to, float time);
    LTDescr alphaVertex(GameObject gameObject, float to, float time);
    LTDescr color(GameObject gameObject, Color to, float time);
    /// <summary>
    /// delayedCall comes with or without a leading GameObject, and each form takes either an Action
    /// or an Action&lt;object&gt;.
    /// </summary>
    LTDescr delayedCall(float delayTime, Action callback);
    LTDescr delayedCall(float delayTime, Action<object> callback);
    LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback);
    LTDescr delayedCall(GameObject gameObject, float delayTime, Action<object> callback);
    LTDescr destroyAfter(LTRect rect, float delayTime);
    /// <summary>
    /// GameObject move accepts a Vector3, a Vector2, a Vector3[] path, an LTBezierPath, an LTSpline
    /// or, further down, a Transform. LTRect has its own move and moveMargin, which take a Vector2.
    /// </summary>
    LTDescr move(GameObject gameObject, Vector3 to, float time);
    LTDescr move(GameObject gameObject, Vector2 to, float time);
    LTDescr move(GameObject gameObject, Vector3[] to, float time);
    LTDescr move(GameObject gameObject, LTBezierPath to, float time);
    LTDescr move(GameObject gameObject, LTSpline to, float time);
    LTDescr moveSpline(GameObject gameObject, Vector3[] to, float time);
    LTDescr moveSplineLocal(GameObject gameObject, Vector3[] to, float time);
    LTDescr move(LTRect ltRect, Vector2 to, float time);
    LTDescr moveMargin(LTRect ltRect, Vector2 to, float time);
    /// <summary>
    /// The X, Y and Z variants take a single float per axis, in world and local form.
    /// </summary>
    LTDescr moveX(GameObject gameObject, float to, float time);
    LTDescr moveY(GameObject gameObject, float to, float time);
    LTDescr moveZ(GameObject gameObject, float to, float time);
    LTDescr moveLocal(GameObject gameObject, Vector3 to, float time);
    LTDescr moveLocal(GameObject gameObject, Vector3[] to, float time);
    LTDescr moveLocalX(GameObject gameObject, float to, float time);
    LTDescr moveLocalY(GameObject gameObject, float to, float time);
    LTDescr moveLocalZ(GameObject gameObject, float to, float time);
    LTDescr moveLocal(GameObject gameObject, LTBezierPath to, float time);
    LTDescr moveLocal(GameObject gameObject, LTSpline to, float time);
    LTDescr move(GameObject gameObject, Transform to, float time);
    /// <summary>
    /// rotateAround and rotateAroundLocal take an axis and an amount named add; the LTRect rotate
    /// takes a float instead of a Vector3.
    /// </summary>
    LTDescr rotate(GameObject gameObject, Vector3 to, float time);
    LTDescr rotate(LTRect ltRect, float to, float time);
    LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time);
    LTDescr rotateX(GameObject gameObject, float to, float time);
    LTDescr rotateY(GameObject gameObject, float to, float time);
    LTDescr rotateZ(GameObject gameObject, float to, float time);
    LTDescr rotateAround(GameObject gameObject, Vector3 axis, float add, float time);
    LTDescr rotateAroundLocal(GameObject gameObject, Vector3 axis, float add, float time);
    /// <summary>
    /// scale takes a Vector3 for a GameObject and a Vector2 for an LTRect, with per-axis float
    /// variants for GameObjects.
    /// </summary>
    LTDescr scale(GameObject gameObject, Vector3 to, float time);
    LTDescr scale(LTRect ltRect, Vector2 to, float time);
    LTDescr scaleX(GameObject gameObject, float to, float time);
    LTDescr scaleY(GameObject gameObject, float to, float time);
    LTDescr scaleZ(GameObject gameObject, float to, float time);
    /// <summary>
    /// The first four value overloads take from and to values of one type. The rest add an update
    /// callback whose parameters match the value type, or take (float, float) or (float, object).
    /// </summary>
    LTDescr value(GameObject gameObject, float from, float to, float time);
    LTDescr value(GameObject gameObject, Vector2 from, Vector2 to, float time);
    LTDescr value(GameObject gameObject, Vector3 from, Vector3 to, float time);
    LTDescr value(GameObject gameObject, Color from, Color to, float time);
    LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time);
    LTDescr value(GameObject gameObject, Action<float, float> callOnUpdateRatio, float from, float to, float time);
    LTDescr value(GameObject gameObject, Action<Color> callOnUpdate, Color from, Color to, float time);
    LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time);
    LTDescr value(GameObject gameObject, Action<Vector3> callOnUpdate, Vector3 from, Vector3 to, float time);
    LTDescr value(GameObject gameObject, Action<float, object> callOnUpdate, float from, float to, float time);
    /// <summary>
    /// delayedSound takes no duration, only a clip, a position and a volume, with an optional
    /// GameObject first.
    /// </summary>
    LTDescr delayedSound(AudioClip audio, Vector3 pos, float volume);
    LTDescr delayedSound(GameObject gameObject, AudioClip audio, Vector3 pos, float volume);
    /// <summary>
    /// From here the targets are RectTransforms. play takes a Sprite array, and the text, move,
    /// rotate, scale, alpha and color calls follow the GameObject forms.
    /// </summary>
    LTDescr play(RectTransform rectTransform, Sprite[] sprites);
    LTDescr textAlpha(RectTransform rectTransform, float to, float time);
    LTDescr textColor(RectTransform rectTransform, Color to, float time);
    LTDescr move(RectTransform rectTrans, Vector3 to, float time);
    LTDescr moveX(RectTransform rectTrans, float to, float time);
    LTDescr moveY(RectTransform rectTrans, float to, float time);
    LTDescr moveZ(RectTransform rectTrans, float to, float time);
    /// <summary>
    /// The RectTransform rotate takes a float, where the GameObject form takes a Vector3.
    /// </summary>
    LTDescr rotate(RectTransform rectTrans, float to, float time);
    LTDescr rotateAround(RectTransform rectTrans, Vector3 axis, float to, float time);
    LTDescr rotateAroundLocal(RectTransform rectTrans, Vector3 axis, float to, float time);
    LTDescr scale(RectTransform rectTrans, Vector3 to, float time);
    LTDescr alpha(RectTransform rectTrans, float to, float time);
    LTDescr color(RectTransform rectTrans, Color to, float time);
}
