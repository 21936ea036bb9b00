// Stand-in for LTRect (LeanTween tweening plug-in): an IMGUI rectangle LeanTween can tween. Only
// named by the game's ILeanTween interface, so it is empty.
public class LTRect
{
}
