// Stand-in for tk2d (2D Toolkit): tk2dUIManager; each frame a mouse (one touch) press over an item's collider presses it, and the release over it clicks.
using System.Runtime.CompilerServices;
using UnityEngine;

public class tk2dUIManager
{
	public static readonly tk2dUIManager Instance = new tk2dUIManager();
	internal static tk2dUIItem pressed;

	public Camera GetUICameraForControl(GameObject control) { return Camera.main; }

	[ModuleInitializer]
	internal static void Hook()
	{
		Engine.OnReset += () => pressed = null;
		Engine.OnUpdate += () =>
		{
			if (Input.GetMouseButtonDown(0) && pressed == null)
			{
				var item = ItemUnderMouse();
				if (item != null) item.down();
			}
			if (Input.GetMouseButtonUp(0) && pressed != null)
			{
				var item = pressed;
				item.up();
				if (ItemUnderMouse() == item) item.click();
			}
		};
	}

	static tk2dUIItem ItemUnderMouse()
	{
		var cam = Camera.main;
		RaycastHit hit;
		if (cam == null || !Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, float.PositiveInfinity, -1)) return null;
		var item = hit.collider.GetComponent<tk2dUIItem>();
		return item != null && item.enabled ? item : null;
	}
}
