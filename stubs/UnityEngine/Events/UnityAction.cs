// Stand-in for UnityEngine.Events.UnityAction (Unity engine): the callbacks UnityEvents call.
namespace UnityEngine.Events
{
	public delegate void UnityAction();
}
