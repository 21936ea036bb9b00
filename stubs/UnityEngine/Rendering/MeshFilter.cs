// Stand-in for UnityEngine.MeshFilter (Unity engine): holds the mesh of a GameObject.
namespace UnityEngine
{
	public sealed class MeshFilter : Component
	{
		private Mesh meshData;

		/// <summary>
		/// The filter's own mesh: the first read copies the shared mesh (or makes an empty one when
		/// there is none) and keeps the copy, as Unity does.
		/// </summary>
		public Mesh mesh
		{
			get
			{
				if (meshData is null || !ReferenceEquals(meshData.instanceOwner, this))
				{
					var own = new Mesh();
					if (!(meshData is null))
					{
						own.CopyFrom(meshData);
						own.name = meshData.name + " Instance";
					}
					own.instanceOwner = this;
					meshData = own;
				}
				return meshData;
			}
			set { meshData = value; }
		}

		public Mesh sharedMesh
		{
			get { return meshData; }
			set { meshData = value; }
		}
	}
}
