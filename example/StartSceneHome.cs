using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home screen: the systems column with the search field, the course list (AssetsScroll on the
/// list's content, with its pool of rows), the list tabs (units, quiz, favorites, checklist and the
/// search tab, one group), the favorites edit button, and the sections bar.
/// </summary>
public static partial class StartScene
{
    static partial void BuildHome(Transform gui)
    {
        // Script Execution Order: the list binds its rows after they woke, and is refreshed on
        // enable only once it has bound them.
        EngineHost.SetExecutionOrder(typeof(AssetsScroll), 50);
        EngineHost.SetExecutionOrder(typeof(SetAssetScrollTarget), 60);

        Sprite blank = Resources.Load<Sprite>("thumbnails/blank");
        Transform prefabs = EngineHost.Prefab("Home Prefabs", true).transform;
        GameObject home = Place(Add<BasicUIAnimation>(Make("Home", gui, typeof(RectTransform)), ("key", "home")), 0, 0, 1, 1).gameObject;

        // Systems column: search field on top, one toggle per system below.
        InputField searchField = Place(MakeInputField("Search Field", home.transform), 0, 0.92f, 0.24f, 1);
        Button searchClear = Place(MakeButton("Search Clear", home.transform, "x"), 0.24f, 0.92f, 0.29f, 1);
        searchClear.gameObject.SetActive(false);
        ScrollRect systemsScroll = Place(Add<ScrollRect>(Make("Systems", home.transform, typeof(RectTransform)), ("m_Horizontal", false)), 0, 0.1f, 0.29f, 0.92f);
        GameObject systemToggle = Make("System Toggle", prefabs, typeof(RectTransform));
        systemToggle.AddComponent<Image>();
        Add<ColorAndSpriteToggle>(systemToggle).targetGraphic = systemToggle.GetComponent<Image>();
        Place(MakeText("Label", systemToggle.transform), 0.3f, 0, 1, 1);
        GameObject systems = Top(Make("Systems Content", systemsScroll.transform, typeof(RectTransform)), 0);
        systemsScroll.content = (RectTransform)systems.transform;
        systems.AddComponent<ToggleGroupOverride>();
        List<SystemsPopulator.SpriteSet> sprites = new List<SystemsPopulator.SpriteSet>();
        foreach (string id in new[] { "skeletal", "muscular", "circulatory" })
        {
            sprites.Add(new SystemsPopulator.SpriteSet { id = id, sprite = blank });
        }
        Add<SystemsPopulator>(systems, ("togglePrefab", systemToggle), ("toggleHeight", 80f), ("toggleSprites", sprites.ToArray()));

        // The course list: a pool of rows on the scroll's content; spare rows and headers wait in
        // hidden pools.
        ScrollRect list = Place(Add<ScrollRect>(Make("Assets", home.transform, typeof(RectTransform)), ("m_Horizontal", false)), 0.29f, 0.1f, 1, 0.92f);
        CanvasGroup listGroup = list.gameObject.AddComponent<CanvasGroup>();
        GameObject content = Top(Make("Content", list.transform, typeof(RectTransform)), 0);
        list.content = (RectTransform)content.transform;
        GameObject row = Top(Make("Row", prefabs, typeof(RectTransform)), AssetsScroll.elemHeight);
        Button rowButton = row.AddComponent<Image>().gameObject.AddComponent<Button>();
        rowButton.targetGraphic = row.GetComponent<Image>();
        Add<AssetsScrollElement>(row, ("thumbnail", Place(Img("Thumbnail", row.transform), 0, 0, 0.2f, 1)),
            ("icon", Place(Img("Icon", row.transform), 0.15f, 0.7f, 0.2f, 1)), ("sideTab", Place(Img("Side Tab", row.transform), 0, 0, 0.01f, 1)),
            ("target", Place(MakeText("Name", row.transform), 0.22f, 0, 0.75f, 1)), ("quizCompletionText", Place(MakeText("Score", row.transform), 0.75f, 0, 0.9f, 1)),
            ("deleteButton", Place(MakeButton("Delete", row.transform, "delete"), 0.9f, 0, 1, 1)));
        for (int i = 0; i < 10; i++)
        {
            Object.Instantiate(row).transform.SetParent(content.transform, false);
        }
        GameObject header = Top(Make("Header", prefabs, typeof(RectTransform)), 72);
        Text headerText = Place(MakeText("Name", header.transform), 0, 0, 1, 1);
        headerText.fontSize = 28;
        // 20 above the name and 19 below it: AssetsScroll counts a header as its name's height + 39.
        headerText.rectTransform.sizeDelta = new Vector2(0, -39);
        headerText.rectTransform.anchoredPosition = new Vector2(0, -0.5f);
        Add<LargeListScrollRectElement>(header, ("target", headerText));
        Transform headers = Make("Headers", home.transform, typeof(RectTransform)).transform;
        Transform spareRows = Make("Spare Rows", home.transform, typeof(RectTransform)).transform;
        headers.gameObject.SetActive(false);
        spareRows.gameObject.SetActive(false);

        // Tabs: the lists, the checklist and search share one group. AssetsScroll keeps the last
        // list tab on (TrackLastToggle) to turn back on when search is cleared, which ends search.
        GameObject tabBar = Place(Make("Tabs", home.transform, typeof(RectTransform)).transform, 0, 0, 1, 0.1f).gameObject;
        ToggleGroupOverride tabs = tabBar.AddComponent<ToggleGroupOverride>();
        ToggleBase units = Tab("Units", 0, true), quiz = Tab("Quiz", 1, false), favorites = Tab("Favorites", 2, false);
        ToggleBase checklist = Tab("Checklist", 3, false), search = Tab("Search", 4, false);
        ToggleBase edit = Place(Add<ToggleOverride>(Make("Edit", home.transform, typeof(RectTransform))), 0.9f, 0.92f, 1, 1);
        Make("Label", edit.transform, typeof(RectTransform)).AddComponent<LocalizedText>().text = "edit";
        edit.gameObject.SetActive(false);

        AssetsScroll assets = Add<AssetsScroll>(content, ("scroll", list), ("headerContainer", headers), ("extraChildContainer", spareRows),
            ("m_Spacing", 10f), ("favoriteEditButton", edit), ("headerPrefab", header), ("systemsToggleScroll", systemsScroll),
            ("systemsToggleGroup", tabs), ("searchToggle", search), ("searchField", searchField), ("searchClearBtn", searchClear));
        // The row parameters the component holds (the latest made is the one rows read).
        AssetScrollParameters parameters = (AssetScrollParameters)EngineHost.Get(assets, "childParams");
        parameters.cornerIcons = new[] { blank, blank, blank, blank, blank };
        parameters.quizObjTabColor = new Color(0.9f, 0.5f, 0.1f, 1);
        parameters.iconColorStandard = Color.white;
        parameters.iconColorQuiz = Color.black;
        Add<SetAssetScrollTarget>(content, ("m_UnitsToggle", units), ("m_ChecklistToggle", checklist));
        HomeScreenAnimator animator = Add<HomeScreenAnimator>(home, ("m_AssetList", listGroup));

        searchField.onValueChanged.AddListener(assets.Search);
        searchField.onEndEdit.AddListener(assets.SeachOnEndEdit);
        searchClear.onClick.AddListener(assets.ClearSearchAndExit);
        search.onValueChanged.AddListener(assets.ToggleSearch);
        units.onValueChanged.AddListener(assets.ResetElementsWithCourse);
        quiz.onValueChanged.AddListener(assets.ResetElementsWithQuiz);
        favorites.onValueChanged.AddListener(assets.ResetElementsWithFavorite);
        foreach (ToggleBase t in new[] { units, quiz, favorites })
        {
            t.onValueChanged.AddListener(assets.TrackLastToggle);
        }
        // The checklist and the list take turns, as SetAssetScrollTarget pairs them.
        checklist.onValueChanged.AddListener(animator.SetCheckState);
        checklist.onValueChanged.AddListener(on => animator.SetChapterState(!on));
        edit.onValueChanged.AddListener(assets.ToggleFavoritesEditMode);

        // The sections bar: filled when a system is chosen, emptied when it leaves; it stays active
        // to be filled again, resting off the screen's left edge, and slides its width right over
        // the systems column. Its header (the system's label and icon) closes it.
        GameObject bar = Place(Make("Sections Bar", gui, typeof(RectTransform), typeof(Image)).transform, -0.29f, 0.1f, 0, 0.92f).gameObject;
        UIAnimationLinkBase slide = Add<UIAnimationLinkBase>(bar, ("targetComponentName", "RectTransform"), ("attribute", "m_AnchoredPosition.x"),
            ("inValue", new UIAnimationLink.ValueData { type = UIAnimationLink.ValueType.FromObjectWidth }), ("outValue", new UIAnimationLink.ValueData()));
        Add<BasicUIAnimation>(bar, ("key", "sectionsBar"), ("m_KeepActive", true), ("attributes", new List<UIAnimationLink> { slide }));
        GameObject sectionToggle = Make("Section Toggle", prefabs, typeof(RectTransform));
        sectionToggle.AddComponent<ToggleOverride>();
        MakeText("Label", sectionToggle.transform);
        Button barHeader = Top(MakeButton("Header", bar.transform).gameObject, 60).GetComponent<Button>();
        barHeader.onClick.AddListener(() => UIAnimator.instance.AnimateTransition("sectionsBar", false));
        GameObject sections = Top(Make("Sections", bar.transform, typeof(RectTransform)), 0);
        bar.AddComponent<ToggleGroupOverride>();
        SectionsPopulator populator = Add<SectionsPopulator>(bar, ("headerBtn", barHeader), ("togglePrefab", sectionToggle), ("toggleHeight", 50f),
            ("toggleDelta", 5f), ("content", (RectTransform)sections.transform));
        UIAnimationEvent.Entry exit = new UIAnimationEvent.Entry { eventID = UIAnimationEvent.Type.ExitEnd };
        exit.callback.AddListener(populator.SetInactive);
        Add<UIAnimationEvent>(bar, ("delegates", new List<UIAnimationEvent.Entry> { exit }));

        ToggleBase Tab(string name, int i, bool isOn)
        {
            ToggleBase t = Place(Add<ToggleOverride>(Make(name, tabBar.transform, typeof(RectTransform)), ("m_Group", tabs), ("m_IsOn", isOn)), i * 0.2f, 0, i * 0.2f + 0.2f, 1);
            MakeText("Label", t.transform, name);
            return t;
        }

        Image Img(string name, Transform parent)
        {
            return Make(name, parent, typeof(RectTransform)).AddComponent<Image>();
        }

        // Spans the parent's width at its top, with the given height.
        GameObject Top(GameObject g, float height)
        {
            RectTransform r = (RectTransform)g.transform;
            r.anchorMin = new Vector2(0, 1);
            r.anchorMax = Vector2.one;
            r.pivot = new Vector2(0.5f, 1);
            r.sizeDelta = new Vector2(0, height);
            return g;
        }
    }
}
