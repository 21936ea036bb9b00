// Stand-in for UnityEngine.SendMessageOptions (Unity engine): whether SendMessage logs an error when
// no method receives the message.
namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}
