// Stand-in for UnityEngine.YieldInstruction, WaitForSeconds and WaitForEndOfFrame (Unity engine):
// what a coroutine yields to wait. The waiting itself is done by Coroutine.Step.
namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	/// <summary>Waits the given seconds of scaled time (resumes after Update, never in the same frame).</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	/// <summary>Resumes after LateUpdate of the current frame.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}
}
