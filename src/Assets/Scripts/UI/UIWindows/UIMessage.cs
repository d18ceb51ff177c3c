using System.Collections.Generic;
using DG.Tweening;
using TMPro;

// The toast: a message that shows for a moment over the windows, without taking the key presses.
public class UIMessage : UIWindow
{
    public static List<string> History = new List<string>();
    public TextMeshPro text;

    public UIMessage show(string message)
    {
        History.Add(message);
        text.text = message;
        gameObject.SetActive(true);
        DOTween.Kill(gameObject);
        DOVirtual.DelayedCall(2, () => gameObject.SetActive(false)).SetId(gameObject);
        return this;
    }

    public UIMessage audio(string clip)
    {
        Audio.Play(clip);
        return this;
    }
}
