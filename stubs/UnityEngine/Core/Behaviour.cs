// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled or disabled;
// for a MonoBehaviour the change sends OnEnable/OnDisable.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool enabledFlag = true;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value)
				{
					return;
				}
				enabledFlag = value;
				var script = this as MonoBehaviour;
				if (script != null)
				{
					EngineHost.UpdateScriptState(script);
				}
			}
		}

		/// <summary>Enabled, and its GameObject active in the hierarchy.</summary>
		public bool isActiveAndEnabled
		{
			get { return enabledFlag && owner != null && owner.activeInHierarchyFlag && !isDestroyed; }
		}
	}
}
