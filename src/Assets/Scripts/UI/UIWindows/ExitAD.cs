using System;

// The exit window (with its ad): confirming runs the exit action.
public class ExitAD : UIWindow
{
    Action onExit;

    public ExitAD OnExit(Action onExit)
    {
        this.onExit = onExit;
        return this;
    }

    void onClickExit(tk2dUIItem item)
    {
        hide();
        if (onExit != null)
            onExit();
    }

    void onClickCancel(tk2dUIItem item)
    {
        hide();
    }
}
