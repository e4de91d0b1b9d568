// Stand-in for NGUI: the grid that lays its children out in cells, and the scroll views, dragged by
// a held finger with the pointer on the drag area.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    /// <summary>Set to lay the children out on the next update.</summary>
    public bool repositionNow;

    void Start()
    {
        Reposition();
    }

    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    /// <summary>Places the children in order, row by row (or column by column), one cell apart.</summary>
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf)
                list.Add(t);
        }
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

/// <summary>A scroll view: a drag moves its content (this object) and tells its panel the clipping moved.</summary>
public class UIScrollView : MonoBehaviour
{
    bool mDragging;

    public bool isDragging { get { return mDragging; } }

    /// <summary>A held finger moving by delta: moves the content; a still or lifted finger ends the drag.</summary>
    public void Drag(Vector2 delta)
    {
        mDragging = delta != Vector2.zero;
        if (!mDragging)
            return;
        transform.localPosition += new Vector3(delta.x, delta.y, 0f);
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null && panel.onClipMove != null)
            panel.onClipMove(panel);
    }
}

/// <summary>The collider a finger drags the scroll view by: the pointer on it and one finger held.</summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void Update()
    {
        if (scrollView == null)
            return;
        bool held = Input.touchCount > 0 && UICamera.hoveredObject == gameObject;
        scrollView.Drag(held ? Input.GetTouch(0).deltaPosition : Vector2.zero);
    }
}
