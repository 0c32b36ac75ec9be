/*
 * Builds the app's first scene from code and sets up the levels it can load. Launch resets the
 * host with the data path, sets the screen and execution order, registers a builder for each
 * level, and loads the first scene through BuildFirstScene. That builds the cameras, the GUI
 * through BuildGUI, the Body that holds the loader and input scripts, and the Loading screen. The
 * builders share small helpers: Make creates objects, Add sets component fields by name, and Place
 * anchors rects by fractions. BuildAnatomy and BuildHeart supply the parts that level loads
 * create.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The host's part of the start: the first scene as Unity would load it, the main level (2) and
/// small placeholders for the full_body and heart anatomy scenes (and their "_no_tangents" variants,
/// which non-retina screens load). The GUI's screens are built in the other StartScene files.
/// </summary>
public static partial class StartScene
{
    /// <summary>
    /// The screen builders are filled in by the other StartScene files. BuildGUI calls them in this
    /// order, and BuildModelTools runs from BuildFirstScene once Body has its components.
    /// </summary>
    static partial void BuildHome(Transform gui);
    static partial void BuildViewer(Transform gui);
    static partial void BuildQuiz(Transform gui);
    static partial void BuildChecklist(Transform gui);
    static partial void BuildNotes(Transform gui);
    static partial void BuildModelTools(Transform gui, GameObject body);

    /// <summary>
    /// Passed to the analytics component when the first scene is built.
    /// </summary>
    public const string appVersion = "1.0.0";

    public static GameObject Make(string name, Transform parent, params Type[] components)
    {
        GameObject g = new GameObject(name, components);
        if (parent != null)
        {
            // worldPositionStays is false, so the child keeps its local position instead of being
            // moved to keep its world position. A null parent leaves the object at the scene root.
            g.transform.SetParent(parent, false);
        }
        return g;
    }

    public static T Add<T>(GameObject g, params (string field, object value)[] fields) where T : Component
    {
        // An existing component is reused, so a second Add on the same object sets more fields on
        // the same component. BuildHome and BuildChecklist both add HomeScreenAnimator to Home
        // this way, one setting m_AssetList and the other m_Checklist. Fields are set by name in
        // order, so a repeated name keeps its last value.
        T c = g.GetComponent<T>() ?? g.AddComponent<T>();
        foreach (var (field, value) in fields)
        {
            EngineHost.Set(c, field, value);
        }
        return c;
    }

    /// <summary>
    /// Stretches the rect over the given fractions of its parent.
    /// </summary>
    public static T Place<T>(T c, float x0, float y0, float x1, float y1) where T : Component
    {
        // The cast needs a RectTransform; Make with typeof(RectTransform) provides one.
        RectTransform r = (RectTransform)c.transform;
        r.anchorMin = new Vector2(x0, y0);
        r.anchorMax = new Vector2(x1, y1);
        // A zero sizeDelta makes the rect exactly the anchored area. For example, 0, 0.9, 1, 1
        // covers the top tenth of the parent.
        r.sizeDelta = Vector2.zero;
        return c;
    }

    public static Text MakeText(string name, Transform parent, string text = "")
    {
        // The object gets a RectTransform so Place can position the text.
        Text t = Make(name, parent, typeof(RectTransform)).AddComponent<Text>();
        t.text = text;
        return t;
    }

    public static Button MakeButton(string name, Transform parent, string label = "")
    {
        GameObject g = Make(name, parent, typeof(RectTransform));
        Image image = g.AddComponent<Image>();
        Button b = g.AddComponent<Button>();
        b.targetGraphic = image;
        // The label is a child named "Text" under the button.
        MakeText("Text", g.transform, label);
        return b;
    }

    public static InputField MakeInputField(string name, Transform parent)
    {
        GameObject g = Make(name, parent, typeof(RectTransform));
        g.AddComponent<Image>();
        InputField input = g.AddComponent<InputField>();
        input.textComponent = MakeText("Text", g.transform);
        // placeholder is typed as a Graphic, so BuildGUI casts it back to Text for the
        // DialogManager.
        input.placeholder = MakeText("Placeholder", g.transform);
        return input;
    }

    /// <summary>
    /// Sets the screen (a 2048x1536 tablet unless given), the level loaders and the first scene, as
    /// the player does at launch.
    /// </summary>
    public static void Launch(string persistentDataPath, int width = 2048, int height = 1536, float dpi = 264)
    {
        // Reset runs first and receives the data path, before the screen or any level is set.
        EngineHost.Reset(persistentDataPath);
        EngineHost.SetScreen(width, height, dpi);
        // UIAnimator hides its panels in Awake, so the scripts on them wake first.
        EngineHost.SetExecutionOrder(typeof(UIAnimator), 100);
        // Level 2 creates only an object named "Occlusion Area".
        EngineHost.RegisterLevel(2, () => Make("Occlusion Area", null));
        // Each builder is registered under two names, for example "full_body" and
        // "full_body_no_tangents", so either variant builds the same parts.
        foreach (string variant in new[] { "", "_no_tangents" })
        {
            EngineHost.RegisterLevel("full_body" + variant, BuildAnatomy);
            EngineHost.RegisterLevel("heart" + variant, BuildHeart);
        }
        EngineHost.LoadScene(BuildFirstScene);
    }

    public static void BuildFirstScene()
    {
        Make("GUI Camera", null, typeof(Camera));
        GameObject mainCamera = Make("Main Camera", null, typeof(Camera), typeof(AudioSource));
        // The tag is what Camera.main uses to find this camera.
        mainCamera.tag = "MainCamera";
        mainCamera.transform.position = new Vector3(0, 5, -17);
        Make("Light", mainCamera.transform, typeof(Light));

        GameObject analytics = Make("Analytics", null);
        Add<GoogleUniversalAnalytics.Analytics>(analytics).appVersion = appVersion;
        analytics.AddComponent<AnalyticsWrapper>();

        // The GUI is built before Body because BuildModelTools looks up "GUI" and
        // "Viewer/anatomyViewer" by name.
        BuildGUI();

        GameObject body = Make("Body", null);
        Transform anatomy = Make("Anatomy", body.transform).transform;
        // The FPSCounter is added while the field tuple is being evaluated, so it exists before
        // Main_VB gets the reference.
        Add<Main_VB>(body, ("FPSScript", body.AddComponent<FPSCounter>()));
        // Program reads its renderers through loader.anatomyContainer.
        Add<SystemLoader>(body, ("m_AnatomyContainer", anatomy));
        body.AddComponent<CameraFunctions>();
        body.AddComponent<ObjectInspectionCamera>();
        body.AddComponent<KeyboardMouseFunctions>();
        body.AddComponent<MobileControlFunctions>();
        body.AddComponent<TimelineManagerFunctions>();
        body.AddComponent<SelectionFunctions>();
        // This call comes after SelectionFunctions and Main_VB are added, because BuildModelTools
        // reads both from Body.
        BuildModelTools(GameObject.Find("GUI").transform, body);

        GameObject loading = Make("Loading", null, typeof(RectTransform), typeof(Canvas));
        RawImage logo = Make("Logo", loading.transform, typeof(RectTransform)).AddComponent<RawImage>();
        logo.rectTransform.sizeDelta = new Vector2(1200, 300);
        RectTransform face = Make("Face", loading.transform, typeof(RectTransform)).transform as RectTransform;
        face.sizeDelta = new Vector2(600, 600);
        // Program finds this object by the name "Loading" and reads the version Text under the
        // LoadingManager.
        Add<LoadingManager>(loading, ("logo", logo), ("face", face), ("versionText", MakeText("Version", loading.transform)));
    }

    public static GameObject BuildGUI()
    {
        GameObject gui = Make("GUI", null, typeof(RectTransform), typeof(Canvas));
        Add<ScaleFactor>(gui, ("phoneScaleFactor", 1.5f), ("largePhoneScaleFactor", 2.5f), ("smallPhoneScaleFactor", 1f));
        gui.AddComponent<GUIMisc>();
        gui.AddComponent<Animation>().clip = new AnimationClip();
        gui.AddComponent<UIAnimator>();

        GameObject dialog = Make("Dialog", gui.transform, typeof(RectTransform));
        GameObject panel = Make("Panel", dialog.transform, typeof(RectTransform));
        // The dialog's button prefab is kept under a host prefab holder, not under the GUI.
        Button buttonPrefab = MakeButton("DialogButton", EngineHost.Prefab("Prefabs", true).transform);
        InputField input = MakeInputField("Input", panel.transform);
        Add<DialogManager>(dialog, ("panel", panel), ("titleText", MakeText("Title", panel.transform)), ("messageText", MakeText("Message", panel.transform)),
            ("inputField", input), ("placeholderText", input.placeholder as Text), ("buttonContainer", Make("Buttons", panel.transform, typeof(RectTransform)).transform),
            ("buttonPrefab", buttonPrefab));

        // Stretched over the whole GUI. It starts inactive once its pages are set, and Program
        // checks whether Find can see it to tell if it was opened.
        GameObject onboarding = Place(Make("Onboarding", gui.transform, typeof(RectTransform)).transform, 0, 0, 1, 1).gameObject;
        OnboardingScreen onboardingScreen = onboarding.AddComponent<OnboardingScreen>();
        GameObject[] pages = new GameObject[2];
        for (int i = 0; i < pages.Length; i++)
        {
            // Each page covers the screen; the button at its bottom right turns it.
            pages[i] = Place(Make("Page " + (i + 1), onboarding.transform, typeof(RectTransform)).transform, 0, 0, 1, 1).gameObject;
            Place(MakeButton("Next", pages[i].transform, "Next"), 0.85f, 0.02f, 0.98f, 0.1f).onClick.AddListener(onboardingScreen.NextPage);
        }
        // The pages are assigned after the loop, once both exist with their Next buttons wired.
        EngineHost.Set(onboardingScreen, "pages", pages);
        onboarding.SetActive(false);
        EngineHost.Set(gui.GetComponent<GUIMisc>(), "m_Onboarding", onboardingScreen);

        // Checklist comes after Home because it looks up Home, its Tabs, Search Field and
        // SystemsPopulator.
        BuildHome(gui.transform);
        BuildViewer(gui.transform);
        BuildQuiz(gui.transform);
        BuildChecklist(gui.transform);
        BuildNotes(gui.transform);

        // Screen size changes reach the split-screen layout and the course list.
        GameObject screen = Make("Screen", gui.transform, typeof(RectTransform));
        // These paths are created by BuildHome and BuildViewer, so the Screen object has to be
        // built after them. Transform.Find returns null for a missing path.
        SplitScreenManager split = Add<SplitScreenManager>(screen, ("editButton", gui.transform.Find("Home/Edit")), ("rightBarBack", gui.transform.Find("Viewer Info/Right Bar")));
        ScreenAspectManager aspect = screen.AddComponent<ScreenAspectManager>();
        // Passing true lets the search reach inactive children, so the list is found even if part
        // of the Home hierarchy is inactive.
        AssetsScroll list = gui.GetComponentInChildren<AssetsScroll>(true);
        aspect.screenSizeChanged.AddListener(split.OnScreenSizeChange);
        aspect.screenSizeChanged.AddListener(list.OnScreenResize);
        aspect.screenSizeChanged.AddListener(list.GetComponent<SetAssetScrollTarget>().OnScreenResize);
        return gui;
    }

    /// <summary>
    /// The full_body placeholder: body systems with a few parts each, named Name#kind~ID.
    /// </summary>
    public static void BuildAnatomy()
    {
        // The parts sit under a root object "component" with no parent; the "#dummy" groups nest
        // systems and sub-groups.
        Transform component = Make("component", null).transform;
        Transform skeletal = Group("Skeletal System#dummy~000100", component);
        Part("Skull#bone~000101", skeletal, "bone", new Vector3(0, 8.5f, 0), new Vector3(1.2f, 1.4f, 1.3f));
        Part("Femur left#bone~000102", skeletal, "bone", new Vector3(0.5f, 3.5f, 0), new Vector3(0.3f, 2.5f, 0.3f));
        Part("Femur right#bone~000103", skeletal, "bone", new Vector3(-0.5f, 3.5f, 0), new Vector3(0.3f, 2.5f, 0.3f));
        Transform hand = Group("Hand#dummy~000110", skeletal);
        // Program asks for this part's exception group, and for that of "Femur left".
        Part("^Carpals#bone~000111", hand, "bone", new Vector3(1.6f, 4.6f, 0), new Vector3(0.3f, 0.2f, 0.2f));
        Part("^Phalanges#bone~000112", hand, "bone", new Vector3(1.6f, 4.3f, 0), new Vector3(0.3f, 0.3f, 0.1f));
        Transform muscular = Group("Muscular System#dummy~000200", component);
        Part("Biceps brachii left#muscle~000201", muscular, "muscle", new Vector3(1.2f, 6.2f, 0.1f), new Vector3(0.3f, 1f, 0.3f));
        Part("Biceps brachii right#muscle~000202", muscular, "muscle", new Vector3(-1.2f, 6.2f, 0.1f), new Vector3(0.3f, 1f, 0.3f));
        Part("Deltoid#muscle~000203", muscular, "muscle", new Vector3(1f, 7.1f, 0), new Vector3(0.5f, 0.5f, 0.5f));
        // Its position and size match the Deltoid with ID 000203, but the ID differs (000205);
        // Program prints what RunOnDuplicates reports.
        Part("Deltoid#muscle copy~000205", muscular, "muscle", new Vector3(1f, 7.1f, 0), new Vector3(0.5f, 0.5f, 0.5f));
        Transform circulatory = Group("Circulatory (Cardiovascular) System#dummy~000001", component);
        Part("Heart#organ~000002", circulatory, "organ", new Vector3(0.2f, 6.3f, 0.2f), new Vector3(0.6f, 0.7f, 0.5f));
        Part("Aorta#vessel~000003", circulatory, "vessel", new Vector3(0.1f, 6.8f, 0.1f), new Vector3(0.2f, 0.6f, 0.2f));
        Transform reproductive = Group("Reproductive System#dummy~000300", component);
        // Program prints the layers of this part, the Prostate and the Skull.
        Part("Uterus#organ~000301", reproductive, "organ", new Vector3(0, 4.8f, 0.1f), new Vector3(0.4f, 0.4f, 0.3f));
        Part("Prostate#organ~000302", reproductive, "organ", new Vector3(0, 4.6f, 0.1f), new Vector3(0.2f, 0.2f, 0.2f));
    }

    /// <summary>
    /// The heart placeholder: its chambers in front of the full_body heart.
    /// </summary>
    static void BuildHeart()
    {
        // With a null parent the chambers are at the scene root, at z -0.3, nearer the camera (z
        // -17) than the full_body Heart at z 0.2.
        Transform heart = Group("Heart chambers#dummy~000900", null);
        Part("Left ventricle#organ~000901", heart, "organ", new Vector3(0.35f, 6.15f, -0.3f), new Vector3(0.25f, 0.25f, 0.1f));
        Part("Right ventricle#organ~000902", heart, "organ", new Vector3(0.05f, 6.15f, -0.3f), new Vector3(0.25f, 0.25f, 0.1f));
    }

    public static Transform Group(string name, Transform parent)
    {
        return Make(name, parent).transform;
    }

    public static Renderer Part(string name, Transform parent, string material, Vector3 center, Vector3 size)
    {
        Renderer r = Make(name, parent).AddComponent<Renderer>();
        r.transform.position = center;
        // The bounds are centred on zero, so the world box is centred on the part's position with
        // the given size.
        EngineHost.Set(r, "m_LocalBounds", new Bounds(Vector3.zero, size));
        // Each part gets its own new Material named after its kind, such as "bone" or "organ".
        r.sharedMaterials = new[] { NewMaterial(material) };
        return r;
    }

    static Material NewMaterial(string name)
    {
        Material m = new Material(Shader.Find("Legacy Shaders/Diffuse")) { name = name };
        m.color = new Color(0.9f, 0.8f, 0.7f, 1f);
        return m;
    }
}
