// Stand-in for the Unity player's input devices: not part of Unity's API. The host and the tests
// press keys, move the mouse and touch the screen here; UnityEngine.Input sees the state from the
// next frame on (GetKeyDown in the first frame a key is down, GetKeyUp in the first frame it is up).
namespace UnityEngine
{
	public static partial class EngineHost
	{
		/// <summary>Holds (down = true) or releases a key; KeyCode.Mouse0..6 are the mouse buttons.</summary>
		public static void SetKey(KeyCode key, bool down)
		{
			Input.HostSetKey(key, down);
		}

		/// <summary>Holds or releases mouse button 0 (left), 1 (right) or 2 (middle).</summary>
		public static void SetMouseButton(int button, bool down)
		{
			Input.HostSetMouseButton(button, down);
		}

		/// <summary>Mouse position in screen pixels (origin bottom-left).</summary>
		public static void SetMousePosition(Vector3 position)
		{
			Input.HostSetMousePosition(position);
		}

		/// <summary>Value Input.GetAxis/GetAxisRaw return for axisName (e.g. "Mouse X").</summary>
		public static void SetAxis(string axisName, float value)
		{
			Input.HostSetAxis(axisName, value);
		}

		/// <summary>The touches of the coming frames (none: no argument). The host sets each touch's phase.</summary>
		public static void SetTouches(params Touch[] touches)
		{
			Input.HostSetTouches(touches);
		}

		/// <summary>Releases every key and button, zeroes the axes and lifts every touch; the mouse stays where it is.</summary>
		public static void ClearInput()
		{
			Input.HostClear();
		}
	}
}
