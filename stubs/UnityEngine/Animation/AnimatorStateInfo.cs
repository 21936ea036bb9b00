// Stand-in for UnityEngine.AnimatorStateInfo (Unity engine): the state an Animator is in.
namespace UnityEngine
{
	public struct AnimatorStateInfo
	{
		private readonly string stateName;

		internal AnimatorStateInfo(string pStateName)
		{
			stateName = pStateName;
		}

		/// <summary>True for the state's name or its full path ("Base Layer.Idle").</summary>
		public bool IsName(string name)
		{
			if (name == null || stateName == null)
			{
				return false;
			}
			return name == stateName
				|| (name.Length > stateName.Length && name.EndsWith(stateName) && name[name.Length - stateName.Length - 1] == '.');
		}
	}
}
