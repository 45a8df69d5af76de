// Stand-in for NGUI 2.x input: UICamera (event state and Notify), UIAnchor, UIInput (NGUI is not available here).
using UnityEngine;

/// <summary>No mouse or touch here: the host decides what was touched and calls Notify the way UICamera does.</summary>
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public GameObject current, pressed, dragged;
    }

    public static UICamera current = null;
    public static Camera currentCamera = null;
    public static int currentTouchID = -1;
    public static MouseOrTouch currentTouch = null;
    public static bool inputHasFocus = false;
    public static GameObject genericEventHandler;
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

    public static bool IsHighlighted(GameObject go) { return go != null && hoveredObject == go; }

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
    public Camera uiCamera = null;

    void Awake() { if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer); }
}

/// <summary>Typed text goes to the label; Submit sends functionName (OnSubmit) with the text to eventReceiver (its own object by default).</summary>
public class UIInput : MonoBehaviour
{
    public delegate void OnSubmit(string inputString);
    public static UIInput current;

    public UILabel label;
    public int maxChars = 0;
    public string caratChar = "|";
    public bool isPassword = false;
    public bool useLabelTextAtStart = false;
    public Color activeColor = Color.white;
    public GameObject eventReceiver;
    public string functionName = "OnSubmit";
    public OnSubmit onSubmit;

    string mText = "";
    string mDefaultText = "";
    Color mDefaultColor = Color.white;
    bool mDoInit = true;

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
