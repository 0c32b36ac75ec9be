using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class AssetViewerManager : MonoBehaviourSingleton<AssetViewerManager> {
    private AssetList.Chapter currAsset { get; set; }
    private bool pauseSwipe = false;

    public const float swipeVelocityGate = 2000f;
    private const float swipeDistanceGate = 0.35f;

    private const string rateCounterAppOpenKey = "_RateCounterAppOpen";
    private const string rateCounterKey = "_RateCounter";
    private const string rateCounterVersionKey = "_RateCounterVersion";

    [SerializeField]
    protected Text title;
    private string assetName { set { title.text = value; } }

    [SerializeField]
    protected ScrollRect scrollRegion;
    public string assetDescription {
        set {
            content.text = value;
            scrollRegion.normalizedPosition = new Vector2(0, 1);
        }
    }
    [SerializeField]
    protected Text content;
    [SerializeField]
    protected ToggleGroupOverride linkBox;
    [SerializeField]
    protected GameObject linkPrefab;

    [SerializeField]
    protected Button prevButton;
    [SerializeField]
    protected Button nextButton;

    [SerializeField]
    protected Image imageView;
    public Sprite imageViewSprite { set { imageView.sprite = value; } }

    [SerializeField]
    protected Button movieScreen;
    public Sprite movieScreenSprite { set { ((movieScreen.targetGraphic as Image)).sprite = value; } }

    [SerializeField]
    protected GameObject sectionCompleteRegion;
    [SerializeField]
    protected Button toQuizButton;
    [SerializeField]
    protected Button toChecklistButton;
    [SerializeField]
    protected Button toNextChapterButton;

    [SerializeField]
    protected LayoutElement rightBar;

    [SerializeField]
    protected CanvasGroup[] mainButtons;
    [SerializeField]
    protected UIAnimationLinkReversible[] mainButtonsAnims;
    [SerializeField]
    protected Button toolsMenuBackBtn;
    [SerializeField]
    protected LocalizedText toolsMenuBackBtnText;
    [SerializeField]
    protected Button moreMenuBackBtn;
    [SerializeField]
    protected ToggleBase drawToggle;
    [SerializeField]
    protected ToggleBase favoriteButton;

    //save notecard elements
    [SerializeField]
    protected ToggleBase noteFavoriteButton;
    [SerializeField]
    protected InputField noteFavoriteNameField;

    //contact us dialog
    [SerializeField]
    protected ToggleBase contactButton;

    protected override void Awake()
    {
        base.Awake();

        //WARNING: Don't increment this version key
        //It's only purpose should be to reset the rate
        //prompt counter when the app has been updated
        if (PlayerPrefs.GetString(rateCounterVersionKey, string.Empty) != AnalyticsWrapper.versionNumber)
        {
            PlayerPrefs.SetInt(rateCounterAppOpenKey, PlayerPrefs.GetInt(rateCounterAppOpenKey, 0) + 1);
        }

        noteFavoriteButton.onValueChanged.AddListener(delegate(bool isOn) {
            if (isOn)
            {
                GUIMisc.RegisterBackFunction(delegate {
                    noteFavoriteButton.isOn = false;
                });
            }
            else GUIMisc.ClearBackFunction();
        });
    }

    public void Init(AssetList.Chapter asset)
    {
        currAsset = asset;

        assetName = asset.name;
        if (Singleton<FavoritesManager>.instance.IsAssetFavorited(asset)) {
            favoriteButton.SetNoCallback(true);
        } else {
            favoriteButton.SetNoCallback(false);
        }

        if (asset.index <= 1) prevButton.interactable = false;
        else prevButton.interactable = true;

        toQuizButton.onClick.RemoveAllListeners();
        toChecklistButton.onClick.RemoveAllListeners();
        toNextChapterButton.onClick.RemoveAllListeners();
        if (currAsset.lastInSection >= -1) {
            if (currAsset.lastInSection >= 0) {
                toQuizButton.gameObject.SetActive(true);
                toQuizButton.onClick.AddListener(delegate {
                    MonoBehaviourSingleton<SetAssetScrollTarget>.instance.targetIndex = currAsset.index + 1;
                    AssetList.Quiz currQuiz = (Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Quiz)[currAsset.lastInSection] as AssetList.Quiz);
                    OnReturnHome();
                    StartCoroutine(currQuiz.Execute(delegate {
                        GetComponent<UIAnimationCopySource>().AnimateFromActiveChildTo("quizFromViewer");
                        GUIMisc.RegisterBackFunction(currQuiz.BackButtonFunctionality);
                    }));
                });
            } else {
                toQuizButton.gameObject.SetActive(false);
            }

            toChecklistButton.onClick.AddListener(delegate {
                MonoBehaviourSingleton<SetAssetScrollTarget>.instance.targetIndex = currAsset.index + 1;
                MonoBehaviourSingleton<SetAssetScrollTarget>.instance.targetIsReviewChecklist = true;
                MonoBehaviourSingleton<ChecklistContent>.instance.gameObject.SetActive(true);
                OnReturnHome();
                MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition(currAsset.animTarget, "home");
            });

            if (currAsset.index == Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course).Count - 1) {
                toNextChapterButton.gameObject.SetActive(false);
            } else {
                toNextChapterButton.gameObject.SetActive(true);
                toNextChapterButton.onClick.AddListener(delegate {
                    JumpToNextAsset();
                    CheckRateCounter();
                });
            }
        }

        ToggleSectionComplete(false);
    }

    public void AddLink(AssetList.View.Subview subview)
    {
        GameObject link = Instantiate(linkPrefab);
        link.GetComponent<Text>().text = "● " + subview.name;
        link.GetComponent<ToggleBase>().group = linkBox;
        link.GetComponent<ToggleBase>().onValueChanged.AddListener(delegate(bool isOn) {
            if (isOn) subview.Execute();
            else if (!linkBox.AnyTogglesOn()) {
                MonoBehaviourSingleton<TimelineManagerFunctions>.instance.StartInitTimeline(AssetList.View.cachedTimeline, true, true);
            }
        });

        if (subview.onSelect != null) {
            link.AddComponent<LandmarkSetToggle>().callback = subview.onSelect;
        }

        link.transform.SetParent(linkBox.transform as RectTransform, false);
    }

    public void SetupMovieData(string thumbFileName)
    {
        movieScreen.onClick.AddListener(delegate {
            if (!isDragging) {
                #if UNITY_IPHONE || UNITY_ANDROID
                Handheld.PlayFullScreenMovie(thumbFileName + ".mp4", Color.black, FullScreenMovieControlMode.Full, FullScreenMovieScalingMode.AspectFit);
                #endif
            }
        });
    }

    public void ToggleImageFullscreen(bool value)
    {
        if (isDragging) {
            imageView.GetComponent<ToggleBase>().SetNoCallback(!value);
            return;
        }

        pauseSwipe = value;
        MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition("image", value);

        if (value) {
            GUIMisc.RegisterBackFunction(delegate {
                imageView.GetComponent<ToggleBase>().isOn = false;
            });
        } else {
            GUIMisc.ClearBackFunction();
        }
    }

    Vector2 cachedDragStart = -Vector2.one;

    void OnEnable() {
        FingerGestures.OnSwipe += OnSwipe;
        FingerGestures.OnDragBegin += OnDragBegin;
        FingerGestures.OnDragEnd += OnDragEnd;
    }

    void OnDisable() {
        FingerGestures.OnSwipe -= OnSwipe;
        FingerGestures.OnDragBegin -= OnDragBegin;
        FingerGestures.OnDragEnd -= OnDragEnd;
    }

    public bool isDragging {
        get { return cachedDragStart.x >= 0 && cachedDragStart.y >= 0 && swipeDistancePassesGate(cachedDragStart); }
    }

    public void OnDragBegin(Vector2 fingerPos, Vector2 startPos) {
        cachedDragStart = startPos;
    }

    public void OnDragEnd(Vector2 fingerPos) {
        cachedDragStart = -Vector2.one;
    }

    public static float GetSwipeDistance(Vector2 startPos) {
        Vector2 fingerPosAverage = Vector2.zero;

        if (Input.touchCount > 0) {
            if (Input.touchCount == 1) {
                fingerPosAverage = Input.touches[0].position;
            } else {
                foreach (Touch fingerTouch in Input.touches) {
                    fingerPosAverage += fingerTouch.position;
                }

                fingerPosAverage /= Input.touchCount;
            }

            fingerPosAverage -= startPos;
        }

        return fingerPosAverage.magnitude;
    }

    private bool swipeDistancePassesGate(Vector2 startPos) { return GetSwipeDistance(startPos) >= Screen.width * swipeDistanceGate; }

    public void OnSwipe(Vector2 startPos, FingerGestures.SwipeDirection direction, float velocity)
    {
        Debug.Log("Swipe detected: velocity=" + velocity + "  distance=" + GetSwipeDistance(startPos));
        if (!pauseSwipe && GUIMisc.interactable && !MonoBehaviourSingleton<NotecardManager>.instance.isActive && velocity >= swipeVelocityGate && swipeDistancePassesGate(startPos)) {
            if(direction == FingerGestures.SwipeDirection.Left && prevButton.interactable) {
                GoToPreviousAsset(true);
            } else if(direction == FingerGestures.SwipeDirection.Right && nextButton.interactable) {
                GoToNextAsset(true);
            }
        }
    }

    public void GoToPreviousAsset()
    {
        GoToPreviousAsset(false);
    }

    private void GoToPreviousAsset(bool isSwipe)
    {
        if (sectionCompleteRegion.activeSelf) ToggleSectionComplete(false);
        else {
            int i = currAsset.index - 1;
            for (; i > 0 && (!(Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course)[i] is AssetList.Chapter)); --i);
            JumpToAsset(i);
        }

        AnalyticsWrapper.SendAssetToAssetTransition(isSwipe);
    }

    public void GoToNextAsset()
    {
        GoToNextAsset(false);
    }

    private void GoToNextAsset(bool isSwipe)
    {
        if (currAsset.lastInSection >= -1 && !sectionCompleteRegion.activeSelf) ToggleSectionComplete(true);
        else {
            JumpToNextAsset();
            CheckRateCounter();
        }

        AnalyticsWrapper.SendAssetToAssetTransition(isSwipe);
    }

    private void ToggleSectionComplete(bool state)
    {
        title.gameObject.SetActive(!state);
        scrollRegion.transform.parent.gameObject.SetActive(!state);
        sectionCompleteRegion.SetActive(state);
        if (currAsset.index == Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course).Count - 1) nextButton.interactable = !state;
        if (currAsset.index <= 1) prevButton.interactable = state;
    }

    private void JumpToNextAsset()
    {
        int i = currAsset.index + 1;
        for (; i < Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course).Count - 1 && (!(Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course)[i] is AssetList.Chapter)); ++i);
        JumpToAsset(i);
    }

    private void JumpToAsset(int assetIndex)
    {
        AssetList.Chapter nextAsset = Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course)[assetIndex] as AssetList.Chapter;
        MonoBehaviourSingleton<SetAssetScrollTarget>.instance.targetIndex = assetIndex;

        StartCoroutine(GetComponent<UIAnimationCopySource>().AnimateBetweenChildren(nextAsset, currAsset is AssetList.View && !(nextAsset is AssetList.View)));

        if(toolsMenuBackBtn.gameObject.activeInHierarchy) toolsMenuBackBtn.onClick.Invoke();
        if(moreMenuBackBtn.gameObject.activeInHierarchy) moreMenuBackBtn.onClick.Invoke();
    }

    private void CheckRateCounter()
    {
        if(PlayerPrefs.GetString(rateCounterVersionKey, string.Empty) != AnalyticsWrapper.versionNumber &&
            PlayerPrefs.GetInt(rateCounterAppOpenKey, 0) >= 4) 
        {
            int courseChangeCounter = PlayerPrefs.GetInt(rateCounterKey, 0) + 1;
            if(courseChangeCounter >= 5) DialogManager.MultiButtonDialog("enjoying", "please_rate", new[]{ "yes_rate_it", "dont_ask_again" }, delegate(string response)
                {
                    if(response == Localizer.Get("yes_rate_it")) DialogManager.OpenAppStoreReviewPage();
                    PlayerPrefs.SetString(rateCounterVersionKey, AnalyticsWrapper.versionNumber);
                    PlayerPrefs.DeleteKey(rateCounterKey);
                    PlayerPrefs.DeleteKey(rateCounterAppOpenKey);
                },
                delegate { ResetRateCounter(); },
                true
            );
            PlayerPrefs.SetInt(rateCounterKey, courseChangeCounter);
        }
    }

    public void ResetRateCounter()
    {
        PlayerPrefs.SetInt(rateCounterKey, 0);
    }

    public void TransitionToButtonSet(string btnSet)
    {
        MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition("mainButtons", btnSet);

        switch(btnSet)
        {
            case "buttonSet1": GUIMisc.RegisterBackFunction(ToolsBackFunctionality); break;
            case "buttonSet2": GUIMisc.RegisterBackFunction(MoreBackFunctionality); break;
        }
    }

    //tools button funcs
    public void ToolsBackFunctionality()
    {
        if(MonoBehaviourSingleton<NotecardManager>.instance.isActive)
        {
            if(MonoBehaviourSingleton<NotecardManager>.instance.ShouldPromptSaveOnClose())
            {
                DialogManager.MultiButtonDialog("save_before_closing", "", new[]{ "yes", "no" }, delegate(string result)
                {
                    if(result == Localizer.Get("yes")) noteFavoriteButton.isOn = true;
                    else MonoBehaviourSingleton<NotecardManager>.instance.Deactivate(true);
                }, 
                null,
                true);
            }
            else MonoBehaviourSingleton<NotecardManager>.instance.Deactivate(true);
            return;
        }

        MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition("buttonSet1", "mainButtons");
        GUIMisc.ClearBackFunction();
    }

    public void EmailButton()
    {
        EmailAndScreenshotFunctions.ShowEmailComposerWithLink(
            "mail_message_screenshot",
            "mail_message_screenshot_body",
            "mail_message_screenshot_link",
            "", true, true);
    }

    public void SaveButton()
    {
        EmailAndScreenshotFunctions.SaveScreenshotToDevice();
        AnalyticsWrapper.SendToolUseEvent("Save to Photos");
    }

    public void ToggleNotesMode(bool isOn)
    {
        favoriteButton.gameObject.SetActive(!isOn);
        noteFavoriteButton.gameObject.SetActive(isOn);
        toolsMenuBackBtnText.text = isOn? "done" : "back";

        if(drawToggle.isOn && !isOn) drawToggle.SetNoCallback(false);
    }

    public void ToggleDrawMode(bool isOn)
    {
        if(isOn)
        {
            MonoBehaviourSingleton<NotecardManager>.instance.telestraterIsActive = true;
            ToggleNotesMode(true);
        }
        else MonoBehaviourSingleton<NotecardManager>.instance.telestraterIsActive = false;
    }

    public void AddTextbox()
    {
        MonoBehaviourSingleton<NotecardManager>.instance.CreateTextbox();
        ToggleNotesMode(true);
    }

    public void ToggleFavorites(bool isOn)
    {
        Singleton<FavoritesManager>.instance.ToggleViewIsFavorite(currAsset);
        if(isOn)
        {
            MonoBehaviourSingleton<BannerMessageAnimator>.instance.AnimateWithMessage(Localizer.Get("view_saved"));
            AnalyticsWrapper.SendToolUseEvent("Favorite");
        }
    }

    public void SaveNotecard()
    {
        StartCoroutine(SaveNotecardCoroutine());
    }

    private IEnumerator SaveNotecardCoroutine()
    {
        noteFavoriteButton.isOn = false;
        yield return StartCoroutine(Singleton<FavoritesManager>.instance.MakeNewNotecard(
            noteFavoriteNameField.text, 
            currAsset, 0, 0, 
            Screen.width - (int)(rightBar.minWidth * ScaleFactor.scale), 
            Screen.height));
        AnalyticsWrapper.SendToolUseEvent("Note");
        MonoBehaviourSingleton<NotecardManager>.instance.telestraterModifiedSinceLastSave = 
            MonoBehaviourSingleton<NotecardManager>.instance.modifiedSinceLastSave = 
            false;
        yield return MonoBehaviourSingleton<BannerMessageAnimator>.instance.AnimateWithMessage(Localizer.Format("notecard_saved", Singleton<FavoritesManager>.instance.GetNotecardName(noteFavoriteNameField.text)));
        noteFavoriteNameField.text = "";
    }

    //more button funcs
    public void MoreBackFunctionality()
    {
        MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition("buttonSet2", "mainButtons");
        GUIMisc.ClearBackFunction();
    }

    public void ContactDialog(bool state)
    {
        if(!state) return;
        DialogManager.MultiButtonDialog("contact_us_hdr", "contact_us_msg", new[]{ "email_us_btn", "rate_us_btn", "cancel" }, delegate(string result) {
            if(result == Localizer.Get("email_us_btn")) EmailAndScreenshotFunctions.ShowEmailComposer("A message from an Anatomy & Physiology " + (DeviceManager.isPhoneVersion? "Android phone" : "Android tablet") + " user", "support@vendor.example", "", false, false);
            else if(result == Localizer.Get("rate_us_btn")) DialogManager.OpenAppStoreReviewPage();
            contactButton.isOn = false;
        }, delegate {
            contactButton.isOn = false;
        },
        true);
    }

    //news funcs
    public void OpenNewsURL()
    {
        Application.OpenURL("http://go.vendor.example/anatomy-and-physiology-android-customer-page");
    }

    //general purpose funcs
    public void OnReturnHome()
    {
        MonoBehaviourSingleton<UIAnimator>.instance.onAnimationComplete.AddListener(UnloadOnAnimationComplete);
        ResetRateCounter();
        GUIMisc.ClearBackFunction();
    }

    private void UnloadOnAnimationComplete()
    {
        Unload(true);
        ResetRightBar();
        LeftBarResizer.instance.ResetToActive();

        if(DeviceManager.isPhoneVersion)
        {
            MonoBehaviourSingleton<UIAnimator>.instance.GetAnimation<ContentBoxAnimation>("landmarkContentBox").active = false;
        }

        MonoBehaviourSingleton<UIAnimator>.instance.onAnimationComplete.RemoveListener(UnloadOnAnimationComplete);
    }

    public void ResetRightBar()
    {
        if(!mainButtons[0].transform.parent.gameObject.activeSelf)
        {
            mainButtons[0].transform.parent.gameObject.SetActive(true);
            for(int i = 0; i < mainButtons.Length; ++i) mainButtons[i].alpha = 1;

            for(int i = 0; i < mainButtonsAnims.Length; ++i) mainButtonsAnims[i].reverse = false;
            
            toolsMenuBackBtn.transform.parent.gameObject.SetActive(false);
            moreMenuBackBtn.transform.parent.gameObject.SetActive(false);
        }
    }

    public void Unload(bool unloadModels)
    {
        MonoBehaviourSingleton<SelectionFunctions>.instance.DeselectAll(true, false);

        foreach (Transform child in linkBox.transform) Destroy(child.gameObject);

        assetDescription = "";

        imageViewSprite = null;
        movieScreenSprite = null;
        movieScreen.onClick.RemoveAllListeners();

        if (unloadModels) {
            MonoBehaviourSingleton<SystemLoader>.instance.Unload();
            MonoBehaviourSingleton<HelpBubbleManager>.instance.SetHelpBubbleGroupWithName("ViewGroup", false);
        }
    }

    private void OnApplicationQuit(){ ResetRateCounter(); }
}
