using System.Collections.Generic;
using UnityEngine;

// Lays out its active children in rows of `column` (0: one row), `spacing` between them, centred on it.
public class UIGrid : MonoBehaviour
{
    public Vector2 spacing = new Vector2(1, 1);
    public int column;
    public List<UIGroup> itemList = new List<UIGroup>();

    public void add(UIGroup item)
    {
        item.transform.SetParent(transform, false);
        itemList.Add(item);
    }

    public void updateGridArea()
    {
        itemList.RemoveAll(item => item == null || item.transform.parent != transform);
    }

    public void updateGrid()
    {
        var children = new List<Transform>();
        foreach (Transform child in transform)
            if (child.gameObject.activeSelf)
                children.Add(child);

        var step = spacing;
        foreach (var child in children)
        {
            var item = child.GetComponent<UIBase>();
            if (item != null)
            {
                var size = item.Bounds.size;
                step.x = Mathf.Max(step.x, size.x / transform.lossyScale.x + spacing.x);
                step.y = Mathf.Max(step.y, size.y / transform.lossyScale.y + spacing.y);
            }
        }

        int columns = column <= 0 ? Mathf.Max(children.Count, 1) : column;
        int rows = (children.Count + columns - 1) / columns;
        for (int i = 0; i < children.Count; ++i)
        {
            int inRow = Mathf.Min(columns, children.Count - i / columns * columns);
            children[i].localPosition = new Vector3((i % columns - (inRow - 1) / 2f) * step.x, ((rows - 1) / 2f - i / columns) * step.y, children[i].localPosition.z);
        }
    }
}
