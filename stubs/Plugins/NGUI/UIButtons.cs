// Stand-in for NGUI 2.x interaction scripts: UIButtonColor, UIButton, UIButtonScale, UIButtonMessage, UIEventListener, UICheckbox, UISlider (NGUI is not available here).
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color hover = new Color(0.6f, 1f, 0.2f, 1f);
    public Color pressed = Color.grey;
    public float duration = 0.2f;

    protected Color mColor = Color.white;
    protected bool mStarted = false;
    protected bool mHighlighted = false;

    public Color defaultColor { get { Start(); return mColor; } set { Start(); mColor = value; } }

    void Start() { if (!mStarted) { mStarted = true; Init(); } }

    protected virtual void OnEnable() { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }

    protected virtual void OnDisable()
    {
        if (mStarted && tweenTarget != null)
        {
            TweenColor tc = tweenTarget.GetComponent<TweenColor>();
            if (tc != null) { tc.color = mColor; tc.enabled = false; }
        }
    }

    /// <summary>The colour to return to is the target widget's colour (the button's own object by default).</summary>
    protected void Init()
    {
        if (tweenTarget == null) tweenTarget = gameObject;
        UIWidget widget = tweenTarget.GetComponent<UIWidget>();
        if (widget != null) mColor = widget.color;
        else if (tweenTarget.renderer != null && tweenTarget.renderer.material != null) mColor = tweenTarget.renderer.material.color;
        OnEnable();
    }

    public virtual void OnHover(bool isOver)
    {
        if (enabled)
        {
            if (!mStarted) Start();
            TweenColor.Begin(tweenTarget, duration, isOver ? hover : mColor);
            mHighlighted = isOver;
        }
    }

    public virtual void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (!mStarted) Start();
            TweenColor.Begin(tweenTarget, duration, isPressed ? pressed : (UICamera.IsHighlighted(gameObject) ? hover : mColor));
        }
    }
}

/// <summary>A button is enabled while its collider is; disabled buttons show disabledColor.</summary>
public class UIButton : UIButtonColor
{
    public Color disabledColor = Color.grey;

    public bool isEnabled
    {
        get { Collider col = collider; return col != null && col.enabled; }
        set
        {
            Collider col = collider;
            if (col == null) return;
            if (col.enabled != value) { col.enabled = value; UpdateColor(value, false); }
        }
    }

    protected override void OnEnable()
    {
        if (isEnabled) base.OnEnable();
        else UpdateColor(false, true);
    }
    public override void OnHover(bool isOver) { if (isEnabled) base.OnHover(isOver); }
    public override void OnPress(bool isPressed) { if (isEnabled) base.OnPress(isPressed); }

    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        if (tweenTarget == null && !mStarted) { mStarted = true; Init(); }
        if (tweenTarget == null) return;
        Color c = shouldBeEnabled ? defaultColor : disabledColor;
        TweenColor tc = TweenColor.Begin(tweenTarget, 0.15f, c);
        if (immediate) { tc.color = c; tc.enabled = false; }
    }
}

public class UIButtonScale : MonoBehaviour
{
    public Transform tweenTarget;
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;

    Vector3 mScale;
    bool mStarted = false;
    bool mHighlighted = false;

    void Start()
    {
        if (!mStarted)
        {
            mStarted = true;
            if (tweenTarget == null) tweenTarget = transform;
            mScale = tweenTarget.localScale;
        }
    }
    void OnEnable() { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }
    void OnDisable()
    {
        if (mStarted && tweenTarget != null)
        {
            TweenScale tc = tweenTarget.GetComponent<TweenScale>();
            if (tc != null) { tc.scale = mScale; tc.enabled = false; }
        }
    }
    void OnPress(bool isPressed)
    {
        if (enabled)
        {
            if (!mStarted) Start();
            TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) :
                (UICamera.IsHighlighted(gameObject) ? Vector3.Scale(mScale, hover) : mScale)).method = UITweener.Method.EaseInOut;
        }
    }
    void OnHover(bool isOver)
    {
        if (enabled)
        {
            if (!mStarted) Start();
            TweenScale.Begin(tweenTarget.gameObject, duration, isOver ? Vector3.Scale(mScale, hover) : mScale).method = UITweener.Method.EaseInOut;
            mHighlighted = isOver;
        }
    }
}

