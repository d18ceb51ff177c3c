/*
 * An options window that also serves as the pause menu. onShow always resets it to options mode,
 * so pause mode has to be set after the window is shown. The joystick choice is saved in
 * PlayerPrefs and is applied to the live joystick only in pause mode.
 */
using UnityEngine;

public class UIOption : UIWindow
{
	public GameObject pauseObject;
	public GameObject inactiveTypeA;
	public GameObject inactiveTypeB;
	public MediumRectangleAD ad;

	

	protected override void onShow()
	{
		base.onShow();
		IsPauseWindow = false;

		ad.Disable();
		refreshJoystick();
	}

	
	public bool IsPauseWindow
	{
		set
		{
			// Pause mode shows the pause controls and an ad and moves the window 4 units right.
			// The getter reads pauseObject's active state back.
			title.text = value ? T.UI.Pause : T.UI.Option;

			pauseObject.SetActive(value);

			if(value)
			{
				ad.Enable();
				ad.Show();
				transform.SetLocalX(4f);				
			}
			else
			{
				ad.Disable();
				transform.SetLocalX(0f);
			}
		}
		
		get
		{
			return pauseObject.activeInHierarchy;
		}
	}


	protected override bool onHide()
	{
		ad.Disable();

		return base.onHide();
	}


	void onClickJoystick(tk2dUIItem item)
	{
		// The tapped button's name is stored as the joystick type.
		PlayerPrefs.SetString(Key.JoystickType, item.name);

		refreshJoystick();
	}

	void onClickExitMap(tk2dUIItem item)
	{
		GameMap.Clear();
		UI.Find<UITop>().hideCompleteButton();
		UI.Find<UIGameOver>().hide();
		// After the map is cleared and the in-game overlays are hidden, the main window opens in
		// the room view.
		UI.Show<UIMain>(true).showRoom();
		


		hide();
	}

	void refreshJoystick()
	{
		// The saved type defaults to A.
		var joystick = PlayerPrefs.GetString(Key.JoystickType, UIJoystick.Type.A.ToString()).
			TryParse<UIJoystick.Type>();

		// The inactive overlay covers the option that is not selected.
		inactiveTypeA.SetActive(joystick == UIJoystick.Type.B);
		inactiveTypeB.SetActive(joystick == UIJoystick.Type.A);

		if(IsPauseWindow)
		{
			UI.Find<UIJoystick>().JoystickType = joystick;
		}
	}
}
