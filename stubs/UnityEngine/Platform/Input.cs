// Stand-in for UnityEngine.Input (Unity engine): keys, mouse, axes and touches whose state the host
// sets (EngineHost.SetKey, SetMouseButton, SetMousePosition, SetAxis, SetTouches). The state is taken
// over at the start of each frame; GetKeyDown/GetKeyUp compare it with the previous frame's.
// Touches do not simulate the mouse.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private const int MouseButtonCount = 7;

		private static readonly object sync = new object();

		// Set by the host, taken over at the next frame start.
		private static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>();
		private static readonly Dictionary<string, float> hostAxes = new Dictionary<string, float>();
		private static Vector3 hostMousePosition;
		private static Touch[] hostTouches = new Touch[0];

		// State of the current and the previous frame.
		private static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		private static HashSet<KeyCode> previousKeys = new HashSet<KeyCode>();
		private static Dictionary<string, float> axes = new Dictionary<string, float>();
		private static Vector3 frameMousePosition;
		private static Touch[] frameTouches = new Touch[0];

		static Input()
		{
			EngineHost.FrameStarting += BeginFrame;
			EngineHost.Resetting += ResetAll;
		}

		/// <summary>True while the key is held (in every frame from its press to its release).</summary>
		public static bool GetKey(KeyCode key)
		{
			return keys.Contains(key);
		}

		/// <summary>True only in the frame the key went down.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return keys.Contains(key) && !previousKeys.Contains(key);
		}

		/// <summary>True only in the frame the key was released.</summary>
		public static bool GetKeyUp(KeyCode key)
		{
			return !keys.Contains(key) && previousKeys.Contains(key);
		}

		/// <summary>0 left, 1 right, 2 middle (the same as KeyCode.Mouse0..2).</summary>
		public static bool GetMouseButton(int button)
		{
			return GetKey(MouseKey(button));
		}

		public static bool GetMouseButtonDown(int button)
		{
			return GetKeyDown(MouseKey(button));
		}

		public static bool GetMouseButtonUp(int button)
		{
			return GetKeyUp(MouseKey(button));
		}

		/// <summary>Mouse position in screen pixels (origin bottom-left, z = 0).</summary>
		public static Vector3 mousePosition
		{
			get { return frameMousePosition; }
		}

		/// <summary>The value the host set for the axis this frame; 0 for an axis it never set. No smoothing.</summary>
		public static float GetAxis(string axisName)
		{
			return GetAxisRaw(axisName);
		}

		public static float GetAxisRaw(string axisName)
		{
			return axisName != null && axes.TryGetValue(axisName, out float v) ? v : 0f;
		}

		public static int touchCount
		{
			get { return frameTouches.Length; }
		}

		/// <summary>A copy of this frame's touches.</summary>
		public static Touch[] touches
		{
			get { return (Touch[])frameTouches.Clone(); }
		}

		public static Touch GetTouch(int index)
		{
			return frameTouches[index];
		}

		private static KeyCode MouseKey(int button)
		{
			if (button < 0 || button >= MouseButtonCount)
			{
				throw new ArgumentException("Invalid mouse button index " + button);
			}
			return KeyCode.Mouse0 + button;
		}

		// ---- host side (EngineHost.Input.cs) ----

		internal static void HostSetKey(KeyCode key, bool down)
		{
			lock (sync)
			{
				if (down)
				{
					hostKeys.Add(key);
				}
				else
				{
					hostKeys.Remove(key);
				}
			}
		}

		internal static void HostSetMouseButton(int button, bool down)
		{
			HostSetKey(MouseKey(button), down);
		}

		internal static void HostSetMousePosition(Vector3 position)
		{
			lock (sync)
			{
				hostMousePosition = position;
			}
		}

		internal static void HostSetAxis(string axisName, float value)
		{
			lock (sync)
			{
				hostAxes[axisName] = value;
			}
		}

		internal static void HostSetTouches(Touch[] touches)
		{
			lock (sync)
			{
				hostTouches = touches == null ? new Touch[0] : (Touch[])touches.Clone();
			}
		}

		internal static void HostClear()
		{
			lock (sync)
			{
				hostKeys.Clear();
				hostAxes.Clear();
				hostTouches = new Touch[0];
			}
		}

		// Takes over the host's state for the new frame.
		private static void BeginFrame()
		{
			lock (sync)
			{
				HashSet<KeyCode> old = previousKeys;
				previousKeys = keys;
				old.Clear();
				old.UnionWith(hostKeys);
				keys = old;
				axes = new Dictionary<string, float>(hostAxes);
				frameMousePosition = hostMousePosition;
				frameTouches = hostTouches;
			}
		}

		private static void ResetAll()
		{
			lock (sync)
			{
				hostKeys.Clear();
				hostAxes.Clear();
				hostMousePosition = Vector3.zero;
				hostTouches = new Touch[0];
				keys = new HashSet<KeyCode>();
				previousKeys = new HashSet<KeyCode>();
				axes = new Dictionary<string, float>();
				frameMousePosition = Vector3.zero;
				frameTouches = new Touch[0];
			}
		}
	}
}
