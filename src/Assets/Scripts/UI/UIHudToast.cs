using DG.Tweening;
using TMPro;

// The in-play toast above the HUD.
public class UIHudToast : UIBase
{
    public static bool IsShowing;
    public TextMeshPro text;

    public UIHudToast show(string message)
    {
        UIMessage.History.Add(message);
        text.text = message;
        gameObject.SetActive(true);
        IsShowing = true;
        DOTween.Kill(gameObject);
        DOVirtual.DelayedCall(1.5f, () =>
        {
            IsShowing = false;
            gameObject.SetActive(false);
        }).SetId(gameObject);
        return this;
    }
}
