using System.Linq;
using AssetList;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CourseListTests
{
    static Transform content { get { return GameObject.Find("Content").transform; } }

    static ScrollRect list { get { return GameObject.Find("Assets").GetComponent<ScrollRect>(); } }

    static string Label(Component c) { return c.GetComponentInChildren<Text>().text; }

    static Text Name(Transform row) { return row.Find("Name").GetComponent<Text>(); }

    // The names the rows show from the top one in view down (the first two rows are above it).
    static string[] Rows()
    {
        return content.Cast<Transform>().Skip(2).Select(Name).Where(t => t.enabled).Select(t => t.text).ToArray();
    }

    static ToggleBase[] Toggles(string parent)
    {
        return GameObject.Find(parent).GetComponentsInChildren<ToggleBase>();
    }

    static void Tap(string label, string parent = "GUI")
    {
        Assert.True(EngineHost.Click(GameObject.Find(parent).GetComponentsInChildren<Selectable>().First(s => Label(s) == label).gameObject));
        EngineHost.RunUntil(() => GUIMisc.interactable);
        EngineHost.Step(2);
    }

    static void Back()
    {
        EngineHost.PressKey(KeyCode.Escape);
        EngineHost.RunUntil(() => GUIMisc.interactable && GameObject.Find("Home") != null);
        EngineHost.Step(2);
    }

    static void Scroll(float y, int times)
    {
        for (int i = 0; i < times; i++)
        {
            EngineHost.Drag(list, new Vector2(0, y));
            EngineHost.Step();
            // A drag is refused while the sections bar slides.
            EngineHost.RunUntil(() => GUIMisc.interactable);
        }
    }

    [Fact]
    public void BrowseSystemsSectionsListsFavoritesAndRows()
    {
        TestApp.Start();
        ToggleBase[] systems = Toggles("Systems Content");
        Assert.Equal(new[] { "Skeletal System", "Muscular System", "Circulatory System" }, systems.Select(Label));
        Assert.True(systems[0].isOn);
        Assert.Equal(new[] { "The Skeleton", "Bones of the Body", "Skeleton Chart", "Bones of the Limbs" }, Rows().Take(4));

        // A row opens its item from home; back returns home, to the index the viewer set.
        Tap("Skeleton Chart");
        Assert.Null(GameObject.Find("Home"));
        Assert.True(UIAnimator.instance.GetAnimation<UIAnimation>("imageViewer").gameObject.activeSelf);
        SetAssetScrollTarget.instance.targetIndex = 9;
        Back();
        Assert.Equal("Muscles of the Shoulder", Rows()[0]);
        Assert.True(systems[1].isOn);

        Tap("Circulatory System");
        Assert.Equal("The Heart", Rows()[0]);
        Assert.Equal(new[] { false, false, true }, systems.Select(t => t.isOn));
        Assert.Equal(new[] { "The Heart", "Vessels" }, Toggles("Sections").Select(Label));
        // The list ends with its last row at the bottom of the view; the section stays chosen.
        Tap("Vessels");
        Assert.Equal(new[] { "Chambers of the Heart", "The Heartbeat", "Vessels", "Vessel Chart", "The Aorta" }, Rows());
        Assert.True(Toggles("Sections")[1].isOn);

        // Scrolling back into the muscular system selects it; the bar of the circulatory sections leaves.
        Scroll(-300, 4);
        Assert.Equal("The Biceps", Rows()[0]);
        Assert.Equal(new[] { false, true, false }, systems.Select(t => t.isOn));
        Assert.False(SectionsPopulator.instance.isPopulated);

        PlayerPrefs.SetInt("_quiz_score_v1_q201", 1);
        Tap("Quiz");
        Assert.Equal(new[] { "Muscles of the Arm", "Arm Muscles Quiz", "Muscles of the Shoulder", "The Heart" }, Rows().Take(4));
        Transform quiz = content.GetChild(3);
        Assert.Equal("1/1\n(100%)", quiz.Find("Score").GetComponent<Text>().text);

        // Favorites: no system selection; edit mode shows delete buttons, which remove the favorite.
        Singleton<FavoritesManager>.instance.ToggleViewIsFavorite(Singleton<FavoritesManager>.instance.GetChapter("c102"));
        Tap("Favorites");
        Assert.Equal(new[] { "Skeleton Chart" }, Rows());
        Assert.All(systems, t => Assert.False(t.isOn || t.interactable));
        Tap("Edit");
        Assert.Equal("Done", Label(GameObject.Find("Edit").transform));
        Tap("delete", "Content");
        Assert.Empty(Rows());
        Assert.Empty(Singleton<FavoritesManager>.instance.favorites);

        Tap("Units");
        Assert.False(AssetsScrollElement.editModeEnabled);
        Assert.Null(GameObject.Find("Edit"));
        Assert.True(systems[1].isOn && systems[1].interactable);
        Assert.Equal("Muscles of the Arm", Rows()[0]);
        // The sections bar emptied by scrolling is filled again, with the chosen system's sections only.
        Tap("Circulatory System");
        Assert.Equal(new[] { "The Heart", "Vessels" }, Toggles("Sections").Select(Label));
        // It covers the systems column; its header, the system's, closes it.
        Vector3[] bar = new Vector3[4], column = new Vector3[4];
        ((RectTransform)GameObject.Find("Sections Bar").transform).GetWorldCorners(bar);
        ((RectTransform)GameObject.Find("Systems").transform).GetWorldCorners(column);
        Assert.All(Enumerable.Range(0, 4), i => Assert.True((bar[i] - column[i]).magnitude < 0.01f));
        Tap("Circulatory System", "Sections Bar");
        Tap("Skeletal System");
        Assert.Equal(new[] { "The Skeleton", "Bones of the Limbs" }, Toggles("Sections").Select(Label));
    }

    [Fact]
    public void SearchListsMatchesAndClearingRestoresTheSystem()
    {
        TestApp.Start();
        ToggleBase[] systems = Toggles("Systems Content");
        InputField field = GameObject.Find("Search Field").GetComponent<InputField>();
        Tap("Muscular System");

        EngineHost.Type(field, "");
        Assert.Equal("Muscles of the Arm", Rows()[0]);
        Assert.True(SectionsPopulator.instance.isPopulated);

        EngineHost.Type(field, "heart");
        TestApp.Settle();
        Assert.Equal(new[] { "Chambers of the Heart", "The Heartbeat" }, Rows());
        Assert.All(systems, t => Assert.False(t.isOn || t.interactable));
        Assert.False(SectionsPopulator.instance.isPopulated);

        Tap("x");
        Assert.Equal(string.Empty, field.text);
        Assert.Null(GameObject.Find("Search Clear"));
        Assert.True(systems[1].isOn && systems[1].interactable);
        Assert.Equal("Muscles of the Arm", Rows()[0]);
        // The sections bar emptied by scrolling is filled again, with the chosen system's sections only.
        Tap("Circulatory System");
        Assert.Equal(new[] { "The Heart", "Vessels" }, Toggles("Sections").Select(Label));

        // Leaving search by the Favorites tab leaves no system selected.
        EngineHost.Type(field, "aorta");
        TestApp.Settle();
        Tap("Favorites");
        Assert.All(systems, t => Assert.False(t.isOn || t.interactable));
    }

    [Fact]
    public void GoingBackToTheIndexBackwardsSelectsTheSystemOfTheTopRow()
    {
        TestApp.Start();
        Tap("Muscular System");
        Tap("The Deltoid");
        TestApp.Settle();
        for (int i = 0; i < 3; i++)
        {
            Assert.True(EngineHost.Click(GameObject.Find("Viewer Info/Previous")));
            TestApp.Settle();
        }
        Back();
        Assert.Equal("The Femur", Rows()[0]);
        Assert.Equal(new[] { true, false, false }, Toggles("Systems Content").Select(t => t.isOn));
        // The section went back too: the quiz list opens at the top row's section.
        Tap("Quiz");
        Assert.Equal("Bones of the Limbs", Rows()[0]);
    }

    [Fact]
    public void TheQuizListReachesItsLastSectionInBothOrientations()
    {
        TestApp.Start();
        Tap("Quiz");
        Tap("Circulatory System");
        Tap("Vessels");
        Assert.Equal(new[] { "Vessels", "Vessels Quiz" }, Rows().Take(2));
        Assert.True(Toggles("Sections")[1].isOn);

        // In portrait the quiz tab opens at the section chosen in the units, and a system is
        // reached again from the list's end.
        EngineHost.SetScreen(1536, 2048, 264);
        Tap("Units");
        Tap("Circulatory System");
        Tap("Vessels");
        Tap("Quiz");
        Assert.Equal(new[] { "Vessels", "Vessels Quiz" }, Rows().Take(2));
        Scroll(400, 6);
        Tap("Circulatory System");
        Assert.Equal("The Heart", Rows()[0]);
    }

    [Fact]
    public void ASearchAfterClearingStillRunsAndLeavingAnEmptySearchKeepsTheCourse()
    {
        TestApp.Start();
        InputField field = GameObject.Find("Search Field").GetComponent<InputField>();
        EngineHost.Type(field, "heart");
        Tap("x");
        // Clearing swallows only the change it makes itself; words match in any case and order.
        EngineHost.Type(field, "BODY bones");
        EngineHost.Step(2);
        Assert.Equal(new[] { "Bones of the Body" }, Rows());
        Tap("x");

        // The search tab with no query lists the course list itself, which leaving must not empty.
        Tap("Search");
        Assert.Equal("The Skeleton", Rows()[0]);
        Tap("Units");
        Assert.Equal(17, Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course).Count);
        Assert.Equal("The Skeleton", Rows()[0]);
    }

    [Fact]
    public void ScrollingToTheEndAndBackRecyclesRowsInCourseOrder()
    {
        TestApp.Start();
        ToggleBase[] systems = Toggles("Systems Content");
        var course = Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course);

        // At the end the rows hold the last values (headers in header rows), then blank rows, and
        // the last value ends the list.
        Scroll(400, 12);
        Transform[] rows = content.Cast<Transform>().ToArray();
        Assert.Equal(course.Skip(10).Select(t => t.name), rows.Take(7).Select(t => Name(t).text));
        Assert.Equal(course.Skip(10).Select(t => t is Header), rows.Take(7).Select(t => t.GetComponent<AssetsScrollElement>() == null));
        Assert.Equal(course.Skip(12).Select(t => t.name), Rows());
        Assert.True(systems[2].isOn);
        float end = ((RectTransform)content).anchoredPosition.y;
        Scroll(400, 1);
        Assert.Equal(end, ((RectTransform)content).anchoredPosition.y);

        Scroll(-400, 12);
        Assert.Equal(0, ((RectTransform)content).anchoredPosition.y);
        Assert.Equal(course.Take(8).Select(t => t.name), Rows());
        Assert.False(Name(content.GetChild(0)).enabled);
        Assert.True(systems[0].isOn);

        // Back from an item, scrolled rows load their thumbnails a frame late; a system tapped in
        // that frame binds the rows anew, and the loads still running leave the sprites it bound
        // (all thumbnails here are one image, so the sprites themselves are compared).
        Tap("Skeleton Chart");
        Back();
        EngineHost.Drag(list, new Vector2(0, 200));
        EngineHost.Step();
        Assert.True(EngineHost.Click(systems[1].gameObject));
        Image[] thumbs = content.GetComponentsInChildren<AssetsScrollElement>().Select(e => (Image)EngineHost.Get(e, "thumbnail")).ToArray();
        Sprite[] bound = thumbs.Select(t => t.sprite).ToArray();
        TestApp.Settle();
        Assert.Equal(bound, thumbs.Select(t => t.sprite));
    }

    [Fact]
    public void ReturningHomeShowsTheNewScoreOrForcesTheUnitsList()
    {
        TestApp.Start();
        Tap("Quiz");
        Tap("The Skeleton Quiz");
        Assert.Null(GameObject.Find("Home"));
        PlayerPrefs.SetInt("_quiz_score_v1_q101", 1);
        Back();
        Transform quiz = content.GetChild(3);
        Assert.Equal("1/2\n(50%)", quiz.Find("Score").GetComponent<Text>().text);

        Tap("The Skeleton Quiz");
        SetAssetScrollTarget.instance.forceToUnits = true;
        Back();
        Assert.True(Toggles("Tabs")[0].isOn);
        Assert.Equal(new[] { "The Skeleton", "Bones of the Body" }, Rows().Take(2));

        // Forcing acts on the next return only, even with the units list already on.
        Tap("Skeleton Chart");
        SetAssetScrollTarget.instance.forceToUnits = true;
        Back();
        Tap("Quiz");
        Tap("The Skeleton Quiz");
        Back();
        Assert.False(Toggles("Tabs")[0].isOn);
        Assert.Equal("The Skeleton Quiz", Rows()[1]);
    }
}
