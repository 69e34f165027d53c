// Stand-in for NGUI 3.x, written for this build: event listener, buttons, toggles, inputs, sliders, drag-and-drop (state only).
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidgetContainer : MonoBehaviour { }

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void ObjectDelegate(GameObject go, GameObject obj);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

    public VoidDelegate onSubmit, onClick, onDoubleClick;
    public BoolDelegate onHover, onPress, onSelect;
    public FloatDelegate onScroll;
    public VectorDelegate onDrag;
    public ObjectDelegate onDrop;
    public KeyCodeDelegate onKey;

    void OnSubmit() { if (onSubmit != null) onSubmit(gameObject); }
    void OnClick() { if (onClick != null) onClick(gameObject); }
    void OnDoubleClick() { if (onDoubleClick != null) onDoubleClick(gameObject); }
    void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
    void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
    void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
    void OnScroll(float delta) { if (onScroll != null) onScroll(gameObject, delta); }
    void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }
    void OnDrop(GameObject go) { if (onDrop != null) onDrop(gameObject, go); }
    void OnKey(KeyCode key) { if (onKey != null) onKey(gameObject, key); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UIButtonColor : UIWidgetContainer
{
    public enum State { Normal, Hover, Pressed, Disabled }
    protected State mState = State.Normal;
    /// <summary>
    /// The state is only stored; NGUI also tweens the target widget to the color for that state.
    /// </summary>
    public virtual void SetState(State state, bool instant) { mState = state; }
}

public class UIButton : UIButtonColor
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    [SerializeField] bool mIsEnabled = true;

    /// <summary>NGUI: whether the button can be clicked (its collider); disabling shows the disabled state.</summary>
    public virtual bool isEnabled
    {
        get { return enabled && mIsEnabled; }
        // This stub keeps the flag in a field and never touches a collider, while NGUI enables or
        // disables the button's collider.
        set { mIsEnabled = value; SetState(value ? State.Normal : State.Disabled, false); }
    }

    protected virtual void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try { EventDelegate.Execute(onClick); }
        finally { current = null; }
    }
}

public class UIToggle : UIWidgetContainer
{
    public static BetterList<UIToggle> list = new BetterList<UIToggle>();
    public static UIToggle current;

    public int group;
    public UIWidget activeSprite;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    public delegate bool Validate(bool choice);
    public Validate validator;

    [NonSerialized] bool mIsActive = true;
    [NonSerialized] bool mStarted;

    public bool value
    {
        get { return mStarted ? mIsActive : startsActive; }
        set
        {
            if (!mStarted) startsActive = value;
            else if (group == 0 || value || optionCanBeNone || !mStarted) Set(value, true);
        }
    }

    void OnEnable() { list.Add(this); }
    void OnDisable() { list.Remove(this); }

    void Start()
    {
        if (mStarted) return;
        mIsActive = !startsActive;
        mStarted = true;
        Set(startsActive, true);
    }

    void OnClick() { if (enabled) value = !value; }

    public void Set(bool state, bool notify = true)
    {
        if (validator != null && !validator(state)) return;
        if (!mStarted)
        {
            mIsActive = state;
            startsActive = state;
            if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
            return;
        }
        if (mIsActive == state) return;
        if (group != 0 && state)
        {
            foreach (UIToggle other in list.ToArray())
                if (other != this && other.group == group) other.Set(false, true);
        }
        mIsActive = state;
        if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
        if (notify && current == null)
        {
            UIToggle tog = current;
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = tog; }
        }
    }
}

public class UIInput : MonoBehaviour
{
    public enum InputType { Standard, AutoCorrect, Password }

    public static UIInput current;
    public static UIInput selection;

