// Stand-in for NGUI 3.x, written for this build: panels, grids, tables, scroll views, root, text list (state only).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : UIRect
{
    public enum RenderQueue { Automatic, StartAt, Explicit }
    public static List<UIPanel> list = new List<UIPanel>();
    [SerializeField] float mAlpha = 1f;
    [SerializeField] int mDepth;
    [SerializeField] Vector2 mClipOffset = Vector2.zero;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
    public int sortingOrder;
    public RenderQueue renderQueue = RenderQueue.Automatic;
    public int startingRenderQueue = 3000;
    public bool widgetsAreStatic;
    public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
    public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }
    public Vector4 finalClipRegion { get { return mClipRange; } }
    public Vector2 GetViewSize() { return new Vector2(mClipRange.z, mClipRange.w); }
    public void Refresh() { }
    public void RebuildAllDrawCalls() { }
    public void SetDirty() { }
    public bool IsVisible(UIWidget w) { return w != null && w.isVisible; }
    public static UIPanel Find(Transform trans) { return trans == null ? null : trans.GetComponentInParent<UIPanel>(); }
}

public class UIRoot : MonoBehaviour
{
    public enum Scaling { Flexible, Constrained, ConstrainedOnMobiles }
    public static List<UIRoot> list = new List<UIRoot>();
    public Scaling scalingStyle = Scaling.Flexible;
    public int manualWidth = 1280;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public bool fitWidth, fitHeight = true, adjustByDPI, shrinkPortraitUI;
    public int activeHeight { get { return manualHeight; } }
    public float pixelSizeAdjustment { get { return 1f; } }
    public static float GetPixelSizeAdjustment(GameObject go) { return 1f; }
    public void UpdateScale() { }
    public static void Broadcast(string funcName) { foreach (UIRoot r in list) if (r != null) r.BroadcastMessage(funcName, SendMessageOptions.DontRequireReceiver); }
    public static void Broadcast(string funcName, object param) { foreach (UIRoot r in list) if (r != null) r.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver); }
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
    public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool animateSmoothly;
    public bool hideInactive;
    public bool keepWithinPanel;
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
    public Transform GetChild(int index) { List<Transform> l = GetChildList(); return index < l.Count ? l[index] : null; }
    public int GetIndex(Transform trans) { return GetChildList().IndexOf(trans); }
    public void AddChild(Transform trans) { AddChild(trans, true); }
    public void AddChild(Transform trans, bool sort) { if (trans != null) { trans.parent = transform; Reposition(); } }
    public bool RemoveChild(Transform t) { if (t != null && t.parent == transform) { t.parent = null; Reposition(); return true; } return false; }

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
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, depth)
                : new Vector3(cellWidth * y, -cellHeight * x, depth);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        if (onReposition != null) onReposition();
    }
    public void ConstrainWithinPanel() { }
}

public class UITable : UIWidgetContainer
{
    public enum Direction { Down, Up }
    public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }
    public delegate void OnReposition();
    public int columns;
    public Direction direction = Direction.Down;
    public Sorting sorting = Sorting.None;
    public bool hideInactive = true;
    public bool keepWithinPanel;
    public Vector2 padding = Vector2.zero;
    public OnReposition onReposition;
    [NonSerialized] protected bool mReposition;
    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }
    public List<Transform> GetChildList()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform t in transform) if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        if (sorting == Sorting.Alphabetic) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        return list;
    }
    protected virtual void Start() { Reposition(); }
    protected virtual void LateUpdate() { if (mReposition) Reposition(); }
    public virtual void Reposition() { mReposition = false; if (onReposition != null) onReposition(); }
}

public class UIScrollView : MonoBehaviour
{
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public enum DragEffect { None, Momentum, MomentumAndSpring }
    public enum ShowCondition { Always, OnlyIfNeeded, WhenDragging }
    public delegate void OnDragNotification();