/// <summary>On its trigger, sends functionName to target (its own object when target is null) with the button's object as argument.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    public bool includeChildren = false;

    bool mStarted = false;
    bool mHighlighted = false;

    void Start() { mStarted = true; }
    void OnEnable() { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }
    void OnHover(bool isOver)
    {
        if (enabled)
        {
            if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) Send();
            mHighlighted = isOver;
        }
    }
    void OnPress(bool isPressed)
    {
        if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
    }
    void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
    void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }

    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        if (target == null) target = gameObject;
        if (includeChildren)
        {
            foreach (Transform t in target.GetComponentsInChildren<Transform>())
                t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>Turns UICamera's messages into delegate calls.</summary>
public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);
    public delegate void FloatDelegate(GameObject go, float delta);
    public delegate void VectorDelegate(GameObject go, Vector2 delta);
    public delegate void StringDelegate(GameObject go, string text);
    public delegate void ObjectDelegate(GameObject go, GameObject draggedObject);
    public delegate void KeyCodeDelegate(GameObject go, KeyCode key);

    public object parameter;
    public VoidDelegate onSubmit, onClick, onDoubleClick;
    public BoolDelegate onHover, onPress, onSelect;
    public FloatDelegate onScroll;
    public VectorDelegate onDrag;
    public ObjectDelegate onDrop;
    public StringDelegate onInput;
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
    void OnInput(string text) { if (onInput != null) onInput(gameObject, text); }
    void OnKey(KeyCode key) { if (onKey != null) onKey(gameObject, key); }

    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

/// <summary>A click toggles it (radio groups share radioButtonRoot); changes go to onStateChange and to eventReceiver's functionName.</summary>
public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);
    public static UICheckbox current;

    public UISprite checkSprite;
    public GameObject eventReceiver;
    public string functionName = "OnActivate";
    public OnStateChange onStateChange;
    public bool startsChecked = true;
    public Transform radioButtonRoot;
    public bool optionCanBeNone = false;

    bool mChecked = true;
    bool mStarted = false;

    public bool isChecked { get { return mChecked; } set { if (radioButtonRoot == null || value || optionCanBeNone || !mStarted) Set(value); } }

    void Awake() { mChecked = !startsChecked; }
    void Start()
    {
        if (eventReceiver == null) eventReceiver = gameObject;
        mChecked = !startsChecked;
        mStarted = true;
        Set(startsChecked);
    }
    void OnClick() { if (enabled) isChecked = !isChecked; }

    void Set(bool state)
    {
        if (!mStarted) { mChecked = state; startsChecked = state; if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f; return; }
        if (mChecked == state) return;
        if (radioButtonRoot != null && state)
            foreach (UICheckbox cb in radioButtonRoot.GetComponentsInChildren<UICheckbox>())
                if (cb != this && cb.radioButtonRoot == radioButtonRoot) cb.Set(false);
        mChecked = state;
        if (checkSprite != null) checkSprite.alpha = state ? 1f : 0f;
        current = this;
        if (onStateChange != null) onStateChange(mChecked);
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
            eventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
        current = null;
    }
}

/// <summary>Holds a 0..1 value (snapped to numberOfSteps); changes go to onValueChange and to eventReceiver's functionName.</summary>
public class UISlider : MonoBehaviour
{
    public enum Direction { Horizontal, Vertical }
    public delegate void OnValueChange(float val);
    public static UISlider current;

    public Transform foreground;
    public Transform thumb;
    public Direction direction = Direction.Horizontal;
    public GameObject eventReceiver;
    public string functionName = "OnSliderChange";
    public OnValueChange onValueChange;
    public int numberOfSteps = 0;
    [SerializeField] float rawValue = 1f;

    public float sliderValue
    {
        get
        {
            float val = rawValue;
            if (numberOfSteps > 1) val = Mathf.Round(val * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return val;
        }
        set { Set(value, false); }
    }

    void Start() { if (eventReceiver == null) eventReceiver = gameObject; }

    void Set(float input, bool force)
    {
        float before = sliderValue;
        rawValue = Mathf.Clamp01(input);
        float after = sliderValue;
        if (!force && before == after) return;
        if (foreground != null)
        {
            Vector3 s = foreground.localScale;
            if (direction == Direction.Horizontal) s.x = after; else s.y = after;
            foreground.localScale = s;
        }
        current = this;
        if (onValueChange != null) onValueChange(after);
        if (eventReceiver != null && !string.IsNullOrEmpty(functionName) && Application.isPlaying)
            eventReceiver.SendMessage(functionName, after, SendMessageOptions.DontRequireReceiver);
        current = null;
    }
    public void ForceUpdate() { Set(rawValue, true); }
}
