// Stand-in for UnityEngine.ForceMode (Unity engine): how Rigidbody.AddForce changes the velocity.
namespace UnityEngine
{
	public enum ForceMode
	{
		/// <summary>Acceleration over one fixed step (mass ignored).</summary>
		Acceleration = 5,
	}
}
