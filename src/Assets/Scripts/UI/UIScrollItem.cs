using UnityEngine;

// An item of a UIScroll: set up for its Index, and its tap goes to the listeners above it.
public class UIScrollItem : UIGroup
{
    public int Index;

    protected override void Awake()
    {
        base.Awake();
        var item = GetComponent<tk2dUIItem>();
        if (item != null)
            item.OnClickUIItem += onClick;
    }

    public void onCustomize()
    {
        foreach (var listener in GetComponents<UIScrollItemSetListener>())
            listener.onSetScrollItem(this);
    }

    void onClick(tk2dUIItem item)
    {
        foreach (var listener in GetComponentsInParent<UIScrollItemClickListener>(true))
            listener.onClickScrollItem(this);
    }
}
