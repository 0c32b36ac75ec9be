using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The 3D model's tools in the first scene: the pronunciation player on Body, the visibility
/// buttons (multi-select, fade and hide the selection) under the GUI, and the selection events
/// that slide the viewer's content box in and out.
/// </summary>
public static partial class StartScene
{
    static partial void BuildModelTools(Transform gui, GameObject body)
    {
        body.AddComponent<PronunciationManager>();

        // A row at the bottom, clear of the model. It starts hidden (its OnEnable needs the
        // managers on Body); opening the 3D view shows it (VisibilityButtons.Activate, where the
        // scene allows hiding) and leaving the view hides it.
        GameObject panel = Make("VisibilityButtons", gui, typeof(RectTransform));
        panel.SetActive(false);
        RectTransform rect = (RectTransform)panel.transform;
        rect.anchorMin = rect.anchorMax = rect.pivot = new Vector2(0.5f, 0);
        rect.sizeDelta = new Vector2(300, 100);
        rect.anchoredPosition = new Vector2(0, 200);
        ToggleOverride multiSelect = MakeToggle("MultiSelect", panel.transform, null);
        VisibilityButtons buttons = Add<VisibilityButtons>(panel, ("keepEnabled", true), ("multiSelect", multiSelect));
        buttons.allowSwitchOff = true;
        ToggleOverride fade = MakeToggle("Fade", panel.transform, buttons);
        ToggleOverride hide = MakeToggle("Hide", panel.transform, buttons);
        EngineHost.Set(buttons, "fade", fade);
        EngineHost.Set(buttons, "hide", hide);

        multiSelect.onValueChanged.AddListener(on => SelectionFunctions.instance.multiSelectOn = on);
        fade.onValueChanged.AddListener(buttons.ToggleTransparent);
        hide.onValueChanged.AddListener(buttons.ToggleHidden);
        UIAnimationEvent anatomyViewer = gui.Find("Viewer/anatomyViewer").GetComponent<UIAnimationEvent>();
        anatomyViewer.AddListener(UIAnimationEvent.Type.EnterStart, buttons.Activate);
        anatomyViewer.AddListener(UIAnimationEvent.Type.ExitStart, () => panel.SetActive(false));
        body.GetComponent<SelectionFunctions>().onSelectOrDeselect.AddListener(gui.Find("Viewer").GetComponent<ViewerAnimator>().OnSelectOrDeselect);
    }

    static ToggleOverride MakeToggle(string name, Transform parent, ToggleGroupOverride group)
    {
        GameObject g = Make(name, parent, typeof(RectTransform));
        ((RectTransform)g.transform).anchoredPosition = new Vector2(100 * parent.childCount - 200, 0);
        return Add<ToggleOverride>(g, ("m_Group", group), ("graphic", g.AddComponent<Image>()));
    }
}
