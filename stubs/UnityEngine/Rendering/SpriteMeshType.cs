// Stand-in for UnityEngine.SpriteMeshType (Unity engine): how a sprite's mesh is made.
namespace UnityEngine
{
	public enum SpriteMeshType
	{
		FullRect = 0
	}
}
