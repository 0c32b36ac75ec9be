/*
 * Runs xunit tests against the app's viewer screen through TestApp and EngineHost. The tests tap
 * controls, press keys and replay touches, then read the viewer's private members, PlayerPrefs,
 * host-recorded calls and written files. Each action helper ends with Settle, so the next
 * assertion sees the app after that action has played out. Every test calls Start first, which
 * declines the register dialog before anything else happens. Most tests then open a course chapter
 * by its index, using the same steps as a tap on its row.
 */
using System;
using System.Buffers.Binary;
using System.IO;
using System.Linq;
using AssetList;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestApp;

public class ViewerTests
{
    static AssetViewerManager viewer { get { return AssetViewerManager.instance; } }

    /// <summary>
    /// Looks up the viewer member with this name through EngineHost.Get and casts it to T; a member
    /// of another type throws InvalidCastException.
    /// </summary>
    static T Field<T>(string name) { return (T)EngineHost.Get(viewer, name); }

    static string title { get { return Field<Text>("title").text; } }

    static string description { get { return Field<Text>("content").text; } }

    /// <summary>
    /// The name of the object SelectionFunctions selected last, which the tests compare against
    /// part names in the scene.
    /// </summary>
    static string selected { get { return SelectionFunctions.instance.lastSelectedObject.name; } }

    /// <summary>
    /// Because &lt;&lt; binds tighter than |, this is (1 &lt;&lt; layer) | 1, the named layer's bit
    /// plus bit 0, the Default layer; for example, layer 8 gives 256 | 1 = 257.
    /// </summary>
    static int Mask(string layer) { return 1 << LayerMask.NameToLayer(layer) | 1; }

    /// <summary>
    /// Whether the object at the path shows (GameObject.Find finds active objects only).
    /// </summary>
    static bool Shown(string path) { return GameObject.Find(path) != null; }

    static void Press(GameObject target)
    {
        // The assertion fails the test if EngineHost reports the click did not land.
        Assert.True(EngineHost.Click(target));
        Settle();
    }

    static void Press(string path) { Press(GameObject.Find(path)); }

    static void Next() { Press(Field<Button>("nextButton").gameObject); }

    /// <summary>
    /// Sends Escape as the back key, which runs whatever back function the app last registered,
    /// such as the one Open registers.
    /// </summary>
    static void Back()
    {
        EngineHost.PressKey(KeyCode.Escape);
        Settle();
    }

    static void Answer(string label)
    {
        // Single throws unless exactly one button label in the open dialog matches, so this also
        // checks that the dialog is up.
        Press(GameObject.Find("Dialog/Panel/Buttons").GetComponentsInChildren<Text>().Single(t => t.text == label).gameObject);
    }

    /// <summary>
    /// Starts the app and declines the register dialog.
    /// </summary>
    static void Start(string dataPath = null)
    {
        // The call is qualified with TestApp because an unqualified Start here would bind to this
        // overload and recurse.
        TestApp.Start(dataPath);
        Answer("Don't ask again");
    }

    /// <summary>
    /// Opens the course's chapter at index as its row in the course list does.
    /// </summary>
    static void Open(int index)
    {
        // Throws InvalidCastException if the topic at this index in the Course ordering is not a
        // Chapter.
        Chapter chapter = (Chapter)DataLoader.instance.GetTopics(DataLoader.Orderings.Course)[index];
        // The chapter's Execute coroutine runs on the viewer. Its callback animates from home to
        // the chapter's target and registers the chapter's back behaviour, which Back later calls.
        viewer.StartCoroutine(chapter.Execute(() =>
        {
            UIAnimator.instance.AnimateTransition("home", chapter.animTarget);
            GUIMisc.RegisterBackFunction(chapter.BackButtonFunctionality);
        }));
        Settle();
    }

