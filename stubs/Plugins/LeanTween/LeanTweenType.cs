// Stand-in for LeanTweenType (LeanTween tweening plug-in): the easing curves the scripts use.
public enum LeanTweenType
{
	linear,
	easeInOutQuad,
	easeInCirc
}
