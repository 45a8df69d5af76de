// Stand-in for the iTween plugin: each tween is an iTween component on the target that runs for "time" in game time and then sends its callbacks (iTween is not available here).
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack,
        easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
    }
    public enum LoopType { none, loop, pingPong }

    public string id, type, method;
    public EaseType easeType = EaseType.easeOutExpo;
    public float time = 1f, delay;
    public LoopType loopType = LoopType.none;
    public bool isRunning, isPaused;
    public string _name;

    Hashtable mArgs;
    float mElapsed, mDelayLeft;
    bool mLocal, mStarted, mReverse, mUnscaled;
    Vector3 mTo3, mShakeOrigin;
    object mFromValue, mToValue;

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0) { Debug.LogError("Tween Error: Hash requires an even number of arguments!"); return null; }
        for (int i = 0; i < args.Length - 1; i += 2) h.Add(args[i], args[i + 1]);
        return h;
    }

    public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, "shake", "position"); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }

    static void Launch(GameObject target, Hashtable args, string type, string method)
    {
        if (target == null || args == null) return;
        var a = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
        foreach (iTween old in target.GetComponents<iTween>())
            if (old.type == type && old.isRunning) old.Dispose();
        iTween t = target.AddComponent<iTween>();
        t.Setup(a, type, method);
    }

    void Setup(Hashtable a, string tweenType, string tweenMethod)
    {
        mArgs = a;
        type = tweenType; method = tweenMethod;
        id = Guid.NewGuid().ToString("N");
        _name = a["name"] as string;
        time = a.Contains("time") ? ToFloat(a["time"]) : 1f;
        delay = a.Contains("delay") ? ToFloat(a["delay"]) : 0f;
        mDelayLeft = delay;
        if (a["easetype"] is EaseType et) easeType = et;
        else if (a["easetype"] is string es && Enum.TryParse(es, true, out EaseType parsed)) easeType = parsed;
        if (a["looptype"] is LoopType lt) loopType = lt;
        else if (a["looptype"] is string ls && Enum.TryParse(ls, true, out LoopType lparsed)) loopType = lparsed;
        mLocal = a["islocal"] is bool b && b;
        mUnscaled = a["ignoretimescale"] is bool u && u;
        isRunning = true;
    }

    static float ToFloat(object o) { return o is IConvertible ? System.Convert.ToSingle(o) : 0f; }

    Vector3 Position { get { return mLocal ? transform.localPosition : transform.position; } set { if (mLocal) transform.localPosition = value; else transform.position = value; } }

    void Begin()
    {
        mStarted = true;
        Vector3 amount = mArgs["amount"] is Vector3 am ? am : Vector3.zero;
        switch (type)
        {
            case "shake": mShakeOrigin = Position; mTo3 = amount; break;
            case "value": mFromValue = mArgs["from"]; mToValue = mArgs["to"]; break;
        }
        Callback("onstart");
    }

    void Update()
    {
        if (!isRunning || isPaused) return;
        float dt = mUnscaled ? Time.unscaledDeltaTime : Time.deltaTime;
        if (mDelayLeft > 0f) { mDelayLeft -= dt; if (mDelayLeft > 0f) return; dt = -mDelayLeft; }
        if (!mStarted) Begin();
        mElapsed += dt;
        float p = time > 0f ? Mathf.Clamp01(mElapsed / time) : 1f;
        Apply(mReverse ? 1f - p : p, p >= 1f);
        if (p < 1f) return;
        if (loopType == LoopType.none)
        {
            Callback("oncomplete");
            Dispose();
        }
        else
        {
            mElapsed = 0f;
            if (loopType == LoopType.pingPong) mReverse = !mReverse;
            Callback("oncomplete");
        }
    }

    void Apply(float p, bool end)
    {
        float e = Ease(easeType, p);
        switch (type)
        {
            case "shake":
                if (end) Position = mShakeOrigin;
                else
                {
                    float decay = 1f - p;
                    Position = mShakeOrigin + new Vector3(UnityEngine.Random.Range(-mTo3.x, mTo3.x), UnityEngine.Random.Range(-mTo3.y, mTo3.y), UnityEngine.Random.Range(-mTo3.z, mTo3.z)) * decay;
                }
                break;
            case "value": Callback("onupdate", Value(e)); return;
        }
        Callback("onupdate");
    }

    object Value(float e)
    {
        switch (mFromValue)
        {
            case Vector3 a when mToValue is Vector3 b: return Vector3.LerpUnclamped(a, b, e);
            case Vector2 a when mToValue is Vector2 b: return (Vector2)Vector3.LerpUnclamped(a, b, e);
            case Color a when mToValue is Color b: return new Color(a.r + (b.r - a.r) * e, a.g + (b.g - a.g) * e, a.b + (b.b - a.b) * e, a.a + (b.a - a.a) * e);
            case Rect a when mToValue is Rect b: return new Rect(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.width + (b.width - a.width) * e, a.height + (b.height - a.height) * e);
            default:
                float f = ToFloat(mFromValue), t = ToFloat(mToValue);
                return f + (t - f) * e;
        }
    }

    /// <summary>Sends the named callback: a method name to its target (this object by default) with its params, or a delegate.</summary>
    void Callback(string key, object value = null)
    {
        object cb = mArgs[key];
        if (cb == null) return;
        object arg = value ?? mArgs[key + "params"];
        if (cb is string name)
        {
            GameObject target = mArgs[key + "target"] as GameObject ?? gameObject;
            if (target != null) target.SendMessage(name, arg, SendMessageOptions.DontRequireReceiver);
        }
        else if (cb is Delegate d)
        {
            try { d.DynamicInvoke(d.Method.GetParameters().Length == 0 ? new object[0] : new[] { arg }); }
            catch (Exception ex) { Debug.LogException(ex.InnerException ?? ex); }
        }
    }

    void Dispose()
    {
        isRunning = false;
        Destroy(this);
    }

    static float Ease(EaseType t, float v)
    {
        const float pi = Mathf.PI;
        switch (t)
        {
            case EaseType.linear: return v;
            case EaseType.easeInQuad: return v * v;
            case EaseType.easeOutQuad: return -v * (v - 2f);
            case EaseType.easeInOutQuad: return v < 0.5f ? 2f * v * v : -1f + (4f - 2f * v) * v;
            case EaseType.easeInCubic: return v * v * v;
            case EaseType.easeOutCubic: { float u = v - 1f; return u * u * u + 1f; }
            case EaseType.easeInOutCubic: return v < 0.5f ? 4f * v * v * v : (v - 1f) * (2f * v - 2f) * (2f * v - 2f) + 1f;
            case EaseType.easeInQuart: return v * v * v * v;
            case EaseType.easeOutQuart: { float u = v - 1f; return 1f - u * u * u * u; }
            case EaseType.easeInQuint: return v * v * v * v * v;
            case EaseType.easeOutQuint: { float u = v - 1f; return 1f + u * u * u * u * u; }
            case EaseType.easeInSine: return 1f - Mathf.Cos(v * pi / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(v * pi / 2f);
            case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(pi * v) - 1f);
            case EaseType.easeInExpo: return v <= 0f ? 0f : Mathf.Pow(2f, 10f * (v - 1f));
            case EaseType.easeOutExpo: return v >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * v);
            case EaseType.easeInOutExpo: return v <= 0f ? 0f : v >= 1f ? 1f : v < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * v - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * v + 10f);
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - v * v);
            case EaseType.easeOutCirc: { float u = v - 1f; return Mathf.Sqrt(1f - u * u); }
            case EaseType.easeOutBounce: return Bounce(v);
            case EaseType.easeInBounce: return 1f - Bounce(1f - v);
            case EaseType.easeInBack: return v * v * (2.70158f * v - 1.70158f);
            case EaseType.easeOutBack: { float u = v - 1f; return 1f + u * u * (2.70158f * u + 1.70158f); }
            // Each ease type without its own case here (easeInOutQuart, easeInOutQuint,
            // easeInOutCirc, spring, easeInOutBounce, easeInOutBack, the three elastic types and
            // punch) falls back to the easeInOutQuad curve in this stub, whereas iTween gives each
            // of them its own curve.
            default: return v < 0.5f ? 2f * v * v : -1f + (4f - 2f * v) * v;
        }
    }
    static float Bounce(float v)
    {
        if (v < 1f / 2.75f) return 7.5625f * v * v;
        if (v < 2f / 2.75f) { v -= 1.5f / 2.75f; return 7.5625f * v * v + 0.75f; }
        if (v < 2.5f / 2.75f) { v -= 2.25f / 2.75f; return 7.5625f * v * v + 0.9375f; }
        v -= 2.625f / 2.75f; return 7.5625f * v * v + 0.984375f;
    }
}
