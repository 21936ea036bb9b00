// Stand-in for UnityEngine.MeshRenderer (Unity engine): a Renderer for a MeshFilter's mesh.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
