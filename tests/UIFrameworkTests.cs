/*
 * Exercises the app's UI framework in the running engine: UIAnimator transitions and the curves
 * their links write into one shared clip, coroutine value animations and the banner, toggle and
 * button variants, custom layout groups and fitters, canvas scaling, screen-size events, the back
 * key and sample picking. Each test first launches the app with TestApp.Start so that UIAnimator,
 * DialogManager and the GUI exist. It then builds its own small canvas through UICanvas.Build, so
 * serialized fields are set before Awake, and drives it with EngineHost frame steps, clicks,
 * touches and keys. Place and Places turn laid-out rects into strings, so a whole layout is
 * compared in one assertion.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static StartScene;
using static UICanvas;
using static UnityEngine.EngineHost;

public class UIFrameworkTests
{
    /// <summary>
    /// The cast holds only for components on UI objects, whose transform is a RectTransform.
    /// </summary>
    static RectTransform R(Component c) { return (RectTransform)c.transform; }

    /// <summary>
    /// A laid-out child's left and top edges within its parent's top-left corner, and its size.
    /// </summary>
    static string Place(Transform t)
    {
        RectTransform r = (RectTransform)t;
        // Subtracts the pivot's share of the size from the anchored position and flips y so that
        // it grows downward. For example, pivot (0.5,0.5), anchoredPosition (60,-50) and size
        // 100x100 give "10,0 100x100".
        return (r.anchoredPosition.x - r.pivot.x * r.rect.width) + "," + (0f - r.anchoredPosition.y - (1 - r.pivot.y) * r.rect.height) + " " + r.rect.width + "x" + r.rect.height;
    }

    /// <summary>
    /// Joins Place for each direct child in sibling order; the Transform enumeration includes
    /// inactive children too.
    /// </summary>
    static string Places(Component group) { return string.Join(" | ", group.transform.Cast<Transform>().Select(Place)); }

    // The outgoing panel slides out in the first half of the clip and the box rises in the
    // second, with input blocked; then the end events, hiding and completion.
    [Fact]
    public void PanelTransitionPlaysBothHalvesThenCleansUp()
    {
        TestApp.Start();
        List<string> log = new List<string>();
        BasicUIAnimation panel = null;
        // Builds both sides as two-phase: the panel's Slide link moves x from 0 (in) to -400
        // (out), and the box moves y between -300 (out) and 20 (in).
        ContentBoxAnimation box = Build(() =>
        {
            panel = SlidingPanel<BasicUIAnimation>("Panel", log, ("m_IsTwoPhase", true));
            return Panel<ContentBoxAnimation>("Box", log, ("m_IsTwoPhase", true), ("inValue", 20f), ("outValue", -300f));
        });
        RectTransform slide = (RectTransform)R(panel).Find("Slide");
        UIAnimator.instance.onAnimationComplete.AddListener(() => log.Add("complete"));

        UIAnimator.instance.AnimateTransition(panel, box);
        // With two two-phase sides, the exit fills the first half of the clip (0:0 to 0.5:-400)
        // and the box's entry fills the second half (-300 at 0.5 to 20 at 1).
        Assert.Equal("0:0 0.5:-400", Keys(clip, "Panel/Slide", "m_AnchoredPosition.x"));
        Assert.Equal("0.5:-300 1:20", Keys(clip, "Box", "m_AnchoredPosition.y"));
        // The start events fire inside AnimateTransition, outgoing side first.
        Assert.Equal(new[] { "Panel Init", "Panel ExitStart", "Box Init", "Box EnterStart" }, log);
        // After nine frames the slide is partway out, the box still sits at -300 because its half
        // has not begun, input is blocked and no end event has fired.
        Step(9);
        Assert.True(slide.anchoredPosition.x < 0 && slide.anchoredPosition.x > -400);
        Assert.Equal(-300, R(box).anchoredPosition.y);
        Assert.False(GUIMisc.interactable);
        Assert.Equal(4, log.Count);

        Settle();
        Assert.Equal(-400, slide.anchoredPosition.x);
        Assert.Equal(20, R(box).anchoredPosition.y);
        // The end events run per side, ExitEnd then Done and EnterEnd then Done, and the
        // animator's completion comes last; the panel is left inactive.
        Assert.Equal(new[] { "Panel ExitEnd", "Panel Done", "Box EnterEnd", "Box Done", "complete" }, log.Skip(4));
        Assert.False(panel.gameObject.activeSelf);
        Assert.True(box.gameObject.activeSelf);

        // Reversed again midway: the cut transition neither hides the box brought back nor completes.
        log.Clear();
        // box-to-panel is started and, three frames in, cut by panel-to-box. Skip(8) passes over
        // the four start events of each call, leaving only the second call's end events.
        UIAnimator.instance.AnimateTransition(box, panel);
        Step(3);
        UIAnimator.instance.AnimateTransition(panel, box);
        Settle();
        Assert.Equal(new[] { "Panel ExitEnd", "Panel Done", "Box EnterEnd", "Box Done", "complete" }, log.Skip(8));
        Assert.False(panel.gameObject.activeSelf);
        Assert.True(box.gameObject.activeSelf);
    }

    // Alone, a two-phase panel takes the whole clip and keepActive keeps it shown; a parked
    // content box has nothing to animate, so it completes at once without blocking input.
    [Fact]
    public void OneSidedTransitionTakesTheWholeClipAndNothingToAnimateEndsAtOnce()
    {
        TestApp.Start();
        List<string> log = new List<string>();
        ContentBoxAnimation box = null;
        // Unlike the panel, the box is not two-phase; the panel is two-phase and has keepActive.
        BasicUIAnimation panel = Build(() =>
        {
            box = Panel<ContentBoxAnimation>("Box", log, ("inValue", 0f), ("outValue", -300f));
            return SlidingPanel<BasicUIAnimation>("Panel", log, ("m_IsTwoPhase", true), ("m_KeepActive", true));
        });
        UIAnimator.instance.onAnimationComplete.AddListener(() => log.Add("complete"));

        panel.Animate(false);
        // Animated alone, a two-phase panel's curve spans the whole clip from 0 to 1 rather than
        // half of it.
        Assert.Equal("0:0 1:-400", Keys(clip, "Panel/Slide", "m_AnchoredPosition.x"));
        Settle();
        // keepActive leaves the panel active after it has exited.
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(-400, ((RectTransform)R(panel).Find("Slide")).anchoredPosition.x);

        // Marks the box inactive and parks it at its out value, -300, before entering it.
        box.active = false;
        R(box).anchoredPosition = new Vector2(0, -300);
        log.Clear();
        box.Animate(true);
        // Entering from here writes no box curve and leaves input enabled. All five events,
        // completion included, fire inside the Animate call, and the box stays at -300.
        Assert.Equal("none", Keys(clip, "Box", "m_AnchoredPosition.y"));
        Assert.True(GUIMisc.interactable);
        Assert.Equal(new[] { "Box Init", "Box EnterStart", "Box EnterEnd", "Box Done", "complete" }, log);
        Assert.Equal(-300, R(box).anchoredPosition.y);
        // Exiting deactivates the box.
        box.Animate(false);
        Assert.False(box.gameObject.activeSelf);
    }

    // A reversed link swaps its values, the fullscreen link grows to the canvas and back, the
    // rotation link samples its turn, and the ignored branch is left out.
    [Fact]
    public void LinksWriteTheirCurvesAndTheIgnoredBranchIsLeftOut()
    {
        TestApp.Start();
        RectTransform image = null;
        // branchAttributes holds the branch links and attributes the shared spin link.
        UIAnimationIgnoreSingle panel = Build(() =>
        {
            UIAnimationIgnoreSingle p = Panel<UIAnimationIgnoreSingle>("Panel", new List<string>());
            UIAnimationLinkReversible fade = Link<UIAnimationLinkReversible>(Area("Fade", p.transform, 100, 100, typeof(CanvasGroup)), "CanvasGroup", "m_Alpha", 1, 0);
            // The fade runs alpha 1 (in) to 0 (out); reverse swaps them, so entering writes 1 down
            // to 0.
            fade.reverse = true;
            UIAnimationLink skipped = Link<UIAnimationLinkBase>(Area("Skipped", p.transform), "RectTransform", "m_AnchoredPosition.x", 0, 50);
            image = Area("Image", p.transform, 200, 100);
            image.anchoredPosition = new Vector2(10, 20);
            UIAnimationLink spin = Add<UIAnimationRotationLink>(Area("Spin", p.transform).gameObject, ("inValue", new Vector3(0, 0, 90)));
            Set(p, "branchAttributes", new List<UIAnimationLink> { fade, skipped, image.gameObject.AddComponent<UIAnimationLinkFullscreen>() });
            Set(p, "attributes", new List<UIAnimationLink> { spin });
            return p;
        });
        // With branch 1, the branch link at index 1, Skipped, writes no curve while the others do.
        panel.branch = 1;

        panel.Animate(true);
        Assert.Equal("0:1 1:0", Keys(clip, "Panel/Fade", "m_Alpha"));
        Assert.Equal("none", Keys(clip, "Panel/Skipped", "m_AnchoredPosition.x"));
        // The fullscreen link takes the image from x 10 to 512 and height 100 to 768, that is half
        // the width and the full height of the 1024x768 canvas. That canvas is the 2048x1536
        // screen at scale 2.
        Assert.Equal("0:10 1:512", Keys(clip, "Panel/Image", "m_AnchoredPosition.x"));
        Assert.Equal("0:100 1:768", Keys(clip, "Panel/Image", "m_SizeDelta.y"));
        Keyframe[] turn = GetCurve(clip, "Panel/Spin", "localRotation.z").keys;
        // The rotation link samples one key per frame over the one-second clip, both ends
        // included, hence frameRate + 1 keys. A 90° z turn moves the quaternion's z from 0 to
        // sin(45°), about 0.7071.
        Assert.Equal(clip.frameRate + 1, turn.Length);
        Assert.Equal(Mathf.Sin(45 * Mathf.Deg2Rad), turn.Last().value - turn[0].value, 4);
        Settle();
        Assert.Equal(new Vector2(1024, 768), image.rect.size);
        Assert.Equal(90, R(panel).Find("Spin").localEulerAngles.z, 2);

        panel.Animate(false);
        // Exiting writes the fullscreen keys in reverse, 512 back to 10, so settling restores
        // 200x100.
        Assert.Equal("0:512 1:10", Keys(clip, "Panel/Image", "m_AnchoredPosition.x"));
        Settle();
        Assert.Equal(new Vector2(200, 100), image.rect.size);
    }

    // Value animations report 0 to 1 (or back), end on the exact value and block input
    // meanwhile; the banner slides out by its width with the message and back.
    [Fact]
    public void CoroutineAnimationsReportProgressAndTheBannerShowsAMessage()
    {
        TestApp.Start();
        UIAnimator animator = UIAnimator.instance;
        List<float> values = new List<float>();
        bool done = false;
        // Input is blocked from the first step. Called with true, the progress runs from near 0 up
        // to exactly 1, and the end callback fires after that.
        animator.StartCoroutine(animator.CoroutineAnimation(values.Add, true, () => done = true));
        Assert.False(GUIMisc.interactable);
        Assert.True(RunUntil(() => done));
        Assert.True(GUIMisc.interactable);
        Assert.True(values[0] < 0.1f && values.Last() == 1);

        values.Clear();
        List<string> steps = new List<string>();
        IEnumerator Middle() { steps.Add("middle at " + values.Last() + " " + GUIMisc.interactable); yield return null; }
        // The reported values first fall from near 1 to 0. The middle routine then runs with input
        // still blocked, and a second pass rises back to exactly 1.
        animator.StartCoroutine(animator.AnimateWithMiddleStep(Middle(), (v, reverse) => values.Add(v)));
        Assert.True(RunUntil(() => GUIMisc.interactable));
        Assert.Equal(new[] { "middle at 0 False" }, steps);
        Assert.True(values[0] > 0.9f && values.Last() == 1);

        // The banner shows the message, is slid left by its own width 20 frames later and is back
        // at x 0 after 60 more.
        BannerMessageAnimator.instance.AnimateWithMessage("Saved");
        RectTransform rect = R(BannerMessageAnimator.instance);
        Assert.Equal("Saved", rect.GetComponentInChildren<Text>().text);
        Step(20);
        Assert.Equal(-rect.rect.width, rect.anchoredPosition.x);
        Step(60);
        Assert.Equal(0, rect.anchoredPosition.x);
    }

    // In a group a click turns one toggle on and the others off, the last one on stays on unless
    // switch-off is allowed; each shows its state by colour, sprite and underline quad.
    [Fact]
    public void ToggleGroupKeepsOneOnAndTogglesShowTheirState()
    {
        TestApp.Start();
        Sprite up = Sprite.Create(null, new Rect(), Vector2.zero), down = Sprite.Create(null, new Rect(), Vector2.zero);
        List<string> log = new List<string>();
        ToggleGroupOverride group = null;
        // Three 200-wide toggles share one group, with the first on; each logs its changes as
        // "name state".
        UnderlineToggle[] t = Build(() =>
        {
            group = Area("Tabs", gui, 600, 100).gameObject.AddComponent<ToggleGroupOverride>();
            return new[] { "One", "Two", "Six" }.Select((name, i) =>
            {
                RectTransform r = Area(name, group.transform, 200, 100, typeof(Image));
                UnderlinedText label = Area("Label", r, 200, 100).gameObject.AddComponent<UnderlinedText>();
                label.font = new Font("Arial");
                label.text = name;
                UnderlineToggle toggle = Add<UnderlineToggle>(r.gameObject, ("m_Group", group), ("m_IsOn", i == 0), ("upSprite", up), ("downSprite", down),
                    ("upColor", Color.white), ("downColor", Color.blue), ("textUpColor", Color.black), ("textDownColor", Color.white));
                toggle.onValueChanged.AddListener(on => log.Add(name + " " + on));
                return toggle;
            }).ToArray();
        });
        // Checks after a frame that only toggle 'on' is on (-1 means none), drawn with the down
        // sprite, blue and white text, while the others use the up sprite, white and black text.
        // Each three-letter label has 12 vertices, four per character, and the on one has 16 with
        // its underline quad.
        void Shown(int on)
        {
            Step();
            for (int i = 0; i < t.Length; i++)
            {
                UnderlinedText label = t[i].GetComponentInChildren<UnderlinedText>();
                Assert.Equal(i == on, t[i].isOn);
                Assert.Equal(i == on ? down : up, ((Image)t[i].targetGraphic).sprite);
                Assert.Equal(i == on ? Color.blue : Color.white, t[i].targetGraphic.color);
                Assert.Equal(i == on ? Color.white : Color.black, label.color);
                Assert.Equal(i == on ? 16 : 12, GetVertices(label).Count);
            }
        }
        Shown(0);

        // A click on Two turns One off and then Two on. A second click leaves it on but still logs
        // Two True. SetNoCallback on Six turns Two off and logs only Two False.
        Click(t[1].gameObject);
        Shown(1);
        Click(t[1].gameObject);
        Shown(1);
        t[2].SetNoCallback(true);
        Shown(2);
        Assert.Equal(new[] { "One False", "Two True", "Two True", "Two False" }, log);

        // With switch-off allowed, a click on the on toggle leaves none on.
        group.allowSwitchOff = true;
        Click(t[2].gameObject);
        Shown(-1);
        Assert.False(group.AnyTogglesOn());
        t[0].isOn = true;
        Assert.Same(t[0], group.ActiveToggles().Single());
        group.allowSwitchOff = false;
        // SetAllTogglesOff clears every toggle even with allowSwitchOff false, and leaves that
        // flag false.
        group.SetAllTogglesOff();
        Shown(-1);
        Assert.False(group.allowSwitchOff);

        // Moved to another group at runtime: the new group hears it is on, the old one lets it go.
        ToggleGroupOverride other = Area("Other", gui).gameObject.AddComponent<ToggleGroupOverride>();
        // Two joins the new group and goes on; when One joins while on, Two goes off. A click on
        // Six in the old group then leaves One on, since One no longer belongs there.
        t[0].isOn = true;
        t[1].group = other;
        t[1].isOn = true;
        t[0].group = other;
        Assert.Same(t[0], other.ActiveToggles().Single());
        Click(t[2].gameObject);
        Assert.True(t[0].isOn && t[2].isOn);
    }

    // The override fades its mark (a bold text follows it), the sound toggle only turns on and
    // calls back even unchanged, the text toggle shows localized text, the alternate one tints a
    // disabled toggle that is on in its own colour.
    [Fact]
    public void ToggleKindsShowTheirStateTheirOwnWay()
    {
        TestApp.Start();
        Image mark = null;
        ToggleBoldText bold = null;
        SoundButtonToggle sound = null;
        TextChangeToggle words = null;
        AlternateDisabledColorToggle alt = Build(() =>
        {
            mark = Area("Mark", Area("Check", gui), 20, 20, typeof(Image)).GetComponent<Image>();
            bold = Area("Bold", gui, 100, 100, typeof(ToggleBoldText)).GetComponent<ToggleBoldText>();
            // The ToggleOverride on Check draws Mark as its graphic, and its value event bolds the
            // Bold text.
            Add<ToggleOverride>(mark.transform.parent.gameObject, ("graphic", mark)).onValueChanged.AddListener(bold.ToggleBold);
            sound = Add<SoundButtonToggle>(Area("Sound", gui, 100, 100, typeof(Image)).gameObject, ("downColor", Color.red));
            Text label = MakeText("Label", Area("Words", gui));
            words = Add<TextChangeToggle>(label.transform.parent.gameObject, ("targetText", label), ("upText", "yes"), ("downText", "no"));
            return Add<AlternateDisabledColorToggle>(Area("Alt", gui, 100, 100, typeof(Image)).gameObject, ("m_IsOn", true), ("m_AltDisabledColor", Color.green));
        });
        int calls = 0;
        sound.onValueChanged.AddListener(on => calls++);
        Step();

        // Off, the mark's cross-fade alpha is 0; a click fades it to 1 and makes the text bold.
        Assert.Equal(0, GetCrossFadeColor(mark).a);
        Click(mark.transform.parent.gameObject);
        Assert.Equal(1, GetCrossFadeColor(mark).a);
        Assert.Equal(FontStyle.Bold, bold.fontStyle);

        // Two clicks leave the sound toggle on in its red down colour, and both call back.
        Click(sound.gameObject);
        Click(sound.gameObject);
        Assert.True(sound.isOn);
        Assert.Equal(Color.red, sound.targetGraphic.color);
        Assert.Equal(2, calls);

        // upText "yes" and downText "no" are shown localized, as Yes and No.
        Assert.Equal("Yes", words.GetComponentInChildren<Text>().text);
        Click(words.gameObject);
        Assert.Equal("No", words.GetComponentInChildren<Text>().text);

        // Disabled while on, the toggle shows its alternate green; off, the standard disabled
        // colour.
        alt.interactable = false;
        Assert.Equal(Color.green, GetCrossFadeColor(alt.targetGraphic));
        alt.isOn = false;
        Assert.Equal(alt.colors.disabledColor, GetCrossFadeColor(alt.targetGraphic));
    }

    // Buttons tint their label or extra graphics with their own; localized texts show their
    // keys' strings.
    [Fact]
    public void ButtonsTintTheirExtraGraphicsAndTextsAreLocalized()
    {
        TestApp.Start();
        Image extra = null;
        LocalizedText localized = null;
        ButtonWithText withText = Build(() =>
        {
            extra = Area("Extra", Area("Multi", gui, 100, 100, typeof(Image)), 10, 10, typeof(Image)).GetComponent<Image>();
            Add<ButtonWithMultipleGraphics>(extra.transform.parent.gameObject, ("altGraphics", new Graphic[] { extra }));
            localized = Area("Localized", gui, 100, 100, typeof(LocalizedText)).GetComponent<LocalizedText>();
            Set(localized, "m_Text", "quit_msg");
            return MakeText("Label", Area("With Text", gui, 100, 100, typeof(Image))).transform.parent.gameObject.AddComponent<ButtonWithText>();
        });
        Text label = withText.GetComponentInChildren<Text>();
        Color disabled = withText.colors.disabledColor;

        // The label follows the button's colour block: normal after a click and disabled once the
        // button is not interactable, like the target graphic. The extra graphic of the
        // multi-graphic button is tinted the same way.
        Assert.True(Click(withText.gameObject));
        Assert.Equal(withText.colors.normalColor, GetCrossFadeColor(label));
        withText.interactable = false;
        Assert.Equal(disabled, GetCrossFadeColor(label));
        Assert.Equal(disabled, GetCrossFadeColor(withText.targetGraphic));
        extra.GetComponentInParent<Button>().interactable = false;
        Assert.Equal(disabled, GetCrossFadeColor(extra));

        // The key quit_msg shows its string, and setting the key "yes" shows Yes.
        Assert.Equal("Do you want to quit?", localized.text);
        localized.text = "yes";
        Assert.Equal("Yes", localized.text);
    }

    // A swipe toggle flips on a fast, long swipe that starts on it, toward its other state.
    [Fact]
    public void SwipeToggleFlipsOnALongSwipeTowardItsOtherState()
    {
        TestApp.Start();
        SwipeToggle toggle = Build(() => Add<SwipeToggle>(Area("Swipe", gui, 200, 100).gameObject,
            ("swipeLeftTogglesOn", true), ("swipeContainers", new RectTransform[0])));
        // A touch begins at fromX and ends at toX one frame later, both at y 768, and then all
        // touches are lifted.
        void Swipe(float fromX, float toX)
        {
            SetTouches(new Touch { position = new Vector2(fromX, 768), phase = TouchPhase.Began });
            Step();
            SetTouches(new Touch { position = new Vector2(toX, 768), phase = TouchPhase.Ended });
            Step();
            SetTouches();
            Step();
        }

        // swipeLeftTogglesOn is set: a right swipe from off changes nothing and a 424-pixel left
        // swipe turns the toggle on. A 176 right swipe and one starting at 1300, off the toggle,
        // leave it on, while a 376 right swipe from 1024 turns it off.
        Swipe(1024, 1400);
        Assert.False(toggle.isOn);
        Swipe(1024, 600);
        Assert.True(toggle.isOn);
        Swipe(1024, 1200);
        Swipe(1300, 1700);
        Assert.True(toggle.isOn);
        Swipe(1024, 1400);
        Assert.False(toggle.isOn);
    }

    // Groups place children in the layout pass: wrapped rows stacking upward, a thumbnail as
    // wide as the height gives, reversed order, and rows whose height follows the width.
    [Fact]
    public void LayoutGroupsPlaceTheirChildren()
    {
        TestApp.Start();
        Component[] groups = Build(() =>
        {
            RectTransform stack = Area("Stack", gui, 300, 100);
            for (int i = 0; i < 5; i++) Child("S" + i, stack, 100, 20);
            RectTransform thumbs = Area("Thumbs", gui, 400, 100);
            RectTransform thumb = Child("Thumb", thumbs, 0, 80);
            Child("Name", thumbs, 50, 30);
            RectTransform reverse = Area("Reverse", gui, 400, 50);
            for (int i = 0; i < 3; i++) Child("R" + i, reverse, 50, 50);
            RectTransform rows = Area("Rows", gui, 400, 10);
            for (int i = 0; i < 3; i++) Child("H" + i, rows, 10, 10);
            return new Component[]
            {
                Add<StackingHorizontalLayoutGroup>(stack.gameObject, ("m_MinChildSize", 100f), ("m_Spacing", new Vector2(10, 10))),
                Add<ThumbnailLayoutGroup>(thumbs.gameObject, ("m_Padding", new RectOffset(0, 0, 10, 10)), ("m_Spacing", 10f), ("m_ChildForceExpandWidth", false),
                    ("m_ChildForceExpandHeight", false), ("m_AspectMode", ThumbnailLayoutGroup.AspectMode.HeightControlsWidth), ("m_AspectRatio", 1.5f), ("m_ThumbnailObject", thumb)),
                Add<ReverseHorizontalLayoutGroup>(reverse.gameObject, ("m_Spacing", 10f), ("m_ChildForceExpandWidth", false)),
                Add<LayoutHeightBasedOnWidth>(rows.gameObject, ("m_Spacing", 10f), ("m_Resize", true), ("m_BaseHeight", 100f), ("m_BaseWidth", 200f), ("m_ScaleFactor", 0.5f)),
            };
        });
        // The layout pass runs in this frame step.
        Step();

        // Five children with a minimum of 100 and spacing 10 fit two per 300-wide row, each
        // (300-10)/2 = 145 wide. Rows are 100 high and 110 apart and stack upward from y 0, so the
        // last two sit at 0, the middle two at -110 and the first child alone at -220.
        Assert.Equal("0,-220 145x100 | 0,-110 145x100 | 155,-110 145x100 | 0,0 145x100 | 155,0 145x100", Places(groups[0]));
        // Padding of 10 top and bottom leaves 80 of height, and with ratio 1.5 the thumbnail
        // becomes 120 wide. It is placed after Name at 50 + 10 = 60.
        Assert.Equal("60,10 120x80 | 0,10 50x30", Places(groups[1]));
        // Three 50-wide children 10 apart run right to left, the first at 120 and the last at 0.
        Assert.Equal("120,0 50x50 | 60,0 50x50 | 0,0 50x50", Places(groups[2]));
        // Each row is 400 wide and 150 high, placed 160 apart downward. With m_Resize the group
        // grows to 3×150 + 2×10 = 470.
        Assert.Equal("0,0 400x150 | 0,160 400x150 | 0,320 400x150", Places(groups[3]));
        Assert.Equal(470, R(groups[3]).rect.height);

        // Without the aspect mode the thumbnail keeps its own width; a stretched reversed row starts at its left padding.
        groups[1].transform.Find("Thumb").GetComponent<LayoutElement>().preferredWidth = 70;
        ((ThumbnailLayoutGroup)groups[1]).aspectMode = ThumbnailLayoutGroup.AspectMode.None;
        ((ReverseHorizontalLayoutGroup)groups[2]).padding = new RectOffset(10, 40, 0, 0);
        ((ReverseHorizontalLayoutGroup)groups[2]).childForceExpandWidth = true;
        Step();
        // With no aspect mode the thumbnail keeps its preferred width of 70.
        Assert.Equal("60,10 70x80 | 0,10 50x30", Places(groups[1]));
        // With padding 10 left and 40 right, three children share 400 − 50 − 20 = 330, so each is
        // 110. The last child sits at the left padding, 10, and the first at 250.
        Assert.Equal("250,0 110x50 | 130,0 110x50 | 10,0 110x50", Places(groups[2]));
    }

    // Fitters size a rect to its children (to a depth), to another object, scroll contents to
    // their layout, a scroll view to its content (to a maximum); the scrollbar shows while scrolling.
    [Fact]
    public void FittersSizeTheirObjectsAndTheScrollbarFadesAfterScrolling()
    {
        TestApp.Start();
        ResizeToFitChildren fit = null;
        RectTransform fitted = null;
        ScrollRectMatchContentSize match = null;
        FadingScrollbar bar = null;
        ScrollRectResizeContent scroll = Build(() =>
        {
            RectTransform a = Area("A", Area("Fit", gui, 200, 10), 200, 40);
            a.anchoredPosition = new Vector2(0, -10);
            Area("Deeper", a);
            Child("B", a.parent, 0, 30).anchoredPosition = new Vector2(0, -5);
            Area("Hidden", a.parent).gameObject.SetActive(false);
            fit = Add<ResizeToFitChildren>(a.parent.gameObject, ("m_sizeDelta", 7f));

            RectTransform target = Child("Target", gui, 300, 50);
            Add<LayoutElement>(target.gameObject, ("m_MinHeight", 20f));
            fitted = Area("Fitted", gui);
            Add<OtherObjectContentSizeFitter>(fitted.gameObject, ("target", target), ("m_sizeDelta", new Vector2(10, 4)),
                ("m_HorizontalFit", ContentSizeFitter.FitMode.PreferredSize), ("m_VerticalFit", ContentSizeFitter.FitMode.MinSize));

            GameObject m = Area("Match", gui).gameObject;
            match = Add<ScrollRectMatchContentSize>(m, ("m_Content", Child("Content", m.transform, 300, 600)), ("m_MaxSize", new Vector2(500, 250)),
                ("m_VerticalFit", ContentSizeFitter.FitMode.PreferredSize));
            Add<ContentSizeFitter>(m, ("m_HorizontalFit", ContentSizeFitter.FitMode.PreferredSize), ("m_VerticalFit", ContentSizeFitter.FitMode.PreferredSize));

            GameObject s = Area("Scroll", gui, 300, 200).gameObject;
            RectTransform b = Area("Bar", s.transform, 20, 200, typeof(Image));
            bar = Add<FadingScrollbar>(b.gameObject, ("m_Direction", Scrollbar.Direction.BottomToTop), ("m_HandleRect", Area("Handle", b, 20, 20, typeof(Image))));
            return Add<ScrollRectResizeContent>(s, ("m_Content", Child("Content", s.transform, 300, 600)), ("m_Horizontal", false),
                ("m_VerticalScrollbar", bar), ("m_VerticalFit", ContentSizeFitter.FitMode.PreferredSize), ("m_UseFader", true));
        });
        Step();

        // Counts m_sizeDelta 7, A's offset 10 and height 40, and B's offset 5 and height 30, for
        // 92; Deeper and the inactive Hidden are not counted.
        Assert.Equal(7 + 10 + 40 + 5 + 30, R(fit).rect.height);
        // With maxDepth −1, Deeper's 100 is counted as well, giving 192.
        fit.maxDepth = -1;
        Step();
        Assert.Equal(7 + 10 + 40 + 100 + 5 + 30, R(fit).rect.height);
        // Fitted takes Target's preferred width 300 and minimum height 20, plus (10,4), which
        // gives 310x24.
        Assert.Equal(new Vector2(310, 24), fitted.rect.size);
        // The view follows its 300x600 content but m_MaxSize caps the height at 250; the contents
        // keep 600.
        Assert.Equal(new Vector2(300, 250), R(match).rect.size);
        Assert.Equal(600, match.content.rect.height);
        Assert.Equal(600, scroll.content.rect.height);
        // After 31 frames without scrolling the handle has faded out. A drag shows it at once, it
        // is still shown 20 frames later, and 11 more frames fade it again.
        Step(31);
        Image handle = bar.handleRect.GetComponent<Image>();
        Assert.Equal(0, GetCrossFadeColor(handle).a);
        Drag(scroll, new Vector2(0, 100));
        Step();
        Assert.Equal(1, GetCrossFadeColor(handle).a);
        Step(20);
        Assert.Equal(1, GetCrossFadeColor(bar.targetGraphic).a);
        Step(11);
        Assert.Equal(0, GetCrossFadeColor(handle).a);
    }

    // The canvas scale follows the screen and device; on phones the bars take the canvas
    // height; the initializer runs its init (here the height resizer) once and goes.
    [Fact]
    public void CanvasScaleFollowsScreenAndDeviceAndBarsFillThePhoneCanvas()
    {
        TestApp.Start();
        // Each case gives width, height, dpi and the scale expected from the phone, large phone
        // and small phone factors, or 1 and 2 for the two tablets.
        foreach (var (w, h, dpi, scale) in new[] { (1334, 750, 326f, 1.5f), (2436, 1125, 458f, 2.5f), (960, 640, 326f, 1f), (1024, 768, 132f, 1f), (2048, 1536, 264f, 2f) })
        {
            SetScreen(w, h, dpi);
            RectTransform bar = null, column = null;
            UIAnimationLinkBase link = null;
            GameObject canvas = Build(() =>
            {
                GameObject c = Make("Canvas", null, typeof(RectTransform), typeof(Canvas));
                Add<ScaleFactor>(c, ("phoneScaleFactor", 1.5f), ("largePhoneScaleFactor", 2.5f), ("smallPhoneScaleFactor", 1f));
                bar = Area("Bar", c.transform, 100, 300);
                link = Link<UIAnimationLinkBase>(bar, "RectTransform", "m_AnchoredPosition.y", 0, -300);
                Add<RightBarResizer>(bar.gameObject, ("rects", new[] { bar }), ("animLinks", new[] { link }));
                column = Area("Column", c.transform);
                UnityEvent init = new UnityEvent();
                init.AddListener(column.gameObject.AddComponent<ScreenHeightResizer>().OnResize);
                Add<UIInitializer>(c, ("init", init));
                return c;
            });
            Assert.Equal(scale, ScaleFactor.scale);
            Assert.Equal(new Vector2(w, h) / scale, ScaleFactor.canvasSize);
            // Above 300 dpi the bar takes the canvas height h/scale, for example 750/1.5 = 500. It
            // is then centred down by half of that, −250, and its link's in value becomes the
            // height; otherwise it keeps 300, 0 and 0.
            bool phone = dpi > 300;
            Assert.Equal(phone ? h / scale : 300, bar.rect.height);
            Assert.Equal(phone ? -h / scale / 2 : 0, bar.anchoredPosition.y);
            Assert.Equal(phone ? h / scale : 0, link.currIn);
            // Two frames later the initializer has run ScreenHeightResizer, which sizes the column
            // to the canvas height, and has removed itself.
            Step(2);
            Assert.Equal(h / scale, column.rect.height);
            Assert.Null(canvas.GetComponent<UIInitializer>());
        }
    }

    // A size change reaches the handlers with the old width: quiz padding follows the height,
    // the hidden list resets its texts when shown, only the full-screen gate passes. Phones: height only.
    [Fact]
    public void ScreenSizeChangeReachesTheHandlersWithTheOldWidth()
    {
        TestApp.Start();
        GameObject list = GameObject.Find("Home/Assets/Content");
        List<float> widths = new List<float>();
        int passed = 0;
        UnityEvent pass = new UnityEvent();
        pass.AddListener(() => passed++);
        // The app's screen manager has already reported the start's size, as a change from -1.
        ScreenAspectManager aspect = ScreenAspectManager.instance;
        aspect.screenSizeChanged.AddListener(widths.Add);
        Build(() =>
        {
            GameObject g = Make("Gates", gui, typeof(RectTransform));
            // Both gates share one callback and are triggered on every size change; only the first
            // has gateClosedInSplitScreen.
            BasicSplitScreenEventGate open = Add<BasicSplitScreenEventGate>(g, ("gateClosedInSplitScreen", true), ("callback", pass));
            BasicSplitScreenEventGate shut = Add<BasicSplitScreenEventGate>(Area("Gate", g.transform).gameObject, ("callback", pass));
            aspect.screenSizeChanged.AddListener(w => { open.OnEventTriggered(); shut.OnEventTriggered(); });
            return open;
        });
        Step();
        int quizRows = DataLoader.instance.GetTopics(DataLoader.Orderings.Quiz).Count;
        Text rowText = list.GetComponentInChildren<AssetsScrollElement>().GetText();
        Assert.True(rowText.resizeTextForBestFit);

        list.SetActive(false);
        rowText.resizeTextForBestFit = false;
        // Going portrait on a tablet adds two quiz topics. The hidden list's text is left alone
        // and regains best fit only when the list is shown again.
        SetScreen(1536, 2048, 264);
        Step();
        Assert.Equal(quizRows + 2, DataLoader.instance.GetTopics(DataLoader.Orderings.Quiz).Count);
        Assert.False(rowText.resizeTextForBestFit);
        list.SetActive(true);
        Assert.True(rowText.resizeTextForBestFit);

        // A width change on a phone is not reported.
        SetScreen(1334, 750, 326);
        Step();
        SetScreen(1300, 750, 326);
        Step();
        // Each reported change carries the old width: 2048 for the portrait change and 1536 for
        // the move to the phone. passed is 2, one per reported change.
        Assert.Equal(new[] { 2048f, 1536 }, widths);
        Assert.Equal(2, passed);
    }

    // The back key runs the newest back function (at start the onboarding's) without removing
    // it; a dialog that cannot be cancelled takes it and stays; with none it asks to quit, and only
    // the localized yes quits.
    [Fact]
    public void BackKeyRunsTheTopFunctionOrAsksToQuit()
    {
        // The back-function stack is static, so what earlier tests left is cleared before the app
        // registers its own.
        ClearBackFunctions();
        TestApp.Start();
        void Back() { PressKey(KeyCode.Escape); Step(); }
        void Answer(string label) { Click(GameObject.Find("Buttons").GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>().text == label).gameObject); }
        // The first back runs the onboarding's function and closes it. The next runs the register
        // dialog's, which stays until its first button is clicked.
        Back();
        Assert.Null(GameObject.Find("Onboarding"));
        Back();
        Assert.Equal("Enter your email address to receive news and updates.", GameObject.Find("Message").GetComponent<Text>().text);
        Click(GameObject.Find("Buttons").GetComponentInChildren<Button>().gameObject);
        ClearBackFunctions();
        List<string> ran = new List<string>();
        Action a = () => ran.Add("a"), b = () => ran.Add("b");
        GUIMisc.RegisterBackFunction(a);
        GUIMisc.RegisterBackFunction(b);
        GUIMisc.RegisterBackFunction(b);
        // Registering b twice leaves a single b on top. Back runs b without popping it, twice; a
        // pop exposes a, and a second pop empties the stack.
        Back();
        Back();
        GUIMisc.ClearBackFunction();
        Back();
        GUIMisc.ClearBackFunction();
        GUIMisc.interactable = false;
        // With input blocked, back does nothing and no quit dialog appears.
        Back();
        Assert.Equal(new[] { "b", "b", "a" }, ran);
        Assert.False(DialogManager.instance.isShowing);

        GUIMisc.interactable = true;
        // With the stack empty, back asks to quit. No closes the dialog, the next back reopens it
        // and the one after closes it, all without quitting; only Yes sets quitRequested.
        Back();
        Assert.Equal("Do you want to quit?", GameObject.Find("Message").GetComponent<Text>().text);
        Answer("No");
        Back();
        Back();
        Assert.False(DialogManager.instance.isShowing);
        Assert.False(quitRequested);
        Back();
        Answer("Yes");
        Assert.True(quitRequested);

        MoveMouse(new Vector2(-50, -50));
        // CheckTouch is false with the mouse off screen and true over an Image in the GUI.
        Assert.False(GUIMisc.CheckTouch());
        MoveMouse(R(Area("Spot", gui, 10, 10, typeof(Image))).position);
        Assert.True(GUIMisc.CheckTouch());
    }

    // Samples pick the object and world point under a finger and show their texts.
    [Fact]
    public void SamplesPickWhatIsUnderTheFinger()
    {
        TestApp.Start();
        GameObject ball = Part("Ball", null, "bone", new Vector3(0, 5, -10), Vector3.one).gameObject;
        ball.AddComponent<Collider>();
        BasicSample sample = Add<BasicSample>(Make("Sample", null), ("helpText", "Drag the ball"), ("statusText", "Ready"));
        GameObject taps = Make("Taps", null, typeof(ShowTapsGenerator));
        Step();

        Vector2 screen = Camera.main.WorldToScreenPoint(ball.transform.position);
        // PickObject returns the collider's object under the ball's screen point and null at the
        // corner.
        Assert.Same(ball, SampleBase.PickObject(screen));
        Assert.Null(SampleBase.PickObject(Vector2.zero));
        Vector3 world = SampleBase.GetWorldPos(Camera.main.WorldToScreenPoint(new Vector3(2, 3, 0)));
        // GetWorldPos maps a screen point back to (2,3,0) within 0.001.
        Assert.True((world - new Vector3(2, 3, 0)).magnitude < 0.001f);
        Assert.Equal("Drag the ball", sample.UI.helpText);
        Assert.Equal("Ready", sample.UI.StatusText);
        // After one frame the ShowTapsGenerator component is gone from its object.
        Assert.Null(taps.GetComponent<ShowTapsGenerator>());
    }
}
