using System.Collections.Generic;
using UnityEngine;

// A scrolled list: items cloned from `templete` into `contentContainer`, laid out by `uiGrid`.
public class UIScroll : MonoBehaviour
{
    public UIGroup templete;
    public GameObject contentContainer;
    public UIGrid uiGrid;

    List<UIGroup> items = new List<UIGroup>();

    public int Column { set { uiGrid.column = value; } }
    public Vector2 Space { set { uiGrid.spacing = value; } }
    public float ContentLength { get; set; }

    public GameObject addItem()
    {
        var item = templete.Clone(contentContainer.transform);
        var scrollItem = item.GetComponent<UIScrollItem>();
        if (scrollItem != null)
        {
            scrollItem.Index = items.Count;
            scrollItem.onCustomize();
        }
        items.Add(item);
        uiGrid.add(item);
        uiGrid.updateGrid();
        return item.gameObject;
    }

    public void releaseAllItems()
    {
        items.ReleaseChildren();
        uiGrid.itemList.Clear();
    }

    public virtual void updateUI()
    {
        uiGrid.updateGrid();
        updateContentLength();
    }

    public void updateContentLength()
    {
        int columns = uiGrid.column <= 0 ? Mathf.Max(items.Count, 1) : uiGrid.column;
        ContentLength = (items.Count + columns - 1) / columns * uiGrid.spacing.y;
    }
}
