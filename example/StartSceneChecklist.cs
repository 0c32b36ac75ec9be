using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The review checklist on the home screen (the check state of HomeScreenAnimator): title, total
/// completion and the scrolling list of section headers and check rows that ChecklistContent builds
/// for the chosen system.
/// </summary>
public static partial class StartScene
{
    static partial void BuildChecklist(Transform gui)
    {
        Transform home = gui.Find("Home");
        GameObject panel = Make("Checklist Panel", home, typeof(RectTransform));
        Place(panel.transform, 0.29f, 0.1f, 1, 0.92f);
        CanvasGroup group = panel.AddComponent<CanvasGroup>();
        group.alpha = 0;
        group.interactable = group.blocksRaycasts = false;
        Text title = Place(MakeText("Checklist Title", panel.transform), 0, 0.9f, 1, 1);
        Text completed = Place(MakeText("Checklist Completed", panel.transform), 0, 0.82f, 1, 0.9f);

        ScrollRect scroll = Place(Add<ScrollRect>(Make("Checklist Scroll", panel.transform, typeof(RectTransform)), ("m_Horizontal", false)), 0, 0, 1, 0.82f);
        RectTransform content = Place(Make("Checklist Content", scroll.transform, typeof(RectTransform)).transform as RectTransform, 0, 1, 1, 1);
        content.pivot = new Vector2(0.5f, 1);
        scroll.content = content;
        Add<ChecklistVerticalLayoutGroup>(content.gameObject, ("m_Spacing", 10f), ("m_ChildForceExpandHeight", false),
            ("spacingOverrideObjects", new List<ChecklistVerticalLayoutGroup.SpacingOverrideObject>()));
        Add<ContentSizeFitter>(content.gameObject, ("m_VerticalFit", ContentSizeFitter.FitMode.PreferredSize));

        // Prefabs: a section header, a check row (its text, and the check box at its right) and a
        // chapter link that rows add after their text.
        Transform prefabs = EngineHost.Prefab("Checklist Prefabs", true).transform;
        Text header = MakeText("Header", prefabs);
        header.fontSize = 28;
        GameObject check = Make("Check", prefabs, typeof(RectTransform));
        Text checkText = Place(MakeText("Text", check.transform), 0, 0, 1, 1);
        checkText.rectTransform.offsetMax = new Vector2(-80, 0);
        Image box = Place(Make("Box", check.transform, typeof(RectTransform)).AddComponent<Image>(), 1, 1, 1, 1);
        box.rectTransform.offsetMin = new Vector2(-70, -70);
        box.rectTransform.offsetMax = new Vector2(-10, -10);
        Add<ToggleOverride>(check, ("graphic", box), ("m_TargetGraphic", checkText));
        Add<ChecklistScrollElement>(check, ("target", checkText));
        Text link = MakeText("Link", prefabs);
        Place(link, 0, 1, 0, 1).rectTransform.pivot = new Vector2(0, 1);
        link.gameObject.AddComponent<Button>().targetGraphic = link;

        Transform tabs = home.Find("Tabs");
        ChecklistContent checklist = Add<ChecklistContent>(panel, ("headerPrefab", header.gameObject),
            ("checkPrefab", check), ("systemsToggleGroup", home.GetComponentInChildren<SystemsPopulator>().GetComponent<ToggleGroupOverride>()),
            ("searchElements", new Selectable[] { home.Find("Search Field").GetComponent<InputField>(), tabs.Find("Search").GetComponent<ToggleBase>() }),
            ("checklistScroll", scroll), ("titleText", title), ("completedPercentText", completed));
        // The link prefab is set on the parameters the component holds (the latest made is the one
        // rows read).
        EngineHost.Set(EngineHost.Get(checklist, "childParams"), "m_LinkPrefab", link.gameObject);
        Add<HomeScreenAnimator>(home.gameObject, ("m_Checklist", group));
        tabs.Find("Checklist").GetComponent<ToggleBase>().onValueChanged.AddListener(checklist.OnSwitchToChecklist);
    }

}
