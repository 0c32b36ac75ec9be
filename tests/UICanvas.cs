using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Small canvases for the UI framework tests, built as one scene load so every Awake sees the fields
/// set as a scene file would give them.
/// </summary>
public static class UICanvas
{
    public static T Build<T>(Func<T> build)
    {
        T result = default(T);
        EngineHost.LoadScene(() => result = build());
        return result;
    }

    public static Transform gui { get { return GameObject.Find("GUI").transform; } }

    // A rect of the given size at the centre of its parent.
    public static RectTransform Area(string name, Transform parent, float width = 100, float height = 100, params Type[] components)
    {
        RectTransform r = (RectTransform)StartScene.Make(name, parent, new[] { typeof(RectTransform) }.Concat(components).ToArray()).transform;
        r.sizeDelta = new Vector2(width, height);
        return r;
    }

    // A child of parent with a layout element of the given preferred size.
    public static RectTransform Child(string name, Transform parent, float width, float height)
    {
        RectTransform r = Area(name, parent);
        StartScene.Add<LayoutElement>(r.gameObject, ("m_PreferredWidth", width), ("m_PreferredHeight", height));
        return r;
    }

    // A UIAnimator panel under the GUI whose UIAnimationEvent logs every event as "name Type".
    public static T Panel<T>(string name, List<string> log, params (string, object)[] fields) where T : UIAnimation
    {
        GameObject g = Area(name, gui).gameObject;
        List<UIAnimationEvent.Entry> entries = new List<UIAnimationEvent.Entry>();
        foreach (UIAnimationEvent.Type type in Enum.GetValues(typeof(UIAnimationEvent.Type)))
        {
            UIAnimationEvent.Entry entry = new UIAnimationEvent.Entry { eventID = type };
            entry.callback.AddListener(() => log.Add(name + " " + type));
            entries.Add(entry);
        }
        StartScene.Add<UIAnimationEvent>(g, ("delegates", entries));
        return StartScene.Add<T>(g, fields);
    }

    public static T Link<T>(RectTransform target, string component, string attribute, float inValue, float outValue) where T : UIAnimationLinkBase
    {
        return StartScene.Add<T>(target.gameObject, ("targetComponentName", component), ("attribute", attribute),
            ("inValue", new UIAnimationLink.ValueData { value = inValue }), ("outValue", new UIAnimationLink.ValueData { value = outValue }));
    }

    // A panel whose one link, on its child Slide, moves x from 0 (in) to -400 (out).
    public static T SlidingPanel<T>(string name, List<string> log, params (string, object)[] fields) where T : BasicUIAnimation
    {
        T panel = Panel<T>(name, log, fields);
        EngineHost.Set(panel, "attributes", new List<UIAnimationLink> { Link<UIAnimationLinkBase>(Area("Slide", panel.transform), "RectTransform", "m_AnchoredPosition.x", 0, -400) });
        return panel;
    }

    // The curve the clip holds for path and property, as "time:value" keys.
    public static string Keys(AnimationClip clip, string path, string property)
    {
        AnimationCurve curve = EngineHost.GetCurve(clip, path, property);
        return curve == null ? "none" : string.Join(" ", curve.keys.Select(k => k.time + ":" + Mathf.Round(k.value * 1000) / 1000));
    }

    public static AnimationClip clip { get { return UIAnimator.instance.GetComponent<Animation>().clip; } }

    // Empties the back-function stack, which is static and keeps what earlier tests left.
    public static void ClearBackFunctions()
    {
        ((Stack<Action>)typeof(GUIMisc).GetField("overrideBackButtonFunctionality", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null))?.Clear();
    }

    public static void Settle()
    {
        Xunit.Assert.True(EngineHost.RunUntil(() => GUIMisc.interactable && !UIAnimator.instance.isAnimating));
    }
}
