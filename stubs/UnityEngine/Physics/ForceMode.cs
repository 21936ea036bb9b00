// Stand-in for UnityEngine.ForceMode (Unity engine): how Rigidbody.AddForce changes the velocity.
namespace UnityEngine
{
	public enum ForceMode
	{
		/// <summary>Force/mass over one fixed step.</summary>
		Force = 0,
		/// <summary>Acceleration over one fixed step (mass ignored).</summary>
		Acceleration = 5,
		/// <summary>Force/mass at once.</summary>
		Impulse = 1,
		/// <summary>Velocity change at once (mass ignored).</summary>
		VelocityChange = 2,
	}
}
