// Stand-in for UnityEngine.Texture (Unity engine): the base of textures, with their size.
namespace UnityEngine
{
	public abstract class Texture : Object
	{
		protected Texture()
		{
		}

		public virtual int width
		{
			get { return 0; }
		}

		public virtual int height
		{
			get { return 0; }
		}
	}
}
