using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModelTests
{
    static readonly Color highlight = new Color(96f / 255f, 246f / 255f, 1f, 1f);

    static Renderer Part(string name) { return GameObject.Find(name).GetComponent<Renderer>(); }

    /// <summary>
    /// Starts the app, declines to register and opens the view "The Aorta" as its row in the course
    /// list does: the male model shows, its timeline selects the aorta and the model takes input.
    /// </summary>
    static void StartModel()
    {
        TestApp.Start();
        Assert.True(EngineHost.Click(GameObject.Find("Dialog/Panel/Buttons").GetComponentsInChildren<Text>().Single(t => t.text == "Don't ask again").gameObject));
        AssetList.View view = DataLoader.instance.GetTopics(DataLoader.Orderings.Course).OfType<AssetList.View>().Single(v => v.name == "The Aorta");
        AssetViewerManager.instance.StartCoroutine(view.Execute(() => UIAnimator.instance.AnimateTransition("home", view.animTarget)));
        Assert.True(EngineHost.RunUntil(() => TimelineManagerFunctions.instance.initialized && !UIAnimator.instance.isAnimating));
        EngineHost.Step(30);
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
    }

    static Vector2 ScreenOf(string name)
    {
        Vector3 p = Main_VB.instance.mainCamera.WorldToScreenPoint(Part(name).bounds.center);
        return new Vector2(p.x, p.y);
    }

    static void ClickAt(Vector2 position, int frames = 3)
    {
        EngineHost.MoveMouse(position);
        EngineHost.PressMouse(0);
        EngineHost.Step();
        EngineHost.ReleaseMouse(0);
        EngineHost.Step(frames);
        // A first selection or a deselection slides the content box, which holds GUI input.
        Assert.True(EngineHost.RunUntil(() => GUIMisc.interactable));
    }

    [Fact]
    public void ClickSelectsDoubleClickFramesDragOrbitsAndMiddleDragPans()
    {
        StartModel();
        SelectionFunctions selection = SelectionFunctions.instance;
        ObjectInspectionCamera cam = ObjectInspectionCamera.instance;
        Color skullColor = Part("Skull#bone~000101").material.color;

        ClickAt(ScreenOf("Skull#bone~000101"), 30);
        Assert.Equal(new[] { "Skull#bone~000101" }, selection.selectedObjects.Select(o => o.name));
        Assert.Equal(highlight, Part("Skull#bone~000101").material.color);
        ClickAt(new Vector2(1500, 1300), 30);
        Assert.Empty(selection.selectedObjects);
        Assert.Equal(skullColor, Part("Skull#bone~000101").material.color);

        selection.multiSelectOn = true;
        ClickAt(ScreenOf("Femur left#bone~000102"), 30);
        ClickAt(ScreenOf("^Carpals#bone~000111"), 30);
        Assert.Equal(new[] { "Femur left#bone~000102", "Hand#dummy~000110", "^Carpals#bone~000111", "^Phalanges#bone~000112" }, selection.selectedObjects.Select(o => o.name));
        Assert.Equal(highlight, Part("^Phalanges#bone~000112").material.color);
        Transform hand = GameObject.Find("Hand#dummy~000110").transform;
        selection.SelectParent(hand, true);
        Assert.Equal(new[] { "Femur left#bone~000102" }, selection.selectedObjects.Select(o => o.name));
        selection.SelectParent(hand, true);
        Assert.Equal("Hand#dummy~000110", selection.lastSelectedObject.name);
        selection.multiSelectOn = false;

        // Double click on the heart: selected, then framed over defaultDuration at the same angles.
        Vector2 heart = ScreenOf("Heart#organ~000002");
        ClickAt(heart, 2);
        ClickAt(heart, 2);
        Assert.True(CameraFunctions.instance.animating);
        EngineHost.Step(31);
        Assert.False(CameraFunctions.instance.animating);
        Assert.Equal("Heart#organ~000002", selection.lastSelectedObject.name);
        Assert.Equal(17f * 0.7f / 6, cam.distance, 3);
        Near(new Vector3(0.2f, 6.3f, 0.2f), cam.pivotPosition);
        Near(new Vector3(0.2f, 6.3f, 0.2f - 17f * 0.7f / 6), Main_VB.instance.mainCamera.transform.position);

        // A drag turns the view 0.25 degrees a pixel and selects nothing.
        EngineHost.MoveMouse(new Vector2(1500, 300));
        EngineHost.PressMouse(0);
        EngineHost.Step(8);
        EngineHost.MoveMouse(new Vector2(1540, 280));
        EngineHost.Step();
        EngineHost.ReleaseMouse(0);
        EngineHost.Step();
        Assert.Equal(10f, cam.x, 3);
        Assert.Equal(5f, cam.y, 3);
        Assert.Equal("Heart#organ~000002", selection.lastSelectedObject.name);

        // The middle button pans the pivot with the pointer; so does a left drag in pan mode.
        Vector3 pivot = cam.pivotPosition;
        EngineHost.PressMouse(2);
        EngineHost.Step();
        EngineHost.MoveMouse(new Vector2(1600, 280));
        EngineHost.Step();
        EngineHost.ReleaseMouse(2);
        EngineHost.Step();
        Assert.True(cam.pivotPosition.x < pivot.x);
        Main_VB.instance.TogglePan(true);
        pivot = cam.pivotPosition;
        EngineHost.PressMouse(0);
        EngineHost.Step(8);
        EngineHost.MoveMouse(new Vector2(1600, 330));
        EngineHost.Step();
        EngineHost.ReleaseMouse(0);
        EngineHost.Step();
        Main_VB.instance.TogglePan(false);
        Assert.True(cam.pivotPosition.y < pivot.y);
        Assert.Equal(10f, cam.x, 3);

        // Two fingers down: the press is a gesture, not a selection.
        Touch finger = new Touch { phase = TouchPhase.Stationary };
        EngineHost.SetTouches(finger, finger);
        ClickAt(ScreenOf("Skull#bone~000101"), 1);
        Assert.Equal(2, MobileControlFunctions.instance.totalTouches);
        Assert.False(selection.IsObjectSelected(GameObject.Find("Skull#bone~000101")));
        EngineHost.SetTouches();
        EngineHost.Step();
        Assert.Equal(0, MobileControlFunctions.instance.totalTouches);

        // Framing by ID also turns to the part's viewing angle (from behind, as its centre lies
        // behind the line that VisibilityFunctions draws at its height).
        VisibilityFunctions.instance.ZoomObjectByID("000101");
        EngineHost.Step(31);
        Assert.Equal(180f, cam.x, 3);
        Assert.Equal(0f, cam.y, 3);
        Assert.Equal(17f * 1.4f / 6, cam.distance, 3);
        Near(new Vector3(0, 8.5f, 0), cam.pivotPosition);
    }

    [Fact]
    public void PickingTakesTheDrawnPartOnAShownLayerOrNothing()
    {
        StartModel();
        ClickAt(ScreenOf("Deltoid#muscle~000203"), 30);
        Assert.Equal("Deltoid#muscle copy~000205", SelectionFunctions.instance.lastSelectedObject.name);
        ClickAt(ScreenOf("Uterus#organ~000301"), 30);
        Assert.Null(SelectionFunctions.instance.lastSelectedObject);
        ClickAt(ScreenOf("Prostate#organ~000302"), 30);
        Assert.Equal("Prostate#organ~000302", SelectionFunctions.instance.lastSelectedObject.name);
        GUIFunctions.HideSelectedObjects();
        ClickAt(ScreenOf("Prostate#organ~000302"), 30);
        Assert.Null(SelectionFunctions.instance.lastSelectedObject);
    }

    static string State(Renderer r)
    {
        return !r.enabled ? "hidden" : r.tag == "transObject" ? "faded" : "shown";
    }

    static IEnumerable<string> Others()
    {
        return SystemLoader.instance.anatomyContainer.GetComponentsInChildren<Renderer>()
            .Where(r => r.name != "Skull#bone~000101" && r.name != "Deltoid#muscle~000203").Select(State).Distinct();
    }

    [Fact]
    public void VisibilityButtonsAndToolsHideFadeAndShowTheSelectionAndTheOthers()
    {
        StartModel();
        VisibilityButtons buttons = GameObject.Find("GUI/VisibilityButtons").GetComponent<VisibilityButtons>();
        GameObject fade = GameObject.Find("Fade"), hide = GameObject.Find("Hide");
        Renderer skull = Part("Skull#bone~000101");
        ClickAt(ScreenOf("Skull#bone~000101"), 30);
        Assert.True(fade.GetComponent<ToggleBase>().interactable);

        Assert.True(EngineHost.Click(hide));
        Assert.Equal("hidden", State(skull));
        Assert.True(EngineHost.Click(fade));
        Assert.False(hide.GetComponent<ToggleBase>().isOn);
        Assert.Equal("faded", State(skull));
        Assert.Equal(0.5f, skull.material.color.a);
        ClickAt(new Vector2(1500, 1300), 30);
        ClickAt(ScreenOf("Skull#bone~000101"), 30);
        Assert.True(fade.GetComponent<ToggleBase>().isOn);
        Assert.True(EngineHost.Click(fade));
        Assert.Equal("shown", State(skull));
        Assert.Equal(1f, skull.material.color.a);

        // Hiding the others a second time undoes the first through the snapshot timeline.
        buttons.ToggleHideOthers(true);
        Assert.Equal(new[] { "hidden" }, Others());
        buttons.ToggleHideOthers(true);
        EngineHost.Step(3);
        Assert.Equal(new[] { "shown" }, Others());
        Assert.Equal(highlight, skull.material.color);
        // From hidden others, fading the others replays the faded snapshot.
        buttons.ToggleHideOthers(true);
        buttons.ToggleTransparentOthers(true);
        EngineHost.Step(3);
        Assert.Equal(new[] { "faded" }, Others());
        Assert.Equal("shown", State(skull));
        buttons.ToggleTransparentOthers(false);
        Assert.Equal(new[] { "shown" }, Others());
        buttons.ToggleTransparentOthers(true);
        Assert.Equal(new[] { "faded" }, Others());
        GUIFunctions.ShowAll(string.Empty);
        Assert.Equal(new[] { "shown" }, Others());

        // A quick two-finger tap steps the selection shown, faded, hidden, shown; the toggles follow.
        Touch finger = new Touch { phase = TouchPhase.Stationary };
        foreach (string state in new[] { "faded", "hidden", "shown" })
        {
            EngineHost.SetTouches(finger, finger);
            EngineHost.Step();
            EngineHost.SetTouches();
            EngineHost.Step();
            Assert.Equal(state, State(skull));
            Assert.Equal(state == "faded", fade.GetComponent<ToggleBase>().isOn);
            Assert.Equal(state == "hidden", hide.GetComponent<ToggleBase>().isOn);
        }

        ClickAt(new Vector2(1500, 1300), 30);
        Assert.False(fade.GetComponent<ToggleBase>().interactable);
        Assert.True(EngineHost.Click(GameObject.Find("MultiSelect")));
        Assert.True(SelectionFunctions.instance.multiSelectOn);

        VisibilityFunctions.instance.ZoomObjectByID("000002");
        EngineHost.Step(31);
        GUIFunctions.ResetView(string.Empty);
        EngineHost.Step();
        Assert.Equal(0f, ObjectInspectionCamera.instance.x);
        Near(new Vector3(0, 5, -17), Main_VB.instance.mainCamera.transform.position);
    }

    /// <summary>
    /// Every part's state and colour, then the selection in order.
    /// </summary>
    static List<string> Scene()
    {
        List<string> scene = SystemLoader.instance.anatomyContainer.GetComponentsInChildren<Renderer>()
            .Select(r => r.name + " " + State(r) + " " + r.material.color).ToList();
        scene.AddRange(SelectionFunctions.instance.selectedObjects.Select(o => o.name));
        scene.Add(SelectionFunctions.instance.lastSelectedObject?.name);
        return scene;
    }

    [Fact]
    public void TimelinePlaysFrameZeroRefreshReplaysItAndHistoryWritesTheSceneBack()
    {
        StartModel();
        TimelineManagerFunctions timeline = TimelineManagerFunctions.instance;
        timeline.StartInitTimeline("{0|0|d|Skull#bone~000101}{0|0|t|~000201}{0|0|s|Heart#organ~000002}{0|2|c|0|6|0|0|0|17}");
        EngineHost.Step(2);
        Assert.Equal("hidden", State(Part("Skull#bone~000101")));
        Assert.Equal("faded", State(Part("Biceps brachii left#muscle~000201")));
        Assert.Equal(highlight, Part("Heart#organ~000002").material.color);
        Assert.True(CameraFunctions.instance.animating);
        EngineHost.Step(60);
        Near(new Vector3(0, 6, -17), Main_VB.instance.mainCamera.transform.position);

        // Show all keeps the parts the frame disables hidden; Refresh plays the timeline again.
        GUIFunctions.ShowAll(string.Empty);
        Assert.Equal("hidden", State(Part("Skull#bone~000101")));
        Assert.Equal("shown", State(Part("Biceps brachii left#muscle~000201")));
        timeline.Refresh();
        EngineHost.Step(2);
        Assert.Equal("faded", State(Part("Biceps brachii left#muscle~000201")));

        // A scene made with the tools, including the drawn copy of the duplicated deltoid.
        SelectionFunctions selection = SelectionFunctions.instance;
        selection.SelectObjectByID("000102", true);
        GUIFunctions.HideSelectedObjects();
        selection.DeselectAll();
        selection.SelectObjectByID("000203", true);
        GUIFunctions.TransparentSelectedObjects();
        selection.DeselectAll();
        selection.multiSelectOn = true;
        selection.SelectParent(GameObject.Find("Hand#dummy~000110").transform, true);
        selection.SelectObjectByID("000002", true);
        selection.multiSelectOn = false;
        Assert.Equal("faded", State(Part("Deltoid#muscle copy~000205")));
        List<string> scene = Scene();

        string saved = HistoryManager.GenerateTimeline(false);
        timeline.StartInitTimeline(string.Empty);
        EngineHost.Step(2);
        Assert.NotEqual(scene, Scene());
        timeline.StartInitTimeline(saved, false, false);
        EngineHost.Step(2);
        Assert.Equal(scene, Scene());
    }

    [Fact]
    public void PronunciationPlaysTheLinkedClipAndReportsItsEnd()
    {
        TestApp.Start();
        PronunciationManager voice = PronunciationManager.instance;
        int finished = 0;
        voice.soundHasFinished.AddListener(() => finished++);
        Assert.True(voice.DoesSoundExistForObject("Skull#bone~000101"));
        Assert.True(voice.DoesSoundExistForObject("Skull#bone~000101 coronalA"));
        Assert.False(voice.DoesSoundExistForObject("Aorta#vessel~000003"));
        Assert.True(voice.DoesSoundExistForID("000002"));
        Assert.True(voice.DoesSoundFileExistForObject("Femur left#bone~000102"));
        // Linked, but its clip is missing.
        Assert.True(voice.DoesSoundExistForID("000203"));
        Assert.False(voice.DoesSoundFileExistForObject("Deltoid#muscle~000203"));

        AudioSource source = Main_VB.instance.mainCamera.GetComponent<AudioSource>();
        voice.PlaySound("000101");
        Assert.True(source.isPlaying);
        Assert.Equal("blank", source.clip.name);
        EngineHost.Step(14);
        Assert.Equal(0, finished);
        EngineHost.Step(2);
        Assert.Equal(1, finished);
        voice.PlaySound("000003");
        EngineHost.Step();
        Assert.False(source.isPlaying);
        Assert.Equal(1, finished);
    }
}
