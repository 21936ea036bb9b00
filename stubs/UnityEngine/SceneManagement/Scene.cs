// Stand-in for UnityEngine.SceneManagement.Scene (Unity engine): the handle of the loaded scene
// (its name is the name the host registered it under).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		readonly string sceneName;

		internal Scene(string name)
		{
			sceneName = name;
		}

		public string name
		{
			get { return sceneName ?? ""; }
		}
	}
}
