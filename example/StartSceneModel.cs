using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The 3D model's tools in the first scene: the pronunciation player on Body, the visibility
/// buttons (multi-select, fade and hide the selection, hide or fade the others) under the GUI, a
/// row below for show all, reset view, zoom to the selection, pan and the selection's
/// pronunciation, and the selection events that slide the viewer's content box in and out.
/// </summary>
public static partial class StartScene
{
    static partial void BuildModelTools(Transform gui, GameObject body)
    {
        PronunciationManager voice = body.AddComponent<PronunciationManager>();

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
        MakeToggle("HideOthers", panel.transform, buttons).onValueChanged.AddListener(buttons.ToggleHideOthers);
        MakeToggle("FadeOthers", panel.transform, buttons).onValueChanged.AddListener(buttons.ToggleTransparentOthers);

        // The row below is shown with the 3D view in every scene. The zoom button needs a
        // selection; the sound toggle shows for a selected part whose clip exists, plays it when
        // clicked on and turns off when the clip has finished.
        GameObject tools = Make("ModelTools", gui, typeof(RectTransform));
        tools.SetActive(false);
        RectTransform toolsRect = (RectTransform)tools.transform;
        toolsRect.anchorMin = toolsRect.anchorMax = toolsRect.pivot = new Vector2(0.5f, 0);
        toolsRect.sizeDelta = new Vector2(300, 100);
        toolsRect.anchoredPosition = new Vector2(-200, 100);
        InRow(MakeButton("ShowAll", tools.transform)).onClick.AddListener(() => GUIFunctions.ShowAll(string.Empty));
        InRow(MakeButton("ResetView", tools.transform)).onClick.AddListener(() => GUIFunctions.ResetView(string.Empty));
        Button zoom = InRow(MakeButton("Zoom", tools.transform));
        zoom.interactable = false;
        zoom.onClick.AddListener(() => VisibilityFunctions.instance.ZoomObjectByID(SelectionFunctions.instance.lastSelectedObject.GetID()));
        MakeToggle("Pan", tools.transform, null).onValueChanged.AddListener(body.GetComponent<Main_VB>().TogglePan);
        GameObject soundObject = InRow(Make("Sound", tools.transform, typeof(RectTransform)).transform).gameObject;
        soundObject.SetActive(false);
        SoundButtonToggle sound = soundObject.AddComponent<SoundButtonToggle>();
        sound.targetGraphic = soundObject.AddComponent<Image>();
        sound.onValueChanged.AddListener(on => { if (on) voice.PlaySound(SelectionFunctions.instance.lastSelectedObject.GetID()); });
        voice.soundHasFinished.AddListener(() => sound.isOn = false);
        body.GetComponent<SelectionFunctions>().onSelectWithObj.AddListener(selected =>
        {
            zoom.interactable = selected != null;
            soundObject.SetActive(selected != null && voice.DoesSoundFileExistForObject(selected.name));
        });

        multiSelect.onValueChanged.AddListener(on => SelectionFunctions.instance.multiSelectOn = on);
        fade.onValueChanged.AddListener(buttons.ToggleTransparent);
        hide.onValueChanged.AddListener(buttons.ToggleHidden);
        UIAnimationEvent anatomyViewer = gui.Find("Viewer/anatomyViewer").GetComponent<UIAnimationEvent>();
        anatomyViewer.AddListener(UIAnimationEvent.Type.EnterStart, buttons.Activate);
        anatomyViewer.AddListener(UIAnimationEvent.Type.EnterStart, () => tools.SetActive(true));
        anatomyViewer.AddListener(UIAnimationEvent.Type.ExitStart, () => { panel.SetActive(false); tools.SetActive(false); });
        body.GetComponent<SelectionFunctions>().onSelectOrDeselect.AddListener(gui.Find("Viewer").GetComponent<ViewerAnimator>().OnSelectOrDeselect);
    }

    static ToggleOverride MakeToggle(string name, Transform parent, ToggleGroupOverride group)
    {
        GameObject g = InRow(Make(name, parent, typeof(RectTransform)).transform).gameObject;
        return Add<ToggleOverride>(g, ("m_Group", group), ("graphic", g.AddComponent<Image>()));
    }

    /// <summary>
    /// Places the control after the ones before it in its row.
    /// </summary>
    static T InRow<T>(T c) where T : Component
    {
        ((RectTransform)c.transform).anchoredPosition = new Vector2(100 * c.transform.GetSiblingIndex() - 100, 0);
        return c;
    }
}
