// Stand-in for NGUI 2.x widgets and containers: UIWidget, UILabel, UISprite, UITexture, UIAtlas, UIFont, UIPanel, UIRoot (NGUI is not available here).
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
    public Pivot pivot { get { return mPivot; } set { if (mPivot != value) { mPivot = value; mChanged = true; } } }
    public int depth { get { return mDepth; } set { if (mDepth != value) { mDepth = value; mChanged = true; } } }
    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }
    public virtual Material material { get; set; }
    public virtual Texture mainTexture { get { return material != null ? material.mainTexture : null; } set { } }
    public bool isVisible { get { return enabled && gameObject.activeInHierarchy && mColor.a > 0.001f; } }

    /// <summary>Where the pivot sits in the widget's unit rectangle, (0,0) bottom-left to (1,1) top-right.</summary>
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }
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
    public enum Effect { None, Shadow, Outline }

    [SerializeField] UIFont mFont;
    [SerializeField] string mText = "";
    [SerializeField] int mMaxChars = 0;
    [SerializeField] bool mEncoding = true;
    [SerializeField] int mMaxLineCount = 0;
    [SerializeField] bool mPassword = false;
    [SerializeField] bool mShowLastChar = false;
    [SerializeField] Effect mEffectStyle = Effect.None;
    [SerializeField] Color mEffectColor = Color.black;
    [SerializeField] float mLineWidth = 0;
    [SerializeField] bool mMultiline = true;
    [SerializeField] bool mShrinkToFit = false;

    public string text
    {
        get { return mText; }
        set
        {
            if (string.IsNullOrEmpty(value)) { if (!string.IsNullOrEmpty(mText)) mText = ""; mChanged = true; }
            else if (mText != value) { mText = value; mChanged = true; }
        }
    }
    public UIFont font { get { return mFont; } set { mFont = value; mChanged = true; } }
    public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }
    public int maxChars { get { return mMaxChars; } set { mMaxChars = value; } }
    public int lineWidth { get { return (int)mLineWidth; } set { mLineWidth = value; } }
    public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; mMultiline = value != 1; } }
    public bool multiLine { get { return mMultiline; } set { mMultiline = value; } }
    public bool password { get { return mPassword; } set { mPassword = value; } }
    public bool showLastPasswordChar { get { return mShowLastChar; } set { mShowLastChar = value; } }
    public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
    public bool shrinkToFit { get { return mShrinkToFit; } set { mShrinkToFit = value; } }
    /// <summary>The text as it would be drawn: [rrggbb]/[-] colour codes removed when encoding is on.</summary>
    public string processedText { get { return mEncoding ? NGUITools.StripSymbols(mText) : mText; } }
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
    public UIAtlas.Sprite sprite { get { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; } }
    public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } set { } }
}

public class UISlicedSprite : UISprite
{
    [SerializeField] bool mFillCenter = true;
    public bool fillCenter { get { return mFillCenter; } set { mFillCenter = value; } }
}
public class UITiledSprite : UISlicedSprite { }

public class UIFilledSprite : UISprite
{
    public enum FillDirection { Horizontal, Vertical, Radial90, Radial180, Radial360 }
    [SerializeField] FillDirection mFillDirection = FillDirection.Radial360;
    [SerializeField] float mFillAmount = 1.0f;
    [SerializeField] bool mInvert = false;
    public FillDirection fillDirection { get { return mFillDirection; } set { mFillDirection = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); mChanged = true; } }
    public bool invert { get { return mInvert; } set { mInvert = value; } }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    [SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);
    public override Texture mainTexture { get { return mTexture; } set { mTexture = value; mChanged = true; } }
    public Rect uvRect { get { return mRect; } set { mRect = value; } }
}

/// <summary>No art: an atlas answers every sprite name with a placeholder sprite of that name.</summary>
public class UIAtlas : MonoBehaviour
{
    [System.Serializable]
    public class Sprite
    {
        public string name = "Unity Bug";
        public Rect outer = new Rect(0f, 0f, 1f, 1f);
        public Rect inner = new Rect(0f, 0f, 1f, 1f);
        public bool rotated = false;
        public float paddingLeft, paddingRight, paddingTop, paddingBottom;
    }

    public Material spriteMaterial;
    public List<Sprite> spriteList = new List<Sprite>();
    public UIAtlas replacement;
    public Texture texture { get { return spriteMaterial != null ? spriteMaterial.mainTexture : null; } }

    public Sprite GetSprite(string name)
    {
        if (replacement != null) return replacement.GetSprite(name);
        if (string.IsNullOrEmpty(name)) return null;
        Sprite s = spriteList.Find(x => x.name == name);
        if (s == null) { s = new Sprite { name = name }; spriteList.Add(s); }
        return s;
    }
    public List<string> GetListOfSprites() { return spriteList.ConvertAll(s => s.name); }
    public void MarkAsDirty() { }
}

public class UIFont : MonoBehaviour
{
    public Material material;
    public UIAtlas atlas;
    public string spriteName;
    public int size = 16;
    public int spacingX, spacingY;
    public UIFont replacement;
}

public class UIDrawCall : MonoBehaviour
{
    public enum Clipping { None, HardClip, AlphaClip, SoftClip }
}

public class UIPanel : MonoBehaviour
{
    public enum DebugInfo { None, Gizmos, Geometry }

    public bool showInPanelTool = true;
    public bool generateNormals = false;
    public bool depthPass = false;
    public bool widgetsAreStatic = false;
    public float alpha = 1f;
    [SerializeField] UIDrawCall.Clipping mClipping = UIDrawCall.Clipping.None;
    [SerializeField] Vector4 mClipRange = Vector4.zero;
    [SerializeField] Vector2 mClipSoftness = new Vector2(40f, 40f);

    public UIDrawCall.Clipping clipping { get { return mClipping; } set { mClipping = value; } }
    public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
    public Vector2 clipSoftness { get { return mClipSoftness; } set { mClipSoftness = value; } }

    public void Refresh() { foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) w.MarkAsChanged(); }
    public bool IsVisible(Vector3 worldPos) { return true; }
    public bool IsVisible(UIWidget w) { return w != null && w.isVisible; }
    public static UIPanel Find(Transform trans) { return Find(trans, true); }
    public static UIPanel Find(Transform trans, bool createIfMissing)
    {
        UIPanel p = NGUITools.FindInParents<UIPanel>(trans.gameObject);
        if (p == null && createIfMissing) p = trans.gameObject.AddComponent<UIPanel>();
        return p;
    }
}

/// <summary>No screen scaling here: the root keeps its transform as it is.</summary>
public class UIRoot : MonoBehaviour
{
    public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }
    static readonly List<UIRoot> mRoots = new List<UIRoot>();

    public Scaling scalingStyle = Scaling.FixedSize;
    public bool automatic = false;
    public int manualHeight = 720;
    public int minimumHeight = 320;
    public int maximumHeight = 1536;
    public int activeHeight { get { return scalingStyle == Scaling.PixelPerfect ? Screen.height : manualHeight; } }
    public float pixelSizeAdjustment { get { return (float)activeHeight / Screen.height; } }
    public static List<UIRoot> list { get { mRoots.RemoveAll(r => r == null); return mRoots; } }

    void Awake() { mRoots.Add(this); }
    void OnDestroy() { mRoots.Remove(this); }

    public static void Broadcast(string funcName) { Broadcast(funcName, null); }
    public static void Broadcast(string funcName, object param)
    {
        foreach (UIRoot r in list.ToArray())
            if (r != null) r.BroadcastMessage(funcName, param, SendMessageOptions.DontRequireReceiver);
    }
}
