// Stand-in for NGUI 2.x interaction scripts: UIButtonColor, UIButton, UIButtonScale, UIButtonMessage (NGUI is not available here).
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
        // If the target has neither a widget nor a renderer with a material, the colour stays
        // white and the script stays enabled. NGUI's UIButtonColor also tries a Light's colour and
        // otherwise disables itself.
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

/// <summary>Turns its target on (or off) when the button is clicked.</summary>
public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    void OnClick() { if (target != null) target.SetActive(state); }
}
