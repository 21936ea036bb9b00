// Stand-in for LTSpline (LeanTween tweening plug-in): a spline path LeanTween can move along. Only
// named by the game's ILeanTween interface, so it is empty.
public class LTSpline
{
}
