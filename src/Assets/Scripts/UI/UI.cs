using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// The UI root: finds its windows and widgets (inactive ones too), shows and hides them,
// keeps the stack of shown windows whose front one gets the key presses (in play, Escape with no window pauses), and shows toasts.
public class UI : Singleton<UI>
{
    List<UIWindow> stack = new List<UIWindow>();

    protected override void Awake()
    {
        base.Awake();
        foreach (var window in GetComponentsInChildren<UIWindow>())
            push(window);
    }

    public void push(UIWindow window)
    {
        stack.Remove(window);
        stack.Add(window);
    }

    public void pop(UIWindow window)
    {
        stack.Remove(window);
    }

    // Escape goes to the front window; in play with none, it pauses as the pause button does
    void Update()
    {
        if (!Input.GetKeyDown(KeyCode.Escape))
            return;
        if (Front != null)
            Front.onKeyDown(KeyCode.Escape);
        else if (GameMap.IsPlaying)
            Find<UITop>().onClickPause(null);
    }

    public static UIWindow Front
    {
        get
        {
            if (Instance == null)
                return null;
            var stack = Instance.stack;
            stack.RemoveAll(w => w == null || !w.gameObject.activeInHierarchy);
            return stack.Count == 0 ? null : stack[stack.Count - 1];
        }
    }

    public static T Find<T>() where T : Component
    {
        return Instance == null ? null : Instance.GetComponentInChildren<T>(true);
    }

    public static T Show<T>(bool animate = false) where T : UIWindow
    {
        return (T)show(Find<T>(), animate);
    }

    public static UIWindow Show(string name, bool animate = false)
    {
        var child = Instance.transform.Find("UI" + name);
        return show(child == null ? null : child.GetComponent<UIWindow>(), animate);
    }

    static UIWindow show(UIWindow window, bool animate)
    {
        window.show();
        if (animate)
        {
            window.transform.localScale = Vector3.one * 0.9f;
            window.transform.DOScale(Vector3.one, 0.1f).SetEase(Ease.OutBack);
        }
        return window;
    }

    public static void Hide<T>() where T : UIWindow
    {
        var window = Find<T>();
        if (window != null && window.gameObject.activeSelf)
            window.hide();
    }

    public static bool IsShow<T>() where T : UIWindow
    {
        var window = Find<T>();
        return window != null && window.gameObject.activeInHierarchy;
    }

    public static UIMessage Toast(string message)
    {
        return Find<UIMessage>().show(message);
    }

    public static UIHudToast HudToast(string message)
    {
        return Find<UIHudToast>().show(message);
    }

    public static void QuitGame()
    {
        UserData.SaveAll();
        Application.Quit();
    }
}