    public UILabel label;
    public InputType inputType = InputType.Standard;
    public int characterLimit;
    public string savedAs;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] protected string mValue = "";
    [SerializeField] protected string mDefaultText = "";

    public string value
    {
        get { return mValue; }
        set
        {
            string v = value ?? "";
            if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
            if (mValue == v) { UpdateLabel(); return; }
            mValue = v;
            UpdateLabel();
            ExecuteOnChange();
        }
    }
    [Obsolete] public string text { get { return value; } set { this.value = value; } }
    public void LoadValue() { if (!string.IsNullOrEmpty(savedAs) && PlayerPrefs.HasKey(savedAs)) value = PlayerPrefs.GetString(savedAs); }

    /// <summary>The label wired in the view; when the view does not name one, the first UILabel below (as the NGUI prefabs are made).</summary>
    UILabel FindLabel()
    {
        if (label == null) label = GetComponentInChildren<UILabel>(true);
        return label;
    }

    void Start()
    {
        FindLabel();
        if (string.IsNullOrEmpty(mDefaultText) && label != null && string.IsNullOrEmpty(mValue)) mDefaultText = label.text;
        LoadValue();
        UpdateLabel();
    }

    public void UpdateLabel()
    {
        if (FindLabel() == null) return;
        if (string.IsNullOrEmpty(mValue)) label.text = mDefaultText;
        else label.text = inputType == InputType.Password ? new string('*', mValue.Length) : mValue;
    }

    protected void ExecuteOnChange()
    {
        if (current != null || !EventDelegate.IsValid(onChange)) return;
        current = this;
        try { EventDelegate.Execute(onChange); }
        finally { current = null; }
    }
}

public class UIProgressBar : UIWidgetContainer
{
    public static UIProgressBar current;
    [SerializeField] protected UIWidget mBG;
    [SerializeField] protected UIWidget mFG;
    [SerializeField] protected float mValue = 1f;
    public int numberOfSteps;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    public float value
    {
        get { return numberOfSteps > 1 ? Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1) : mValue; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (mValue == v) return;
            mValue = v;
            ForceUpdate();
            if (current == null && EventDelegate.IsValid(onChange))
            {
                current = this;
                try { EventDelegate.Execute(onChange); }
                finally { current = null; }
            }
        }
    }
    public float alpha { get { return mFG != null ? mFG.alpha : 1f; } set { if (mFG != null) mFG.alpha = value; if (mBG != null) mBG.alpha = value; } }
    // as in NGUI, onChange fires once at start with the initial value
    protected virtual void Start()
    {
        ForceUpdate();
        if (current == null && EventDelegate.IsValid(onChange))
        {
            current = this;
            try { EventDelegate.Execute(onChange); }
            finally { current = null; }
        }
    }
    /// <summary>
    /// Only a Filled sprite in the foreground is updated here; NGUI also resizes non-filled
    /// foregrounds and moves the thumb.
    /// </summary>
    public virtual void ForceUpdate()
    {
        if (mFG is UIBasicSprite s && s.type == UIBasicSprite.Type.Filled) s.fillAmount = value;
    }
}

public class UISlider : UIProgressBar
{
}

public class UIDragDropItem : MonoBehaviour
{
    public bool interactable = true;
    [NonSerialized] protected Transform mTrans;
    [NonSerialized] protected Transform mParent;
    [NonSerialized] protected bool mDragging;

    protected virtual void Awake() { mTrans = transform; }
    protected virtual void Start() { mTrans = transform; }
    protected virtual void Update() { }
    protected virtual void OnPress(bool isPressed) { }
    protected virtual void OnDragStart() { StartDragging(); }
    protected virtual void OnDrag(Vector2 delta) { if (mDragging) OnDragDropMove(delta); }
    protected virtual void OnDragEnd() { StopDragging(UICamera.hoveredObject); }
    public virtual void StartDragging()
    {
        if (!interactable || mDragging) return;
        mDragging = true;
        mParent = transform.parent;
        OnDragDropStart();
    }
    public virtual void StopDragging(GameObject go)
    {
        if (!mDragging) return;
        mDragging = false;
        OnDragDropRelease(go);
    }
    protected virtual void OnDragDropStart() { }
    protected virtual void OnDragDropMove(Vector2 delta) { mTrans.localPosition += (Vector3)delta; }
    /// <summary>
    /// This release does nothing in this stub, whereas NGUI reparents the item to the drop
    /// surface's container or back to its old parent and restores its colliders.
    /// </summary>
    protected virtual void OnDragDropRelease(GameObject surface) { }
}

