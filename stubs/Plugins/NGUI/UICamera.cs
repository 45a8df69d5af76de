// Stand-in for NGUI 2.x input: UICamera (event state and Notify), UIAnchor, UIInput (NGUI is not available here).
using UnityEngine;

/// <summary>No mouse or touch here: the host decides what was touched and calls Notify the way UICamera does.</summary>
public class UICamera : MonoBehaviour
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    public class MouseOrTouch
    {
        public Vector2 pos, delta, totalDelta;
        public Camera pressedCam;
        public GameObject current, pressed, dragged;
        public float clickTime = 0f;
        public ClickNotification clickNotification = ClickNotification.Always;
        public bool touchBegan = true, pressStarted = false, dragStarted = false;
    }

    public bool useMouse = true, useTouch = true, allowMultiTouch = true, useKeyboard = true, useController = true;
    public LayerMask eventReceiverMask = -1;
    public bool clipRaycasts = true;
    public float tooltipDelay = 1f;
    public bool stickyTooltip = true;
    public float mouseDragThreshold = 4f, mouseClickThreshold = 10f, touchDragThreshold = 40f, touchClickThreshold = 40f;
    public float rangeDistance = -1f;
    public string scrollAxisName = "Mouse ScrollWheel", verticalAxisName = "Vertical", horizontalAxisName = "Horizontal";
    public KeyCode submitKey0 = KeyCode.Return, submitKey1 = KeyCode.None, cancelKey0 = KeyCode.Escape, cancelKey1 = KeyCode.None;

    public static Vector2 lastTouchPosition = Vector2.zero;
    public static RaycastHit lastHit;
    public static UICamera current = null;
    public static Camera currentCamera = null;
    public static int currentTouchID = -1;
    public static MouseOrTouch currentTouch = null;
    public static bool inputHasFocus = false;
    public static GameObject genericEventHandler;
    public static GameObject fallThrough;
    public static GameObject hoveredObject;
    static GameObject mSel;

    /// <summary>Setting it sends OnSelect(false) to the old object and OnSelect(true) to the new one.</summary>
    public static GameObject selectedObject
    {
        get { return mSel; }
        set
        {
            if (mSel == value) return;
            if (mSel != null) Notify(mSel, "OnSelect", false);
            mSel = value;
            inputHasFocus = mSel != null && mSel.GetComponent<UIInput>() != null;
            if (mSel != null) Notify(mSel, "OnSelect", true);
        }
    }

    public Camera cachedCamera { get { return camera; } }
    public static bool IsHighlighted(GameObject go) { return go != null && hoveredObject == go; }

    public static UICamera FindCameraForLayer(int layer)
    {
        foreach (UICamera c in (UICamera[])FindObjectsOfType(typeof(UICamera)))
            if (c.camera != null && (c.camera.cullingMask & (1 << layer)) != 0) return c;
        return null;
    }

    /// <summary>Sends funcName (with obj) to go, and to the generic event handler, without requiring a receiver.</summary>
    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null)
        {
            go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
            if (genericEventHandler != null && genericEventHandler != go)
                genericEventHandler.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
        }
    }
}

/// <summary>Anchor settings are kept; with no screen to fit, the transform is left where it is.</summary>
public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }

    public Camera uiCamera = null;
    public UIWidget widgetContainer = null;
    public UIPanel panelContainer = null;
    public Side side = Side.Center;
    public bool halfPixelOffset = true;
    public float depthOffset = 0f;
    public Vector2 relativeOffset = Vector2.zero;
    public bool runOnlyOnce = false;

    void Awake() { if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer); }
}

/// <summary>Typed text goes to the label; Submit sends functionName (OnSubmit) with the text to eventReceiver (its own object by default).</summary>
public class UIInput : MonoBehaviour
{
    public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
    public delegate char Validator(string currentText, char nextChar);
    public delegate void OnSubmit(string inputString);
    public static UIInput current;

    public UILabel label;
    public int maxChars = 0;
    public string caratChar = "|";
    public Validator validator;
    public KeyboardType type = KeyboardType.Default;
    public bool isPassword = false;
    public bool autoCorrect = false;
    public bool useLabelTextAtStart = false;
    public Color activeColor = Color.white;
    public GameObject selectOnTab;
    public GameObject eventReceiver;
    public string functionName = "OnSubmit";
    public OnSubmit onSubmit;

    string mText = "";
    string mDefaultText = "";
    Color mDefaultColor = Color.white;
    bool mDoInit = true;

    public string defaultText { get { return mDefaultText; } set { if (label != null && label.text == mDefaultText) label.text = value; mDefaultText = value; } }

    public string text
    {
        get { if (mDoInit) Init(); return mText; }
        set
        {
            if (mDoInit) Init();
            mText = value ?? "";
            if (maxChars > 0 && mText.Length > maxChars) mText = mText.Substring(0, maxChars);
            if (label != null)
            {
                string shown = string.IsNullOrEmpty(mText) ? mDefaultText : mText;
                label.supportEncoding = false;
                label.text = selected ? shown + caratChar : shown;
                label.password = isPassword;
                label.color = (selected || shown != mDefaultText) ? activeColor : mDefaultColor;
            }
        }
    }

    public bool selected
    {
        get { return UICamera.selectedObject == gameObject; }
        set
        {
            if (!value && UICamera.selectedObject == gameObject) UICamera.selectedObject = null;
            else if (value) UICamera.selectedObject = gameObject;
        }
    }

    protected void Init()
    {
        if (!mDoInit) return;
        mDoInit = false;
        if (label == null) label = GetComponentInChildren<UILabel>();
        if (label != null)
        {
            if (useLabelTextAtStart) mText = label.text;
            mDefaultText = label.text;
            mDefaultColor = label.color;
            label.supportEncoding = false;
            label.password = isPassword;
        }
        else enabled = false;
    }

    void Awake() { Init(); }
    void OnSelect(bool isSelected)
    {
        if (mDoInit) Init();
        if (label == null || !enabled || !gameObject.activeInHierarchy) return;
        if (isSelected)
        {
            mText = (!useLabelTextAtStart && label.text == mDefaultText) ? "" : label.text;
            label.text = mText + caratChar;
            label.color = activeColor;
        }
        else if (string.IsNullOrEmpty(mText)) { label.text = mDefaultText; label.color = mDefaultColor; }
        else label.text = mText;
    }

    /// <summary>What NGUI does on Return: onSubmit, then functionName to eventReceiver with the text, then deselect.</summary>
    public void Submit()
    {
        current = this;
        if (onSubmit != null) onSubmit(mText);
        if (eventReceiver == null) eventReceiver = gameObject;
        eventReceiver.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
        current = null;
        selected = false;
    }
}
