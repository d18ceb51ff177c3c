// Stand-in for UnityEngine (Unity is not here): Input, Touch, TouchPhase. Keys come from Engine's key sets; the mouse (one finger) from the stand-in-only Input.setMouse; one-frame states last one frame.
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
		static bool held, down, up;
		static Vector3 last;

		public static Vector3 mousePosition { get; private set; }

		public static bool GetKeyDown(KeyCode key) { return Engine.KeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return Engine.KeysUp.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }

		// The mouse is one finger: a touch while the button is down and on the frame it goes up.
		public static int touchCount { get { return held || up ? 1 : 0; } }

		public static Touch GetTouch(int index)
		{
			var phase = down ? TouchPhase.Began : up ? TouchPhase.Ended : mousePosition != last ? TouchPhase.Moved : TouchPhase.Stationary;
			return new Touch { position = mousePosition, phase = phase, fingerId = 0 };
		}

		// Stand-in only: the mouse moves to a screen point with its button down or up; pressing or letting go counts for the next frame.
		public static void setMouse(Vector3 screen, bool buttonDown)
		{
			mousePosition = new Vector3(screen.x, screen.y, 0);
			if (buttonDown && !held) down = true;
			if (!buttonDown && held) up = true;
			held = buttonDown;
		}

		[ModuleInitializer]
		internal static void Hook()
		{
			Engine.OnEndFrame += () => { down = up = false; last = mousePosition; };
			Engine.OnReset += () => { held = down = up = false; mousePosition = last = Vector3.zero; };
		}
	}
}
