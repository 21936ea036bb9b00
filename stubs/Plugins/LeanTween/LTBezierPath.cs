// Stand-in for LTBezierPath (LeanTween tweening plug-in): a bezier path LeanTween can move along.
// Only named by the game's ILeanTween interface, so it is empty.
public class LTBezierPath
{
}
