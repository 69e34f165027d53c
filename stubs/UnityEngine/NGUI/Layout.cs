// Stand-in for NGUI 3.x, written for this build: panels, grids, tables, scroll views, root, text list (state only).
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// UIPanel here keeps alpha and depth but clips and draws nothing, unlike NGUI's panel.
/// </summary>
public class UIPanel : UIRect
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public static UIPanel Find(Transform trans) { return trans == null ? null : trans.GetComponentInParent<UIPanel>(); }
}

public class UIRoot : MonoBehaviour
{
    public static List<UIRoot> list = new List<UIRoot>();
    public int manualHeight = 720;
    public int activeHeight { get { return manualHeight; } }
    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }
}

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public Sorting sorting = Sorting.None;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive;
    public OnReposition onReposition;
    public Comparison<Transform> onCustomSort;
    [SerializeField] bool sorted;
    [NonSerialized] protected bool mReposition;

    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        if (sorting == Sorting.Alphabetic || sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        else if (sorting == Sorting.Horizontal) list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
        else if (sorting == Sorting.Vertical) list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
        else if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
        return list;
    }

    protected virtual void Start() { Reposition(); }
    protected virtual void Update() { if (mReposition) Reposition(); }

    /// <summary>Places the children in cells, as NGUI does (no animation).</summary>
    [ContextMenu("Execute")]
    public virtual void Reposition()
    {
        mReposition = false;
        List<Transform> list = GetChildList();
        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float depth = t.localPosition.z;
            // Any arrangement but Horizontal, CellSnap included, fills columns here, while NGUI's
            // CellSnap rounds each child to its nearest cell.
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (onReposition != null) onReposition();
    }
}

public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int paragraphHistory = 100;
    [NonSerialized] readonly List<string> mParagraphs = new List<string>();

    public int paragraphCount { get { return mParagraphs.Count; } }
    public IList<string> paragraphs { get { return mParagraphs; } }

    public void Clear() { mParagraphs.Clear(); UpdateVisibleText(); }
    public void Add(string text)
    {
        mParagraphs.Add(text ?? "");
        while (paragraphHistory > 0 && mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
        UpdateVisibleText();
    }
    /// <summary>
    /// All kept paragraphs are shown in full, while NGUI's text list wraps them and shows only the
    /// lines that fit, scrolled.
    /// </summary>
    void UpdateVisibleText() { if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs); }
}