    public static List<UIScrollView> list = new List<UIScrollView>();
    public Movement movement = Movement.Horizontal;
    public DragEffect dragEffect = DragEffect.MomentumAndSpring;
    public bool restrictWithinPanel = true;
    public bool disableDragIfFits;
    public bool smoothDragStart = true;
    public bool iOSDragEmulation = true;
    public float scrollWheelFactor = 0.25f;
    public float momentumAmount = 35f;
    public UIProgressBar horizontalScrollBar, verticalScrollBar;
    public ShowCondition showScrollBars = ShowCondition.OnlyIfNeeded;
    public Vector2 customMovement = new Vector2(1f, 0f);
    public OnDragNotification onDragStarted, onDragFinished, onMomentumMove, onStoppedMoving;
    public UIPanel panel { get { return GetComponent<UIPanel>(); } }
    public bool isDragging { get { return false; } }
    public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
    public bool canMoveVertically { get { return movement != Movement.Horizontal; } }
    public bool shouldMoveHorizontally { get { return canMoveHorizontally; } }
    public bool shouldMoveVertically { get { return canMoveVertically; } }
    public Vector3 currentMomentum { get; set; }
    public Bounds bounds { get { return new Bounds(); } }

    public void ResetPosition() { }
    public void UpdatePosition() { }
    public void UpdateScrollbars() { }
    public void UpdateScrollbars(bool recalculateBounds) { }
    public void InvalidateBounds() { }
    public void DisableSpring() { }
    public bool RestrictWithinBounds(bool instant) { return false; }
    public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical) { return false; }
    public void SetDragAmount(float x, float y, bool updateScrollbars) { }
    public void MoveRelative(Vector3 relative) { transform.localPosition += relative; }
    public void MoveAbsolute(Vector3 absolute) { }
    public void Press(bool pressed) { }
    public void Drag() { }
    public void Scroll(float delta) { }
}

public class UICenterOnChild : MonoBehaviour
{
    public delegate void OnCenterCallback(GameObject centeredObject);
    public float springStrength = 8f;
    public OnCenterCallback onCenter;
    public GameObject centeredObject { get; private set; }
    public void Recenter() { }
    public void CenterOn(Transform target) { centeredObject = target != null ? target.gameObject : null; if (onCenter != null) onCenter(centeredObject); }
}

public class UITextList : MonoBehaviour
{
    public enum Style { Text, Chat }
    public UILabel textLabel;
    public UIProgressBar scrollBar;
    public Style style = Style.Text;
    public int paragraphHistory = 100;
    [NonSerialized] readonly List<string> mParagraphs = new List<string>();

    public bool isValid { get { return textLabel != null; } }
    public float scrollValue { get; set; }
    public int paragraphCount { get { return mParagraphs.Count; } }
    public IList<string> paragraphs { get { return mParagraphs; } }

    public void Clear() { mParagraphs.Clear(); UpdateVisibleText(); }
    public void Add(string text)
    {
        mParagraphs.Add(text ?? "");
        while (paragraphHistory > 0 && mParagraphs.Count > paragraphHistory) mParagraphs.RemoveAt(0);
        UpdateVisibleText();
    }
    void UpdateVisibleText() { if (textLabel != null) textLabel.text = string.Join("\n", mParagraphs); }
}

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
    public Camera uiCamera;
    public GameObject container;
    public Side side = Side.Center;
    public bool runOnlyOnce = true;
    public Vector2 relativeOffset = Vector2.zero;
    public Vector2 pixelOffset = Vector2.zero;
}

public class UIStretch : MonoBehaviour
{
    public enum Style { None, Horizontal, Vertical, Both, BasedOnHeight, FillKeepingRatio, FitInternalKeepingRatio }
    public Camera uiCamera;
    public GameObject container;
    public Style style = Style.None;
    public bool runOnlyOnce = true;
    public Vector2 relativeSize = Vector2.one;
}
