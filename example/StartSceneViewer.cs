/*
 * Builds the asset viewer under the GUI transform: a full-screen root holding AssetViewerManager
 * and ViewerAnimator, four content panels keyed by chapter kind, a shared info panel with the
 * right-bar menus, help bubbles and a banner. Each content panel's UIAnimationEvent shows the info
 * panel and enables the viewer as it starts entering, and reverses both as it starts exiting.
 * Parts are built first and handed to the managers by field name afterwards, so each wiring call
 * comes after the objects it names. The local functions Panel, Box, Btn and Toggle share the
 * stretch and listener setup.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The asset viewer: its content panels (one per chapter kind), the shared info (title,
/// description, moves, section complete, left bar, right bar with the tools and more menus), the
/// help bubbles and the banner.
/// </summary>
public static partial class StartScene
{
    static partial void BuildViewer(Transform gui)
    {
        GameObject viewerObject = Place(Make("Viewer", gui, typeof(RectTransform)).transform, 0, 0, 1, 1).gameObject;
        viewerObject.AddComponent<UIAnimationCopySource>();
        // GetComponentInChildren also checks gui itself but skips inactive objects, so an inactive
        // FingerGestures elsewhere does not stop this one being added.
        if (gui.GetComponentInChildren<FingerGestures>() == null)
        {
            viewerObject.AddComponent<FingerGestures>();
        }
        AssetViewerManager viewer = viewerObject.AddComponent<AssetViewerManager>();
        ViewerAnimator viewerAnimator = viewerObject.AddComponent<ViewerAnimator>();

        // The shared info shows while any content panel does, and the viewer hears swipes and drags
        // (OnEnable/OnDisable) only then.
        GameObject info = Panel("Viewer Info", "viewerInfo", gui, false).gameObject;
        viewer.enabled = false;
        // These keys are the animTarget values of the chapter kinds: View gives landmarkViewer or
        // anatomyViewer, ImageChapter imageViewer, MovieChapter movieViewer.
        foreach (string key in new[] { "anatomyViewer", "landmarkViewer", "imageViewer", "movieViewer" })
        {
            UIAnimationEvent.Entry enter = new UIAnimationEvent.Entry { eventID = UIAnimationEvent.Type.EnterStart };
            UIAnimationEvent.Entry exit = new UIAnimationEvent.Entry { eventID = UIAnimationEvent.Type.ExitStart };
            enter.callback.AddListener(() => { info.SetActive(true); viewer.enabled = true; });
            exit.callback.AddListener(() => { info.SetActive(false); viewer.enabled = false; });
            // Each panel's name equals its key, which is what lets the Find calls below look
            // panels up by key.
            Add<UIAnimationEvent>(Panel(key, key, viewerObject.transform, false).gameObject, ("delegates", new List<UIAnimationEvent.Entry> { enter, exit }));
        }
        Transform anatomyPanel = viewerObject.transform.Find("anatomyViewer");

        // Not stretched by Box: placed along the bottom middle, 0.25-0.75 of the width and the
        // lowest 12% of the height.
        ContentBoxAnimation contentBox = Place(Box("Content Box", "contentBox", anatomyPanel, false), 0.25f, 0, 0.75f, 0.12f);
        // When out, this link moves the visibility buttons' anchored y to -200.
        UIAnimationLinkBase visibilityButtons = Add<UIAnimationLinkBase>(Make("Visibility Buttons", contentBox.transform, typeof(RectTransform)),
            ("targetComponentName", "RectTransform"), ("attribute", "m_AnchoredPosition.y"), ("outValue", new UIAnimationLink.ValueData { value = -200 }));
        // Listing the visibility-buttons link among the content box's attributes makes them move
        // with the box, whose own out value is -100.
        Add<ContentBoxAnimation>(contentBox.gameObject, ("outValue", -100f), ("attributes", new List<UIAnimationLink> { visibilityButtons }));
        // Starts enabled, unlike the content box, and takes the same 0-0.22 by 0.1-0.6 rect as the
        // left bar.
        ContentBoxAnimation landmarkBox = Place(Box("Landmark Box", "landmarkContentBox", viewerObject.transform.Find("landmarkViewer"), true), 0, 0.1f, 0.22f, 0.6f);
        ToggleGroupOverride links = Place(Add<ToggleGroupOverride>(Make("Links", landmarkBox.transform, typeof(RectTransform)), ("m_AllowSwitchOff", true)), 0, 0, 1, 1);
        // View.LoadContent passes each subview to AddLink; the viewer receives this prefab and the
        // Links group as linkPrefab and linkBox.
        GameObject linkPrefab = EngineHost.Prefab("Link", true);
        linkPrefab.AddComponent<Text>();
        linkPrefab.AddComponent<ToggleOverride>();

        Transform imagePanel = viewerObject.transform.Find("imageViewer");
        // Anchored at the canvas's top-left point, as its fullscreen link expects; at rest it spans
        // 0.25-0.85 of a 1024x768 canvas's width and 0.1-0.9 of its height.
        ToggleBase imageToggle = Place(Toggle("Image", imagePanel, viewer.ToggleImageFullscreen), 0, 1, 0, 1);
        ((RectTransform)imageToggle.transform).anchoredPosition = new Vector2(563.2f, -384);
        ((RectTransform)imageToggle.transform).sizeDelta = new Vector2(614.4f, 614.4f);
        // Worked numbers for the rest rect: centre x 0.55 × 1024 = 563.2, centre y −0.5 × 768 =
        // −384, and the size is 0.6 × 1024 = 0.8 × 768 = 614.4 on both sides.
        Add<BasicUIAnimation>(imageToggle.gameObject, ("key", "image"), ("m_KeepActive", true),
            ("attributes", new List<UIAnimationLink> { imageToggle.gameObject.AddComponent<UIAnimationLinkFullscreen>() }));
        // Uses the same 0.25-0.85 by 0.1-0.9 area as the image at rest.
        Button movieScreen = Place(MakeButton("Movie Screen", viewerObject.transform.Find("movieViewer")), 0.25f, 0.1f, 0.85f, 0.9f);

        Text title = Place(MakeText("Title", info.transform), 0, 0.92f, 0.5f, 1);
        Transform descriptionBox = Place(Make("Description", info.transform, typeof(RectTransform)).transform, 0, 0.6f, 0.22f, 0.92f);
        Text description = Place(MakeText("Content", Place(Make("Scroll", descriptionBox, typeof(RectTransform)).transform, 0, 0, 1, 1)), 0, 0, 1, 1);
        // The ScrollRect sits on the Scroll object, the description text's parent, and scrolls the
        // text as its content.
        ScrollRect scroll = Add<ScrollRect>(description.transform.parent.gameObject, ("m_Content", description.rectTransform));
        Button prev = Place(Btn("Previous", info.transform, viewer.GoToPreviousAsset), 0, 0, 0.1f, 0.08f);
        Button next = Place(Btn("Next", info.transform, viewer.GoToNextAsset), 0.1f, 0, 0.2f, 0.08f);
        // No chapter is open yet to move from.
        prev.interactable = false;
        // Shares the description box's 0-0.22 by 0.6-0.92 rect; the three section-complete buttons
        // are made inside it in the wiring call below.
        Transform sectionComplete = Place(Make("Section Complete", info.transform, typeof(RectTransform)).transform, 0, 0.6f, 0.22f, 0.92f);

        // Sits just right of the description box; its value changes drive AnimateLeftBar.
        ToggleBase leftBarToggle = Place(Toggle("Left Bar Toggle", info.transform, viewerAnimator.AnimateLeftBar), 0.22f, 0.92f, 0.26f, 1);
        EngineHost.Set(leftBarToggle, "m_IsOn", true);
        BasicUIAnimation leftBar = Place(Panel("Left Bar", "leftBar", info.transform, true), 0, 0.1f, 0.22f, 0.6f);
        Add<LeftBarResizer>(leftBar.gameObject, ("m_Toggle", leftBarToggle));
        Add<ViewerAnimator>(viewerObject, ("leftBar", leftBar), ("contentBox", contentBox), ("landmarkContentBox", landmarkBox), ("visibilityButtons", visibilityButtons));

        // The right bar: the main buttons, and the tools (buttonSet1) and more (buttonSet2) menus.
        GameObject rightBar = Place(Make("Right Bar", info.transform, typeof(RectTransform)).transform, 0.9f, 0, 1, 1).gameObject;
        // The viewer receives this LayoutElement as rightBar.
        Add<LayoutElement>(rightBar, ("m_MinWidth", 120f));
        BasicUIAnimation mainButtons = Panel("Main Buttons", "mainButtons", rightBar.transform, true);
        // The set names match the keys of the Tools Menu and More Menu panels built below.
        Button tools = Btn("Tools", mainButtons.transform, () => viewer.TransitionToButtonSet("buttonSet1"));
        Button more = Btn("More", mainButtons.transform, () => viewer.TransitionToButtonSet("buttonSet2"));
        // Switches the "ViewGroup" help group, defined at the end of this method, on or off.
        ToggleBase help = Toggle("Help", mainButtons.transform, on => HelpBubbleManager.instance.SetHelpBubbleGroupWithName("ViewGroup", on));
        // The tips go, and the control turns off, as their content panel leaves.
        foreach (UIAnimationEvent panelEvents in viewerObject.GetComponentsInChildren<UIAnimationEvent>(true))
        {
            // Passing true reaches the content panels' events even though every panel starts
            // inactive.
            panelEvents.AddListener(UIAnimationEvent.Type.ExitStart, () => help.isOn = false);
        }
        List<CanvasGroup> groups = new List<CanvasGroup>();
        List<UIAnimationLinkReversible> fades = new List<UIAnimationLinkReversible>();
        // Tools and More each get a CanvasGroup and an alpha link with in value 1; the links
        // animate with mainButtons, and both lists reach the viewer in the same tools-then-more
        // order.
        foreach (Button b in new[] { tools, more })
        {
            groups.Add(b.gameObject.AddComponent<CanvasGroup>());
            fades.Add(Add<UIAnimationLinkReversible>(b.gameObject, ("targetComponentName", "CanvasGroup"), ("attribute", "m_Alpha"), ("inValue", new UIAnimationLink.ValueData { value = 1 })));
        }
        EngineHost.Set(mainButtons, "attributes", new List<UIAnimationLink>(fades));

        Transform toolsMenu = Panel("Tools Menu", "buttonSet1", rightBar.transform, false).transform;
        Button toolsBack = Btn("Back", toolsMenu, viewer.ToolsBackFunctionality);
        // Removes the label child found under the back button; a LocalizedText holding the key
        // "back" takes its place.
        Object.DestroyImmediate(toolsBack.GetComponentInChildren<Text>().gameObject);
        // The scene holds the key; LocalizedText turns it into the string as it wakes.
        LocalizedText toolsBackText = Add<LocalizedText>(Make("Text", toolsBack.transform, typeof(RectTransform)), ("m_Text", "back"));
        // These buttons are not kept: their click listeners are their only link to the viewer.
        Btn("Email", toolsMenu, viewer.EmailButton);
        Btn("Save", toolsMenu, viewer.SaveButton);
        Btn("Text Box", toolsMenu, viewer.AddTextbox);
        ToggleBase draw = Toggle("Draw", toolsMenu, viewer.ToggleDrawMode);
        ToggleBase favorite = Toggle("Favorite", toolsMenu, viewer.ToggleFavorites);
        // Has no listener of its own and starts hidden; it holds the note name field and the Save
        // Note button, and reaches the viewer as noteFavoriteButton.
        ToggleBase noteFavorite = Toggle("Note Favorite", toolsMenu, null);
        noteFavorite.gameObject.SetActive(false);
        InputField noteName = MakeInputField("Note Name", noteFavorite.transform);
        Btn("Save Note", noteFavorite.transform, viewer.SaveNotecard);

        Transform moreMenu = Panel("More Menu", "buttonSet2", rightBar.transform, false).transform;
        Button moreBack = Btn("Back", moreMenu, viewer.MoreBackFunctionality);
        ToggleBase contact = Toggle("Contact", moreMenu, viewer.ContactDialog);
        Btn("News", moreMenu, viewer.OpenNewsURL);

        // The name-value pairs wire the viewer to the parts built above, so this call must follow
        // all of them.
        Add<AssetViewerManager>(viewerObject, ("title", title), ("scrollRegion", scroll), ("content", description), ("linkBox", links), ("linkPrefab", linkPrefab),
            ("prevButton", prev), ("nextButton", next), ("imageView", imageToggle.GetComponent<Image>()), ("movieScreen", movieScreen),
            ("sectionCompleteRegion", sectionComplete.gameObject), ("toQuizButton", MakeButton("To Quiz", sectionComplete)),
            ("toChecklistButton", MakeButton("To Checklist", sectionComplete)), ("toNextChapterButton", MakeButton("To Next Chapter", sectionComplete)),
            ("rightBar", rightBar.GetComponent<LayoutElement>()), ("mainButtons", groups.ToArray()), ("mainButtonsAnims", fades.ToArray()),
            ("toolsMenuBackBtn", toolsBack), ("toolsMenuBackBtnText", toolsBackText), ("moreMenuBackBtn", moreBack), ("drawToggle", draw),
            ("favoriteButton", favorite), ("noteFavoriteButton", noteFavorite), ("noteFavoriteNameField", noteName), ("contactButton", contact));

        // The viewer's tips: a bubble at the tools button and a swipe hint beside the next button.
        GameObject bubble = EngineHost.Prefab("Help Bubble", true);
        MakeText("Text", bubble.transform);
        Make("Line", bubble.transform, typeof(RectTransform));
        // The bubble sits 40 units left of the tools button, and its line vector of 40 to the
        // right points back at the button.
        HelpBubbleData toolsTip = new HelpBubbleData { linkedObject = tools.transform as RectTransform, delta = new Vector2(-40, 0), lineVector = new Vector2(40, 0), leftEdge = false };
        EngineHost.Set(toolsTip, "m_Caption", "help_tools");
        // Shown only through the ViewGroup extra below: 80 units left of the next button, or 40 on
        // phones.
        GameObject swipeHint = MakeText("Swipe Hint", gui, "\u2190 \u2192").gameObject;
        swipeHint.SetActive(false);
        HelpBubbleManager.HelpBubbleGroup viewGroup = new HelpBubbleManager.HelpBubbleGroup { name = "ViewGroup", bubbles = new List<HelpBubbleData> { toolsTip },
            extras = new List<ExtraBubbleData> { new ExtraBubbleData { linkedObject = next.transform as RectTransform, delta = new Vector2(-80, 0), phoneDelta = new Vector2(-40, 0), obj = swipeHint } } };
        // One full-screen manager whose only group is ViewGroup, the name the help toggle asks
        // for.
        Add<HelpBubbleManager>(Place(Make("Help Bubbles", gui, typeof(RectTransform)).transform, 0, 0, 1, 1).gameObject, ("groups", new List<HelpBubbleManager.HelpBubbleGroup> { viewGroup }), ("bubblePrefab", bubble));

        GameObject banner = Make("Banner", gui, typeof(RectTransform));
        banner.AddComponent<Animation>().clip = new AnimationClip();
        // The banner text ignores raycasts, so it does not block clicks on the controls
        // underneath.
        MakeText("Text", banner.transform).raycastTarget = false;
        Add<BannerMessageAnimator>(banner, ("animationTime", 0.3f), ("waitTime", 1.5f));

        // A BasicUIAnimation stretched over its parent, with its key and starting state.
        BasicUIAnimation Panel(string name, string key, Transform parent, bool startEnabled)
        {
            return Place(Add<BasicUIAnimation>(Make(name, parent, typeof(RectTransform)), ("key", key), ("m_StartEnabled", startEnabled)), 0, 0, 1, 1);
        }

        // Unlike Panel, leaves the rect unplaced; each caller Places the box.
        ContentBoxAnimation Box(string name, string key, Transform parent, bool startEnabled)
        {
            return Add<ContentBoxAnimation>(Make(name, parent, typeof(RectTransform)), ("key", key), ("m_StartEnabled", startEnabled));
        }

        // The button's name is also passed as its label.
        Button Btn(string name, Transform parent, UnityAction onClick)
        {
            Button b = MakeButton(name, parent, name);
            b.onClick.AddListener(onClick);
            return b;
        }

        // A null listener is allowed and simply skipped, as the Note Favorite toggle does.
        ToggleBase Toggle(string name, Transform parent, UnityAction<bool> onValueChanged)
        {
            GameObject g = Make(name, parent, typeof(RectTransform));
            g.AddComponent<Image>();
            ToggleOverride t = g.AddComponent<ToggleOverride>();
            if (onValueChanged != null)
            {
                t.onValueChanged.AddListener(onValueChanged);
            }
            return t;
        }
    }
}
