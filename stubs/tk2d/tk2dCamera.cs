// Stand-in for tk2d (2D Toolkit): tk2dCamera and its settings (pixels per meter).
using System;
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	[Serializable]
	public class Settings
	{
		public float orthographicPixelsPerMeter = 100;
	}

	public Settings CameraSettings = new Settings();

	// The main camera's pixels per meter, 100 when it has no tk2dCamera.
	internal static float PixelsPerMeter
	{
		get
		{
			var cam = Camera.main;
			var tk = cam != null ? cam.GetComponent<tk2dCamera>() : null;
			return tk != null ? tk.CameraSettings.orthographicPixelsPerMeter : 100;
		}
	}
}