    static (int, int) PngSize(string path)
    {
        byte[] b = File.ReadAllBytes(path);
        // A PNG starts with an 8-byte signature, a 4-byte chunk length and the 4-byte IHDR type,
        // so the big-endian width and height sit at offsets 16 and 20.
        return (BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(20)));
    }

    static void Swipe(float fromX, float toX)
    {
        // Sends one touch frame for each phase at height 700: began at fromX, then moved and ended
        // at toX. Swipe(1800, 300) therefore drags 1500 pixels leftward.
        foreach (var (x, phase) in new[] { (fromX, TouchPhase.Began), (toX, TouchPhase.Moved), (toX, TouchPhase.Ended) })
        {
            EngineHost.SetTouches(new Touch { position = new Vector2(x, 700), phase = phase });
            EngineHost.Step();
        }
        // Clears the touches so that later frames see no finger down.
        EngineHost.SetTouches();
        Settle();
    }

    [Fact]
    public void TappedChapterOpensThenButtonsAndSwipesMoveThroughTheSections()
    {
        Start();
        // Before any chapter, a swipe either way on the home screen moves nothing.
        Swipe(1800, 300);
        Swipe(300, 1800);
        Assert.True(Shown("Home"));
        // The row is found by its label text, and the label's parent, the row itself, is pressed.
        Press(GameObject.Find("Home/Assets/Content").GetComponentsInChildren<Text>().First(t => t.text == "Bones of the Body").transform.parent.gameObject);
        Assert.Equal("Bones of the Body", title);
        Assert.Equal("The skeleton is the framework of bones that supports the body.\nAn adult has 206 bones.", description);
        ToggleBase favorite = Field<ToggleBase>("favoriteButton");
        // On the first chapter the favorite toggle starts off and the previous button is disabled;
        // either one being true fails the test.
        Assert.False(favorite.isOn || Field<Button>("prevButton").interactable);
        Assert.True(Shown("Viewer/landmarkViewer"));

        Next();
        Assert.Equal("Skeleton Chart", title);
        Assert.True(Shown("Viewer/imageViewer") && !Shown("Viewer/landmarkViewer"));
        Press("Viewer Info/Right Bar/Main Buttons/Tools");
        // Marks Skeleton Chart as a favorite and leaves the tools menu open, so the next steps
        // check that both are tied to this chapter.
        Press(favorite.gameObject);

        // After the section's last chapter: the section-complete panel with the section's quiz.
        Next();
        Assert.False(Shown("Viewer Info/Title") || Shown("Viewer Info/Description"));
        Assert.True(Shown("Viewer Info/Section Complete/To Quiz") && Shown("Viewer Info/Section Complete/To Checklist"));
        Press("Viewer Info/Section Complete/To Next Chapter");
        Assert.Equal("How Bones Grow", title);
        Assert.True(Shown("Viewer Info/Title") && !Shown("Viewer Info/Section Complete"));
        // On the next chapter the favorite shows off and the tools menu is closed, while the check
        // at 128 finds the favorite on again for Skeleton Chart.
        Assert.False(favorite.isOn || Shown("Viewer Info/Right Bar/Tools Menu"));

        // A swipe to the left goes back, over the section's header.
        Swipe(1800, 300);
        Assert.Equal("Skeleton Chart", title);
        Swipe(300, 1800);
        Assert.True(Shown("Viewer Info/Section Complete"));
        Swipe(1800, 300);
        Assert.True(Shown("Viewer Info/Title") && favorite.isOn);
        Assert.Equal("Skeleton Chart", title);

        Back();
        Assert.False(Shown("Viewer/imageViewer") || Shown("Viewer Info"));
        // Back home, a swipe no longer moves the viewer.
        Swipe(300, 1800);
        Assert.True(Shown("Home") && !Shown("Viewer Info"));
    }

    [Fact]
    public void SectionsWithoutQuizAndTheCourseEndLeaveTheirButtonsOut()
    {
        Start();
        // The chapter at index 10 ends a section that has no quiz, so one Next reaches the
        // section-complete panel.
        Open(10);
        Next();
        Assert.False(Shown("Viewer Info/Section Complete/To Quiz"));
        Assert.True(Shown("Viewer Info/Section Complete/To Next Chapter"));
        Back();

        // Index 16 is the course's last chapter: the panel offers the quiz, there is no next
        // chapter and the next button is disabled.
        Open(16);
        Next();
        Assert.True(Shown("Viewer Info/Section Complete/To Quiz"));
        Assert.False(Shown("Viewer Info/Section Complete/To Next Chapter"));
        Assert.False(Field<Button>("nextButton").interactable);
    }

    [Fact]
    public void RatePromptComesOnTheFifthChangeAndItsAnswersActAsWritten()
    {
        Start();
        // Primes both counters just below the prompt, so a few section changes bring up the rate
        // dialog.
        PlayerPrefs.SetInt("_RateCounterAppOpen", 4);
        PlayerPrefs.SetInt("_RateCounter", 3);
        Open(1);
        Next();
        Assert.False(DialogManager.instance.isShowing);
        Next();
        Next();
        Assert.Equal("Enjoying the app?", GameObject.Find("Dialog/Panel/Title").GetComponent<Text>().text);

        // Closing it with the back key starts the count again.
        Back();
        Assert.Equal(0, PlayerPrefs.GetInt("_RateCounter", -1));
        // With the counter at 4, a single Next is enough to bring the prompt up again for the
        // answer below.
        PlayerPrefs.SetInt("_RateCounter", 4);
        Next();
        Answer("Yes, rate it");
        Assert.StartsWith("market://details?id=", EngineHost.lastOpenedUrl);
        // Choosing to rate deletes both counter keys.
        Assert.False(PlayerPrefs.HasKey("_RateCounter") || PlayerPrefs.HasKey("_RateCounterAppOpen"));

        // Even with both counters restored to 4, no prompt follows a rating.
        PlayerPrefs.SetInt("_RateCounterAppOpen", 4);
        PlayerPrefs.SetInt("_RateCounter", 4);
        Next();
        Next();
        Assert.False(DialogManager.instance.isShowing);
    }

    [Fact]
    public void ViewsLoadSceneGenderTimelineAndLinksThenImageAndMovieShowTheirs()
    {
        Start();
        Open(1);
        // This chapter's view shows only the male layer plus Default.
        Assert.Equal(Mask("MaleLayer"), Main_VB.instance.mainCamera.cullingMask);
        Assert.Equal("Skull#bone~000101", selected);
        Text[] links = Field<ToggleGroupOverride>("linkBox").GetComponentsInChildren<Text>();
        // Link labels carry a bullet prefix, one per linked part.
        Assert.Equal(new[] { "● Skull", "● Femurs" }, links.Select(t => t.text));
        Press(links[0].gameObject);
        Assert.Equal("The skull protects the brain.", description);
        Press(links[1].gameObject);
        Assert.Equal("Femur left#bone~000102", selected);
        // Turning the last link off plays the view's own timeline again.
        Press(links[1].gameObject);
        Assert.Equal("Skull#bone~000101", selected);
        Back();

        Open(12);
        Assert.Equal("Chambers of the Heart", title);
        // The view's loaded dummy is placed under the anatomy container, and the next chapter
        // removes it.
        Assert.True(GameObject.Find("Heart chambers#dummy~000900").transform.IsChildOf(SystemLoader.instance.anatomyContainer));
        Assert.Equal("Left ventricle#organ~000901", selected);
        Next();
        Assert.Equal("The Heartbeat", title);
        Assert.False(Shown("Heart chambers#dummy~000900"));
        // A mask of 0 means the 3D camera renders no layer while a movie chapter shows; its screen
        // holds the blank sprite until it is played.
        Assert.Equal(0, Main_VB.instance.mainCamera.cullingMask);
        Assert.Equal("blank", ((Image)Field<Button>("movieScreen").targetGraphic).sprite.name);
        Back();

        Open(2);
        Image image = Field<Image>("imageView");
        Assert.Equal("skeleton_chart", image.sprite.name);
        // The image's resting size is kept so that leaving fullscreen can be checked against it.
        Vector2 rest = image.rectTransform.sizeDelta;
        Press(image.gameObject);
        // Fullscreen, the image covers the screen.
        Vector3[] corners = new Vector3[4];
        image.rectTransform.GetWorldCorners(corners);
        // The host screen is 2048 by 1536, and the same size appears in the shared and saved PNGs
        // below.
        Assert.Equal((Vector3.zero, new Vector3(2048, 1536)), (corners[0], corners[2]));
        // In fullscreen a swipe does not change the chapter; the first Back only leaves
        // fullscreen, and only after that does a swipe go back.
        Swipe(1800, 300);
        Assert.Equal("Skeleton Chart", title);
        Back();
        Assert.False(image.GetComponent<ToggleBase>().isOn);
        Assert.Equal(rest, image.rectTransform.sizeDelta);
        Swipe(1800, 300);
        Assert.Equal("Bones of the Body", title);

        // Two part IDs share one definition, and an unknown ID gets the fallback text.
        Assert.Equal(SystemLoader.ReadDefinition("000102"), SystemLoader.ReadDefinition("000103"));
        Assert.Equal("No description is available for this part.", SystemLoader.ReadDefinition("000999"));
    }

    [Fact]
    public void ToolsAndMoreMenusShareAndReturningHomeResetsTheViewer()
    {
        // A fresh data folder, so that the shared and saved images can be counted without files
        // from other runs.
        string data = TestApp.NewDataPath();
        Start(data);
        Open(2);
        // The first entry of mainButtons is the tools control, and its parent holds the main
        // buttons row.
        CanvasGroup tools = Field<CanvasGroup[]>("mainButtons")[0];
        Press(tools.gameObject);
        Assert.False(tools.transform.parent.gameObject.activeSelf);
        Assert.Equal(0, tools.alpha);
        Press("Viewer Info/Right Bar/Tools Menu/Email");
        // Takes the intent passed to the single startActivity call, then gathers the putExtra
        // calls on that same object into a key-to-value map.
        var mail = EngineHost.javaCalls.Single(c => c.member == "startActivity").args[0];
        var extras = EngineHost.javaCalls.Where(c => c.target == mail && c.member == "putExtra").ToDictionary(c => c.args[0], c => c.args[1]);
        Assert.Equal("Here is a view I wanted to share with you.\n\nGet the app here: http://go.vendor.example/anatomy-and-physiology-android", extras["android.intent.extra.TEXT"]);
        // The stream extra wraps the file URL of the PNG written for the share.
        Assert.Equal("file://" + Path.Combine(data, "Shared view.png"), ((AndroidJavaObject)extras["android.intent.extra.STREAM"]).args.Single());
        Assert.Equal((2048, 1536), PngSize(Path.Combine(data, "Shared view.png")));
        Press("Viewer Info/Right Bar/Tools Menu/Save");
        // Assert.Single also checks that saving wrote exactly one screenshot file.
        Assert.Equal((2048, 1536), PngSize(Assert.Single(Directory.GetFiles(data, "Screenshot *.png"))));
        Back();
        Assert.True(Shown("Viewer Info/Right Bar/Main Buttons") && !Shown("Viewer Info/Right Bar/Tools Menu"));
        Assert.Equal(1, tools.alpha);

        // The help control shows the viewer's tips.
        ToggleBase help = GameObject.Find("Viewer Info/Right Bar/Main Buttons/Help").GetComponent<ToggleBase>();
        Press(help.gameObject);
        Assert.Equal("Share this view, save it or take notes", GameObject.Find("Help Bubbles/Help Bubble(Clone)/Text").GetComponent<Text>().text);
        Assert.True(Shown("Swipe Hint"));
        Press("Viewer Info/Right Bar/Main Buttons/More");
        Press("Viewer Info/Right Bar/More Menu/News");
        Assert.Equal("http://go.vendor.example/anatomy-and-physiology-android-customer-page", EngineHost.lastOpenedUrl);
        Press("Viewer Info/Right Bar/More Menu/Contact");
        Answer("Email Us");
        Assert.Equal("mailto:support@vendor.example?subject=A%20message%20from%20an%20Anatomy%20%26%20Physiology%20Android%20tablet%20user&body=", EngineHost.lastOpenedUrl);
        // Once the dialog answer is handled, the contact toggle goes back to off.
        Assert.False(Field<ToggleBase>("contactButton").isOn);

        // Leaving for the quiz with the menu open, the left bar hidden and the tips shown.
        Press("Viewer Info/Left Bar Toggle");
        Assert.False(Shown("Viewer Info/Left Bar"));
        Next();
        Press("Viewer Info/Section Complete/To Quiz");
        Assert.True(Shown("Quiz") && !Shown("Viewer/imageViewer"));
        // Leaving the viewer resets the state set above: main buttons visible at full alpha, the
        // more menu closed, the left bar toggle on, and the help tips off.
        Assert.True(tools.transform.parent.gameObject.activeSelf && tools.alpha == 1);
        Assert.False(Field<Button>("moreMenuBackBtn").transform.parent.gameObject.activeSelf);
        Assert.True(LeftBarResizer.instance.leftBarToggleIsOn && LeftBarResizer.instance.gameObject.activeSelf);
        Assert.False(Shown("Help Bubbles/Help Bubble(Clone)") || Shown("Swipe Hint"));
        Assert.False(help.isOn);
    }

    [Fact]
    public void MovieTapPlaysItsFileAndTheToolsMenuClosesToFullAlphaOnAMoveToA3DView()
    {
        Start();
        Open(4);
        Press(Field<Button>("movieScreen").gameObject);
        Assert.Equal("bone_growth.mp4", EngineHost.lastPlayedMovie);
        Press("Viewer Info/Right Bar/Main Buttons/Tools");
        Next();
        Assert.Equal("The Femur", title);
        Assert.True(Shown("Viewer Info/Right Bar/Main Buttons") && !Shown("Viewer Info/Right Bar/Tools Menu"));
        // Both main button groups return to alpha 1 when the chapter changes with the tools menu
        // open.
        Assert.Equal(new[] { 1f, 1f }, Field<CanvasGroup[]>("mainButtons").Select(b => b.alpha));
        Assert.True(Shown("Viewer/anatomyViewer/Content Box"));
    }

    [Fact]
    public void ContactDialogCancelOpensNothingWhileRateUsOpensTheReviewPage()
    {
        Start();
        Open(1);
        Press("Viewer Info/Right Bar/Main Buttons/More");
        Press("Viewer Info/Right Bar/More Menu/Contact");
        Answer("Cancel");
        Assert.Null(EngineHost.lastOpenedUrl);
        Assert.False(Field<ToggleBase>("contactButton").isOn);
        Press("Viewer Info/Right Bar/More Menu/Contact");
        Answer("Rate Us");
        Assert.StartsWith("market://details?id=", EngineHost.lastOpenedUrl);
        Press("Viewer Info/Right Bar/More Menu/Back");
        Assert.True(Shown("Viewer Info/Right Bar/Main Buttons") && !Shown("Viewer Info/Right Bar/More Menu"));
    }

    [Fact]
    public void ViewerAnimatorMovesTheContentBoxesOnSelectionAndSplit()
    {
        Start();
        Open(5);
        // This chapter uses the female layer plus Default.
        Assert.Equal(Mask("FemaleLayer"), Main_VB.instance.mainCamera.cullingMask);
        ViewerAnimator animator = viewer.GetComponent<ViewerAnimator>();
        GameObject box = viewer.transform.Find("anatomyViewer/Content Box").gameObject;
        // As the selection and split-screen events call it.
        animator.OnSelectOrDeselect(true);
        Settle();
        Assert.True(box.activeSelf);
        // The split calls need no Settle, since their effect on the content box is checked at
        // once; only the selection calls are settled.
        animator.OnToggleSplit(true);
        Assert.False(box.GetComponent<ContentBoxAnimation>().active || Shown("Viewer/anatomyViewer/Content Box/Visibility Buttons"));
        // While split, the box stays at y = -100, with its animation inactive and its visibility
        // buttons hidden.
        Assert.Equal(-100, ((RectTransform)box.transform).anchoredPosition.y);
        animator.OnToggleSplit(false);
        Assert.True(box.GetComponent<ContentBoxAnimation>().active && Shown("Viewer/anatomyViewer/Content Box/Visibility Buttons"));
        animator.OnSelectOrDeselect(false);
        Settle();
        Assert.False(box.activeSelf);
    }
}
