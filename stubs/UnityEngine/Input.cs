// Stand-in for UnityEngine (Unity is not here): Input, Touch, TouchPhase; fed by the start program (stand-in-only press/hold/release/setMouse), one-frame states cleared at the end of each frame.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
		public int fingerId;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), downs = new HashSet<KeyCode>(), ups = new HashSet<KeyCode>(), taps = new HashSet<KeyCode>();
		static bool mouseHeld, mouseDown, mouseUp;
		static Vector3 lastMouse;

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key) { return downs.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return ups.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && mouseUp; }

		// The mouse is one finger: a touch while the button is down and on the frame it goes up.
		public static int touchCount { get { return mouseHeld || mouseUp ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			var phase = mouseDown ? TouchPhase.Began : mouseUp ? TouchPhase.Ended : mousePosition != lastMouse ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { position = mousePosition, phase = phase, fingerId = 0 };
		}

		// Stand-in only: a key down for one frame (up the next), a key kept down, a key let go.
		public static void press(KeyCode key) { hold(key); taps.Add(key); }
		public static void hold(KeyCode key) { if (held.Add(key)) downs.Add(key); }
		public static void release(KeyCode key) { if (held.Remove(key)) ups.Add(key); }

		// Stand-in only: the mouse at a screen point, its button down or up.
		public static void setMouse(Vector3 screen, bool down)
		{
			mousePosition = screen;
			if (down && !mouseHeld) mouseDown = true;
			if (!down && mouseHeld) mouseUp = true;
			mouseHeld = down;
		}

		[ModuleInitializer]
		internal static void Hook()
		{
			Engine.OnEndFrame += () =>
			{
				downs.Clear();
				ups.Clear();
				foreach (var key in taps) release(key);
				taps.Clear();
				mouseDown = mouseUp = false;
				lastMouse = mousePosition;
			};
			Engine.OnReset += () =>
			{
				held.Clear(); downs.Clear(); ups.Clear(); taps.Clear();
				mouseHeld = mouseDown = mouseUp = false;
				mousePosition = lastMouse = Vector3.zero;
			};
		}
	}
}
