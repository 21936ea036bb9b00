// Stand-in for UnityEngine.UI.MaskableGraphic (Unity UI): a Graphic that masks can clip.
namespace UnityEngine.UI
{
	public abstract class MaskableGraphic : Graphic
	{
	}
}
