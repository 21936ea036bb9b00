// Stand-in for UnityEngine.UI.Button (Unity UI): a click calls onClick. Nothing clicks here; the
// host or a test calls onClick.Invoke().
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent
		{
		}

		private ButtonClickedEvent clickEvent = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return clickEvent; }
			set { clickEvent = value; }
		}
	}
}
