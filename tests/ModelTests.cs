/*
 * End-to-end tests of the anatomy viewer. Each test opens the aorta view, then drives the app with
 * simulated mouse and touch input, stepped frame by frame. They cover tap and drag selection,
 * camera orbit, pan and pinch zoom, picking, the visibility tools, timeline playback and the
 * history round trip, and the pronunciation sound toggle. The helpers share the one running app
 * through its singleton instances and read each part's state from its Renderer, found by name.
 * Every test starts with StartModel.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ModelTests
{
    /// <summary>
    /// The colour a selected part takes: RGB 96, 246, 255 scaled to the 0 to 1 range, fully opaque.
    /// </summary>
    static readonly Color highlight = new Color(96f / 255f, 246f / 255f, 1f, 1f);

    /// <summary>
    /// GameObject.Find returns null for a missing or inactive object, so GetComponent then throws.
    /// </summary>
    static Renderer Part(string name) { return GameObject.Find(name).GetComponent<Renderer>(); }

    /// <summary>
    /// Starts the app, declines to register and opens the view "The Aorta" as its row in the course
    /// list does: the male model shows, its timeline selects the aorta and the model takes input.
    /// </summary>
    static void StartModel()
    {
        TestApp.Start();
        // Single throws unless exactly one button text in the dialog reads "Don't ask again".
        Assert.True(EngineHost.Click(GameObject.Find("Dialog/Panel/Buttons").GetComponentsInChildren<Text>().Single(t => t.text == "Don't ask again").gameObject));
        AssetList.View view = DataLoader.instance.GetTopics(DataLoader.Orderings.Course).OfType<AssetList.View>().Single(v => v.name == "The Aorta");
        // The view's Execute coroutine runs on the AssetViewerManager, with a callback that
        // animates the transition from "home" to the view's target.
        AssetViewerManager.instance.StartCoroutine(view.Execute(() => UIAnimator.instance.AnimateTransition("home", view.animTarget)));
        // Waits until the timeline is initialised and no transition is animating, then lets 30
        // more frames pass before the test acts.
        Assert.True(EngineHost.RunUntil(() => TimelineManagerFunctions.instance.initialized && !UIAnimator.instance.isAnimating));
        EngineHost.Step(30);
    }

    static void Near(Vector3 expected, Vector3 actual)
    {
        // Compares the length of the difference vector, not each component, against 0.001.
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
    }

    static Vector2 ScreenOf(string name)
    {
        // Projects the centre of the part's renderer bounds and drops the depth, giving a pixel
        // position for the mouse or a touch.
        Vector3 p = Main_VB.instance.mainCamera.WorldToScreenPoint(Part(name).bounds.center);
        return new Vector2(p.x, p.y);
    }

    /// <summary>
    /// The button is held for exactly one frame, then frames more pass after the release.
    /// </summary>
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

    /// <summary>
    /// One frame of fingers, with touches only (the mouse follows the first finger as in Unity).
    /// </summary>
    static void Fingers(TouchPhase phase, params Vector2[] at)
    {
        // Each point gets a fingerId equal to its index. An empty array sets no touches, which is
        // how the callers lift every finger.
        EngineHost.SetTouches(at.Select((p, i) => new Touch { fingerId = i, position = p, phase = phase, tapCount = 1 }).ToArray());
        EngineHost.Step();
    }

    static void Pinch(float from, float to)
    {
        // Two fingers centred on (1024, 1000) move from spacing from to spacing to. For Pinch(100,
        // 400) they go from x 974 and 1074 to x 874 and 1174. An Ended frame, a frame with no
        // touches and one more step follow.
        Fingers(TouchPhase.Began, new Vector2(1024 - from / 2, 1000), new Vector2(1024 + from / 2, 1000));
        Fingers(TouchPhase.Moved, new Vector2(1024 - to / 2, 1000), new Vector2(1024 + to / 2, 1000));
        Fingers(TouchPhase.Ended, new Vector2(1024 - to / 2, 1000), new Vector2(1024 + to / 2, 1000));
        Fingers(TouchPhase.Ended);
        EngineHost.Step();
    }

    [Fact]
    public void TapOrClickSelectsDoubleClickFramesDragOrbitsMiddleDragPansAndPinchZooms()
    {
        StartModel();
        SelectionFunctions selection = SelectionFunctions.instance;
        ObjectInspectionCamera cam = ObjectInspectionCamera.instance;
        Color skullColor = Part("Skull#bone~000101").material.color;

        // A touch tap takes three frames: Began, Ended, then a frame with no touches.
        Fingers(TouchPhase.Began, ScreenOf("Skull#bone~000101"));
        Fingers(TouchPhase.Ended, ScreenOf("Skull#bone~000101"));
        Fingers(TouchPhase.Ended);
        EngineHost.Step(30);
        Assert.True(EngineHost.RunUntil(() => GUIMisc.interactable));
        Assert.Equal(new[] { "Skull#bone~000101" }, selection.selectedObjects.Select(o => o.name));
        Assert.Equal(highlight, Part("Skull#bone~000101").material.color);
        // A click at (1500, 1300) hits no part, so it clears the selection and restores the
        // skull's own colour.
        ClickAt(new Vector2(1500, 1300), 30);
        Assert.Empty(selection.selectedObjects);
        Assert.Equal(skullColor, Part("Skull#bone~000101").material.color);

        selection.multiSelectOn = true;
        // With multi-select on, clicking the caret-named carpals adds the Hand group, the carpals
        // and the phalanges after the femur, in that order.
        ClickAt(ScreenOf("Femur left#bone~000102"), 30);
        ClickAt(ScreenOf("^Carpals#bone~000111"), 30);
        Assert.Equal(new[] { "Femur left#bone~000102", "Hand#dummy~000110", "^Carpals#bone~000111", "^Phalanges#bone~000112" }, selection.selectedObjects.Select(o => o.name));
        Assert.Equal(highlight, Part("^Phalanges#bone~000112").material.color);
        // Clicking the caret part again deselects the group it selected, with all its parts.
        ClickAt(ScreenOf("^Carpals#bone~000111"), 30);
        Assert.Equal(new[] { "Femur left#bone~000102" }, selection.selectedObjects.Select(o => o.name));
        Assert.NotEqual(highlight, Part("^Phalanges#bone~000112").material.color);
        // Selects the carpals group again. SelectParent on the hand then toggles: the first call
        // removes the group, and the second makes Hand the last selected.
        ClickAt(ScreenOf("^Carpals#bone~000111"), 30);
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
        // The distance is 17 × 0.7 / 6 ≈ 1.983, and the camera sits that far from the pivot along
        // −z.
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

        // The middle button pans the pivot with the pointer; so does a left drag with Pan on.
        Vector3 pivot = cam.pivotPosition;
        Vector2 heartBefore = ScreenOf("Heart#organ~000002");
        // The pointer moves from x 1540 to 1600 with the middle button down. The pivot's x falls,
        // and the heart's screen x rises by 60 within 1 pixel.
        EngineHost.PressMouse(2);
        EngineHost.Step();
        EngineHost.MoveMouse(new Vector2(1600, 280));
        EngineHost.Step();
        EngineHost.ReleaseMouse(2);
        EngineHost.Step();
        Assert.True(cam.pivotPosition.x < pivot.x);
        // The heart, at the pivot's depth, follows the pointer's 60 pixels.
        Assert.Equal(60f, ScreenOf("Heart#organ~000002").x - heartBefore.x, 1);
        // With Pan on, a left drag 50 pixels upward lowers the pivot's y. A second click turns Pan
        // off, and cam.x still reads 10, so the drag did not orbit.
        Assert.True(EngineHost.Click(GameObject.Find("ModelTools/Pan")));
        pivot = cam.pivotPosition;
        EngineHost.PressMouse(0);
        EngineHost.Step(8);
        EngineHost.MoveMouse(new Vector2(1600, 330));
        EngineHost.Step();
        EngineHost.ReleaseMouse(0);
        EngineHost.Step();
        Assert.True(EngineHost.RunUntil(() => GUIMisc.interactable));
        Assert.True(EngineHost.Click(GameObject.Find("ModelTools/Pan")));
        Assert.True(cam.pivotPosition.y < pivot.y);
        Assert.Equal(10f, cam.x, 3);

        // A press the GUI takes, then a click on a part soon after: a double click frames it.
        RectTransform zoomButton = (RectTransform)GameObject.Find("ModelTools/Zoom").transform;
        EngineHost.MoveMouse(zoomButton.TransformPoint(zoomButton.rect.center));
        EngineHost.PressMouse(0);
        EngineHost.Step();
        EngineHost.ReleaseMouse(0);
        EngineHost.Step();
        // Only one frame passes after the click before the 31 frames of framing, which bring the
        // pivot back to the heart.
        ClickAt(ScreenOf("Heart#organ~000002"), 1);
        EngineHost.Step(31);
        Near(new Vector3(0.2f, 6.3f, 0.2f), cam.pivotPosition);

        // Two fingers down: the press is a gesture, not a selection.
        Touch finger = new Touch { phase = TouchPhase.Stationary };
        // Two still touches are held while the mouse clicks the skull. totalTouches reads 2 and
        // nothing is selected, and clearing the touches brings the count back to 0.
        EngineHost.SetTouches(finger, finger);
        ClickAt(ScreenOf("Skull#bone~000101"), 1);
        Assert.Equal(2, MobileControlFunctions.instance.totalTouches);
        Assert.False(selection.IsObjectSelected(GameObject.Find("Skull#bone~000101")));
        EngineHost.SetTouches();
        EngineHost.Step();
        Assert.Equal(0, MobileControlFunctions.instance.totalTouches);


        // Two fingers spreading bring the camera closer by their spacing's ratio, within 1 to 17.
        Pinch(100, 400);
        Assert.Equal(1f, cam.distance);
        Pinch(1000, 50);
        Assert.Equal(17f, cam.distance);
        Pinch(200, 600);
        Assert.Equal(17f / 3, cam.distance, 3);
        Assert.Equal(17f / 3, (Main_VB.instance.mainCamera.transform.position - cam.pivotPosition).magnitude, 3);
        Assert.Equal(10f, cam.x, 3);
    }

    [Fact]
    public void PickingTakesTheDrawnPartOnAShownLayerOrNothing()
    {
        StartModel();
        // The click over the deltoid selects its copy, the part drawn there. The uterus, on a
        // layer the view does not show, gives no selection. Once the prostate is hidden, its spot
        // selects nothing.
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
        // A disabled renderer is hidden. An enabled one tagged "transObject" is faded, and any
        // other is shown.
        return !r.enabled ? "hidden" : r.tag == "transObject" ? "faded" : "shown";
    }

    static IEnumerable<string> Others()
    {
        // Returns the distinct states of every part except the skull and the deltoid, so a
        // one-element result means all the others share that state.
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
        // Selecting the skull makes the Fade toggle interactable.
        Assert.True(fade.GetComponent<ToggleBase>().interactable);

        // Hide and Fade exclude each other: turning Fade on turns Hide off and sets the skull's
        // alpha to 0.5. After deselecting and reselecting the skull, the Fade toggle reads its
        // faded state again.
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

        // Hide others turned off undoes it through the snapshot timeline.
        GameObject hideOthers = GameObject.Find("HideOthers"), fadeOthers = GameObject.Find("FadeOthers");
        Assert.True(EngineHost.Click(hideOthers));
        Assert.Equal(new[] { "hidden" }, Others());
        Assert.True(EngineHost.Click(hideOthers));
        // Three frames let the snapshot replay, and the skull keeps the highlight because it is
        // still selected.
        EngineHost.Step(3);
        Assert.Equal(new[] { "shown" }, Others());
        Assert.Equal(highlight, skull.material.color);
        // From hidden others, fading the others replays the faded snapshot; the group turns hide off.
        Assert.True(EngineHost.Click(hideOthers));
        Assert.True(EngineHost.Click(fadeOthers));
        Assert.False(hideOthers.GetComponent<ToggleBase>().isOn);
        EngineHost.Step(3);
        Assert.Equal(new[] { "faded" }, Others());
        Assert.Equal("shown", State(skull));
        Assert.True(EngineHost.Click(fadeOthers));
        Assert.Equal(new[] { "shown" }, Others());
        Assert.True(EngineHost.Click(fadeOthers));
        Assert.Equal(new[] { "faded" }, Others());
        // Show all clears the faded others at once, with no extra frames.
        Assert.True(EngineHost.Click(GameObject.Find("ShowAll")));
        Assert.Equal(new[] { "shown" }, Others());
        // Hide others on, then Show all: turning hide others off leaves the others shown.
        Assert.True(EngineHost.Click(hideOthers));
        Assert.True(EngineHost.Click(GameObject.Find("ShowAll")));
        Assert.True(EngineHost.Click(hideOthers));
        EngineHost.Step(3);
        Assert.Equal(new[] { "shown" }, Others());

        // A quick two-finger tap steps the selection shown, faded, hidden, shown; the toggles follow.
        Touch finger = new Touch { phase = TouchPhase.Stationary };
        // Each pass holds two touches for one frame and lifts them for one frame, and that alone
        // advances the skull's state.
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

        // Zoom frames the selected part by its ID, turned to its viewing angle (from behind, as its
        // centre lies behind the line that VisibilityFunctions draws at its height).
        ObjectInspectionCamera cam = ObjectInspectionCamera.instance;
        // Zoom turns the view to x 180, y 0 at distance 17 × 1.4 / 6 ≈ 3.967, around the pivot (0,
        // 8.5, 0). Reset view restores x 0 and a camera at (0, 5, −17) after one frame.
        Assert.True(EngineHost.Click(GameObject.Find("Zoom")));
        EngineHost.Step(31);
        Assert.Equal(180f, cam.x, 3);
        Assert.Equal(0f, cam.y, 3);
        Assert.Equal(17f * 1.4f / 6, cam.distance, 3);
        Near(new Vector3(0, 8.5f, 0), cam.pivotPosition);
        Assert.True(EngineHost.Click(GameObject.Find("ResetView")));
        EngineHost.Step();
        Assert.Equal(0f, cam.x);
        Near(new Vector3(0, 5, -17), Main_VB.instance.mainCamera.transform.position);

        // With nothing selected, Fade, Hide others and Zoom are disabled, while MultiSelect still
        // turns multi-select on.
        ClickAt(new Vector2(1500, 1300), 30);
        Assert.False(fade.GetComponent<ToggleBase>().interactable);
        Assert.False(hideOthers.GetComponent<ToggleBase>().interactable);
        Assert.False(GameObject.Find("Zoom").GetComponent<Button>().interactable);
        Assert.True(EngineHost.Click(GameObject.Find("MultiSelect")));
        Assert.True(SelectionFunctions.instance.multiSelectOn);
    }

    /// <summary>
    /// Every part's state and colour, then the selection in order.
    /// </summary>
    static List<string> Scene()
    {
        // Each entry reads "name state colour". The selected names follow in order, and the last
        // entry is the last selected name, or null when there is none.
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
        // Judging by the assertions that follow, d hides the skull, t fades the part with ID
        // 000201, s selects the heart, and c starts a camera move that ends with the camera at (0,
        // 6, −17) after 60 frames.
        timeline.StartInitTimeline("{0|0|d|Skull#bone~000101}{0|0|t|~000201}{0|0|s|Heart#organ~000002}{0|2|c|0|6|0|0|0|17}");
        EngineHost.Step(2);
        Assert.Equal("hidden", State(Part("Skull#bone~000101")));
        Assert.Equal("faded", State(Part("Biceps brachii left#muscle~000201")));
        Assert.Equal(highlight, Part("Heart#organ~000002").material.color);
        Assert.True(CameraFunctions.instance.animating);
        EngineHost.Step(60);
        Near(new Vector3(0, 6, -17), Main_VB.instance.mainCamera.transform.position);

        // On a comma-decimal device the timeline's dot decimals still read as written.
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        try
        {
            // de-DE writes decimals with a comma. The pivot (0.25, 6.5, 0) must still come out of
            // the written timeline, and out of one that GenerateTimeline(true) produced under the
            // same culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            timeline.StartInitTimeline("{0|0.5|c|0.25|6.5|0|0|0|17}");
            EngineHost.Step(30);
            Near(new Vector3(0.25f, 6.5f, 0), ObjectInspectionCamera.instance.pivotPosition);
            timeline.StartInitTimeline(HistoryManager.GenerateTimeline(true));
            EngineHost.Step(30);
            Near(new Vector3(0.25f, 6.5f, 0), ObjectInspectionCamera.instance.pivotPosition);
        }
        finally
        {
            // The culture is restored even when an assertion fails, so later tests do not run
            // under de-DE.
            Thread.CurrentThread.CurrentCulture = culture;
        }
        // Replays the first frame without its camera record.
        timeline.StartInitTimeline("{0|0|d|Skull#bone~000101}{0|0|t|~000201}{0|0|s|Heart#organ~000002}");
        EngineHost.Step(2);

        // Show all keeps the parts the frame disables hidden; Refresh plays the timeline again.
        GUIFunctions.ShowAll(string.Empty);
        Assert.Equal("hidden", State(Part("Skull#bone~000101")));
        Assert.Equal("shown", State(Part("Biceps brachii left#muscle~000201")));
        timeline.Refresh();
        EngineHost.Step(2);
        Assert.Equal("faded", State(Part("Biceps brachii left#muscle~000201")));

        // A scene made with the tools, including the drawn copy of the duplicated deltoid.
        SelectionFunctions selection = SelectionFunctions.instance;
        // Hides the femur (000102), fades the deltoid (000203) and then multi-selects the Hand
        // group and the heart. Fading the deltoid also fades its copy.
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

        // The saved timeline is read back after an empty one has changed the scene. Every part's
        // state and colour, the selection order and the last selected part must all match.
        string saved = HistoryManager.GenerateTimeline(false);
        timeline.StartInitTimeline(string.Empty);
        EngineHost.Step(2);
        Assert.NotEqual(scene, Scene());
        timeline.StartInitTimeline(saved, false, false);
        EngineHost.Step(2);
        Assert.Equal(scene, Scene());
    }

    [Fact]
    public void SoundToggleShowsForAPartWithAClipPlaysItAndTurnsOffAtItsEnd()
    {
        StartModel();
        PronunciationManager voice = PronunciationManager.instance;
        // Sounds are looked up by object name, by a name with a suffix, and by ID. The file checks
        // separate a linked clip from one that exists.
        Assert.True(voice.DoesSoundExistForObject("Skull#bone~000101"));
        Assert.True(voice.DoesSoundExistForObject("Skull#bone~000101 coronalA"));
        Assert.False(voice.DoesSoundExistForObject("Aorta#vessel~000003"));
        Assert.True(voice.DoesSoundExistForID("000002"));
        Assert.True(voice.DoesSoundFileExistForObject("Femur left#bone~000102"));
        // Linked, but its clip is missing.
        Assert.True(voice.DoesSoundExistForID("000203"));
        Assert.False(voice.DoesSoundFileExistForObject("Deltoid#muscle~000203"));

        // The aorta, selected by the view, has no clip; the skull has one.
        AudioSource source = Main_VB.instance.mainCamera.GetComponent<AudioSource>();
        // transform.Find reaches the inactive Sound toggle, which GameObject.Find would not. It
        // starts hidden because the aorta has no clip.
        GameObject sound = GameObject.Find("ModelTools").transform.Find("Sound").gameObject;
        Assert.False(sound.activeSelf);
        ClickAt(ScreenOf("Skull#bone~000101"), 30);
        // The click plays the "blank" clip. The toggle is still on after 14 frames and turns off
        // by frame 16, when playback has ended. The deltoid, whose clip is missing, hides the
        // toggle again.
        Assert.True(EngineHost.Click(sound));
        Assert.True(source.isPlaying);
        Assert.Equal("blank", source.clip.name);
        EngineHost.Step(14);
        Assert.True(sound.GetComponent<ToggleBase>().isOn);
        EngineHost.Step(2);
        Assert.False(source.isPlaying);
        Assert.False(sound.GetComponent<ToggleBase>().isOn);
        ClickAt(ScreenOf("Deltoid#muscle~000203"), 30);
        Assert.False(sound.activeSelf);
    }
}
