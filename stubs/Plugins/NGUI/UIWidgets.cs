// Stand-in for NGUI 2.x widgets and containers: UIWidget, UILabel, UISprite, UIAtlas, UIPanel, UIRoot (NGUI is not available here).
using System.Collections.Generic;
using UnityEngine;

/// <summary>No drawing: a widget keeps its colour, depth and pivot; in NGUI 2.x its size is its localScale.</summary>
public abstract class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mDepth = 0;
    protected bool mChanged = true;

    public Color color { get { return mColor; } set { if (mColor != value) { mColor = value; mChanged = true; } } }
    public float alpha { get { return mColor.a; } set { Color c = mColor; c.a = value; color = c; } }
    public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; mChanged = true; } } }

    /// <summary>Where the pivot sits in the widget's unit rectangle, (0,0) bottom-left to (1,1) top-right.</summary>
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }
    /// <summary>
    /// Every widget in this stub reports a unit size, labels included; in NGUI 2.x a UILabel
    /// overrides this with the size of its printed text.
    /// </summary>
    public virtual Vector2 relativeSize { get { return Vector2.one; } }

    public void MarkAsChanged() { mChanged = true; }
    public virtual void MakePixelPerfect()
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(p.x), Mathf.Round(p.y), p.z);
    }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = "";
    [SerializeField] bool mEncoding = true;
    [SerializeField] bool mPassword = false;

    public string text
    {
        get { return mText; }
        set
        {
            if (string.IsNullOrEmpty(value)) { if (!string.IsNullOrEmpty(mText)) mText = ""; mChanged = true; }
            else if (mText != value) { mText = value; mChanged = true; }
        }
    }
    public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }
    public bool password { get { return mPassword; } set { mPassword = value; } }
}

public class UISprite : UIWidget
{
    [SerializeField] UIAtlas mAtlas;
    [SerializeField] string mSpriteName = "";

    public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; mChanged = true; } } }
    public string spriteName
    {
        get { return mSpriteName; }
        set
        {
            if (string.IsNullOrEmpty(value)) { if (string.IsNullOrEmpty(mSpriteName)) return; mSpriteName = ""; mChanged = true; }
            else if (mSpriteName != value) { mSpriteName = value; mChanged = true; }
        }
    }
}

public class UISlicedSprite : UISprite { }

/// <summary>No art: an atlas is an empty placeholder.</summary>
public class UIAtlas : MonoBehaviour { }

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, HardClip, AlphaClip, SoftClip }
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = Vector4.zero;
    [SerializeField] Vector2 mClipSoftness = new Vector2(40f, 40f);

    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
    public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
    public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

    public void Refresh() { foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) w.MarkAsChanged(); }
}

/// <summary>No screen scaling here: the root keeps its transform as it is.</summary>
public class UIRoot : MonoBehaviour
{
    static readonly List<UIRoot> mRoots = new List<UIRoot>();

    public static List<UIRoot> list { get { mRoots.RemoveAll(r => r == null); return mRoots; } }

    void Awake() { mRoots.Add(this); }
    void OnDestroy() { mRoots.Remove(this); }

    public static void Broadcast(string funcName, object param)
    {
        foreach (UIRoot r in list.ToArray())
            if (r != null) r.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
    }
}
