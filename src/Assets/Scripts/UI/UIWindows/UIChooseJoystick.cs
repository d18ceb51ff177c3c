/*
 * Joystick picker that pauses the game while open. A click stores the clicked item's name as the
 * joystick type, then applies it by reading it back with type A as the default. Escape closes the
 * picker without storing anything and reapplies the saved type.
 */
using UnityEngine;

public class UIChooseJoystick : UIWindow {

    void onClickJoystick(tk2dUIItem item) {
        PlayerPrefs.SetString(Key.JoystickType, item.name);
        UIJoystick.Type type = Extensions.TryParse<UIJoystick.Type>(PlayerPrefs.GetString(Key.JoystickType, UIJoystick.Type.A.ToString()));
        UI.Find<UIJoystick>().JoystickType = type;
        PlayerPrefs.Save();
        hide();
    }

    protected override void onShow() {
        base.onShow();
        GameMap.Pause = true;
    }

    protected override bool onHide() {
        GameMap.Pause = false;
        return base.onHide();
    }

    public override void onKeyDown(KeyCode keyCode) {
        if (keyCode == KeyCode.Escape) {
            hide();

            UIJoystick.Type type = Extensions.TryParse<UIJoystick.Type>(PlayerPrefs.GetString(Key.JoystickType, UIJoystick.Type.A.ToString()));
            UI.Find<UIJoystick>().JoystickType = type;
        }
    }
}
