// Stand-in for UnityEngine.QueryTriggerInteraction (Unity engine): whether queries hit trigger colliders.
// UseGlobal behaves as Collide (Unity's default Physics.queriesHitTriggers is true).
namespace UnityEngine
{
	public enum QueryTriggerInteraction
	{
		UseGlobal = 0,
		Ignore = 1,
		Collide = 2,
	}
}
