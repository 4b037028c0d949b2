// Replacement for the NGUI widgets and tween that the panels use: the same names and members,
// doing their work on the engine stand-in, without drawing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
}

public class UILabel : MonoBehaviour
{
    public string text = string.Empty;
}

public class UISprite : MonoBehaviour
{
    public string spriteName = string.Empty;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UIButtonScale : MonoBehaviour
{
}

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback _callback;

    public EventDelegate(Callback callback) { _callback = callback; }

    public void Execute() { _callback(); }

    /// <summary>Replaces every delegate in the list with the one given.</summary>
    public static void Set(List<EventDelegate> list, Callback callback)
    {
        list.Clear();
        list.Add(new EventDelegate(callback));
    }
}

public abstract class UITweener : MonoBehaviour
{
    public float duration;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private float _elapsed;

    /// <summary>Gets or adds the tween on the object and plays it again from the start.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.duration = duration;
        tween._elapsed = 0f;
        tween.enabled = true;
        return tween;
    }

    private void Update()
    {
        _elapsed += Time.unscaledDeltaTime;
        float factor = duration > 0f ? Math.Min(1f, _elapsed / duration) : 1f;
        OnUpdate(factor);
        if (factor < 1f) return;
        enabled = false;
        foreach (EventDelegate callback in onFinished.ToArray()) callback.Execute();
    }

    protected abstract void OnUpdate(float factor);
}

public class TweenAlpha : UITweener
{
    public float from = 1f, to = 1f;

    protected override void OnUpdate(float factor)
    {
        GetComponent<UIPanel>().alpha = from + (to - from) * factor;
    }
}
