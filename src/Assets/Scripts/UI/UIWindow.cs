using System;
using TMPro;
using UnityEngine;

// A window under the UI root: shown and hidden through UI, the front one gets the key presses.
public class UIWindow : UIGroup
{
    [SerializeField] protected TextMeshPro title;

    public event Action<UIWindow> OnShow;
    public Action OnClose;

    public void show()
    {
        gameObject.SetActive(true);
        UI.Instance.push(this);
        onShow();
        if (OnShow != null)
            OnShow(this);
    }

    public void hide()
    {
        if (!onHide())
            return;
        gameObject.SetActive(false);
        UI.Instance.pop(this);
        var onClose = OnClose;
        OnClose = null;
        if (onClose != null)
            onClose();
    }

    protected virtual void onShow()
    {
    }

    protected virtual bool onHide()
    {
        return true;
    }

    public virtual void onKeyDown(KeyCode keyCode)
    {
        if (keyCode == KeyCode.Escape)
            hide();
    }
}
