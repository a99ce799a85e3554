// Stand-in for the NGUI user-interface plug-in: the widgets (UILabel, UISprite, UITexture), UIButton and
// the position/alpha tweens the game scripts call. Nothing is drawn; widgets only hold their values, and
// tweens really change local position / alpha over time, in real frame time (Time.unscaledDeltaTime).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public float alpha = 1f;
}

public class UILabel : UIWidget
{
    string mText = "";
    public string text { get { return mText; } set { mText = value ?? ""; } }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
}

/// <summary>Base of the tweens: waits `delay`, then runs `duration` seconds of real time, shaped by
/// `animationCurve` (null = linear), then disables itself and sends `callWhenFinished` to `eventReceiver`.</summary>
public abstract class UITweener : MonoBehaviour
{
    public AnimationCurve animationCurve;
    public float delay;
    public float duration;
    public GameObject eventReceiver;
    public string callWhenFinished;

    float mTime;

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>();
        if (tween == null) tween = go.AddComponent<T>();
        tween.duration = duration;
        tween.delay = 0f;
        tween.animationCurve = null;
        tween.eventReceiver = null;
        tween.callWhenFinished = null;
        tween.mTime = 0f;
        tween.enabled = true;
        return tween;
    }

    protected abstract void Sample(float factor);

    void Update()
    {
        mTime += Time.unscaledDeltaTime;
        if (mTime < delay) return;
        float f = duration > 0f ? Mathf.Clamp01((mTime - delay) / duration) : 1f;
        Sample(animationCurve != null ? animationCurve.Evaluate(f) : f);
        if (f < 1f) return;
        enabled = false;
        if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
            eventReceiver.SendMessage(callWhenFinished);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void Sample(float factor)
    {
        transform.localPosition = from * (1f - factor) + to * factor;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = Begin<TweenPosition>(go, duration);
        tween.from = go.transform.localPosition;
        tween.to = pos;
        return tween;
    }
}

/// <summary>Fades the UIWidget on its object (an object without one only keeps the value here).</summary>
public class TweenAlpha : UITweener
{
    public float from;
    public float to;
    float mAlpha = 1f;

    float alpha
    {
        get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.alpha : mAlpha; }
        set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.alpha = value; mAlpha = value; }
    }

    protected override void Sample(float factor)
    {
        alpha = from * (1f - factor) + to * factor;
    }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha tween = Begin<TweenAlpha>(go, duration);
        tween.from = tween.alpha;
        tween.to = alpha;
        return tween;
    }
}
