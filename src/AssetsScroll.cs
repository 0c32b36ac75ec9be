using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Action = System.Action;

public class AssetsScroll : LargeListScrollRect
{
    /// <summary>
    /// The height of each AssetScrollElement
    /// </summary>
    public const int elemHeight = 135;

    public const int altElemHeight = 106;

    /// <summary>
    /// If the state of this toggle is on,
    /// assets are interactable,
    /// if off, assetIcons are selectable
    /// </summary>
    [SerializeField]
    protected ToggleBase favoriteEditButton;

    /// <summary>
    /// The prefab instantiated for each header in the scroll
    /// </summary>
    [SerializeField]
    protected GameObject headerPrefab;

    /// <summary>
    /// The scroll view containing the system selection toggles
    /// </summary>
    [SerializeField]
    private ScrollRect systemsToggleScroll;

    /// <summary>
    /// The toggle group of the system selection toggles
    /// </summary>
    [SerializeField]
    private ToggleGroupOverride systemsToggleGroup;

    /// <summary>
    /// The toggle which switches between system and searching
    /// </summary>
    [SerializeField]
    private ToggleBase searchToggle;

    /// <summary>
    /// The components which stores the input of the search bar
    /// </summary>
    [SerializeField]
    private InputField searchField;

    /// <summary>
    /// The button which exits search mode and clears the input field
    /// </summary>
    [SerializeField]
    private Button searchClearBtn;

    /// <summary>
    /// The parameters of the child elements of this scroll.
    /// </summary>
    [SerializeField]
    private AssetScrollParameters childParams;

    /// <summary>
    /// The current way the assets are being displayed (by course/quiz index)
    /// </summary>
    private DataLoader.Orderings currOrdering;

    /// <summary>
    /// If search is toggled
    /// </summary>
    private bool searchIsOn;

    /// <summary>
    /// Whether search was on the last time that system selection was enabled
    /// </summary>
    private bool searchWasOn;

    /// <summary>
    /// The current system of the asset being viewed
    /// </summary>
    private int currSystem;

    /// <summary>
    /// The current section of the assets being viewed
    /// </summary>
    private int currSection;

    /// <summary>
    /// The results of the current search
    /// </summary>
    private List<AssetList.AssetListObject> searchResults = new List<AssetList.AssetListObject>();

    /// <summary>
    /// Used for calculating headers to display correctly 
    /// </summary>
    private TextGenerator headerTextGenerator;

    /// <summary>
    /// Used for calculating headers to display correctly 
    /// </summary>
    private TextGenerationSettings headerSettings;

    /// <summary>
    /// Whether to stop search on the first ensuing end edit call, used in ClearSearchAndExit
    /// </summary>
    private bool stopSearch;

    /// <summary>
    /// The last system toggle that was selected
    /// </summary>
    private ToggleBase lastActiveToggle;

    private bool asyncActive = true;

    private bool ignoreCategories
    {
        get { return searchIsOn || currOrdering == DataLoader.Orderings.Favorite; }
    }

    protected override int valuesCount
    {
        get { return searchIsOn ? searchResults.Count : Singleton<DataLoader>.instance.GetTopics(currOrdering).Count; }
    }

    protected override void Awake()
    {
        base.Awake();

        headerTextGenerator = new TextGenerator();

        Singleton<IndexAndSearchFunctions>.instance.Load();
        Singleton<FavoritesManager>.instance.LoadFromDisk();
        Singleton<FavoritesManager>.instance.ConvertAllOldViewsAndNotecards();

        for (int i = 0; i < systemsToggleScroll.content.childCount; i++)
        {
            // The loop index is copied so that each listener keeps its own system index.
            int sysIndex = i;
            GetSystemToggle(i).onValueChanged.AddListener(isSelected =>
            {
                if (isSelected)
                {
                    ScrollContentToSystem(sysIndex);
                    // The sections bar is only filled and shown when the home screen is not in its
                    // check state.
                    if (!MonoBehaviourSingleton<HomeScreenAnimator>.instance.currCheckState)
                    {
                        MonoBehaviourSingleton<SectionsPopulator>.instance.PopulateWithSections(GetSystemToggle(sysIndex).gameObject, sysIndex,
                            ScrollContentToSection);

                        MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition("sectionsBar", true);
                    }
                }
            });
        }

        // Any element can request a full rebuild of the scroll through this static hook. It points
        // at the most recently awoken instance.
        AssetsScrollElement.refresh = () => ResetElements(true);

        ResetElements(true);
    }

    protected override void Start()
    {
        base.Start();
        Refresh();
        // Relies on at least one system toggle being on at startup, or First throws.
        lastActiveToggle = systemsToggleGroup.ActiveToggles().First();
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // If systems are disabled, fade them out
        var nets = systemsToggleScroll.GetComponentsInChildren<ToggleBase>();
        // The first toggle stands in for all of them. Re-enabling restores the faded look that was
        // lost while the object was inactive.
        if (!nets[0].interactable)
        {
            foreach (ToggleBase t in systemsToggleScroll.GetComponentsInChildren<ToggleBase>())
            {
                SetSystemSelectorFade(false, t);
            }
        }
    }

    protected override float AddObjectToBottom(RectTransform child,
        LargeListScrollRectElement textElement)
    {
        float retVal = base.AddObjectToBottom(child, textElement);

        // Scrolling down only ever moves one system at a time, so the system advances only when
        // the new index equals the next system's start exactly. The last system has no successor
        // to compare against.
        if (!isJumping && !ignoreCategories && currSystem != Singleton<DataLoader>.instance.systemCount - 1 &&
            currIndex == Singleton<DataLoader>.instance.GetSystem(currOrdering, currSystem + 1))
        {
            SetSystem(++currSystem);
        }

        if (!isJumping && !ignoreCategories)
        {
            // Sections can be short enough that several start inside one step, so this loops until
            // the section bar catches up. It is skipped while jumping, because the jump code sets
            // currSystem and currSection itself.
            while (currSection < Singleton<DataLoader>.instance.sectionCount - 1 &&
                   currIndex >= Singleton<DataLoader>.instance.GetSection(currOrdering, currSection + 1))
            {
                SetSection(++currSection);
            }
        }

        return retVal;
    }

    protected override float AddObjectToTop(RectTransform child,
        LargeListScrollRectElement textElement)
    {
        // This runs before base.AddObjectToTop, so currIndex is still the old top. Reaching the
        // current system's first index means the new top belongs to the previous system.
        if (!isJumping && !ignoreCategories && currSystem != 0 &&
            currIndex == Singleton<DataLoader>.instance.GetSystem(currOrdering, currSystem))
        {
            SetSystem(--currSystem);
        }

        if (!isJumping && !ignoreCategories)
        {
            // Uses <= against the current section's start so that landing on a section boundary
            // from below moves back to the earlier section.
            while (currSection > 0 && currIndex <= Singleton<DataLoader>.instance.GetSection(currOrdering, currSection))
            {
                SetSection(--currSection);
            }
        }

        return base.AddObjectToTop(child, textElement);
    }

    /// <summary>
    /// Moves currChild to its correct parent based on isHeader.
    /// If a header, it grabs the first child of extraChildContainer,
    /// otherwise returns the first child of headerContainer.
    /// Creates a header if none exist.
    /// </summary>
    protected override RectTransform GetCorrectChild(bool isHeader, RectTransform currChild)
    {
        if (isHeader)
        {
            // A header is being wanted, so currChild is parked with the headers and a pooled
            // element comes back. This assumes extraChildContainer has at least one child.
            currChild.SetParent(headerContainer, false);
            return extraChildContainer.GetChild(0) as RectTransform;
        }
        // A normal element is being wanted, so currChild is parked in the spare element pool. A
        // header is then reused or created in its place.
        currChild.SetParent(extraChildContainer, false);
        if (headerContainer.childCount == 0)
        {
            var t = Instantiate(headerPrefab).transform as RectTransform;
            // The header text settings are captured once, when the first header is created, using
            // the first scroll child's width and unlimited height. Refresh later updates only the
            // width.
            headerSettings =
                t.GetComponentInChildren<Text>()
                    .GetGenerationSettings(new Vector2((transform.GetChild(0) as RectTransform).rect.width,
                        Mathf.Infinity));
            return t;
        }
        return headerContainer.GetChild(0) as RectTransform;

    }

    protected override float GetBufferOffset()
    {
        return m_ElementsAboveTop * childParams.height;
    }

    /// <summary>
    /// Checks if a given index is a header
    /// </summary>
    protected override bool ShouldIndexBeHeader(int index)
    {
        if (index < 0 || index >= valuesCount)
        {
            return false;
        }
        return (searchIsOn ? searchResults : Singleton<DataLoader>.instance.GetTopics(currOrdering))[index] is AssetList.Header;
    }

    /// <summary>
    /// Sets a given element
    /// </summary>
    protected override void SetElement(LargeListScrollRectElement textElement, int index, bool justText)
    {
        textElement.ResetWithContent((searchIsOn ? searchResults : Singleton<DataLoader>.instance.GetTopics(currOrdering))[index], justText, asyncActive);
    }

    public override void SimpleRefresh()
    {
        base.SimpleRefresh();
        asyncActive = true;
    }

    protected override void SimpleRefreshElement(int i, RectTransform child, out LargeListScrollRectElement textObj)
    {
        // Favourites are rebuilt with header and element pooling, because their rows can change
        // between refreshes.
        if (currOrdering == DataLoader.Orderings.Favorite)
        {
            SetCorrectChildAtIndex(i, i + currIndex, ref child, out textObj);
        }
        else
        {
            base.SimpleRefreshElement(i, child, out textObj);
        }
    }

    public void ResetElementsWithCourseInstant()
    {
        ResetElementsWithOrdering(true, true, DataLoader.Orderings.Course, true);
    }

    /// <summary>
    /// Reloads the content and list elements for the course listing
    /// </summary>
    /// <param name="shouldReset"></param>
    public void ResetElementsWithCourse(bool shouldReset)
    {
        if (shouldReset)
        {
            if (MonoBehaviourSingleton<SectionsPopulator>.instance.isPopulated)
            {
                MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition("sectionsBar", false);
            }
            if (currOrdering != DataLoader.Orderings.Course)
            {
                SplitScreenManager.CloseSectionBar();
            }
        }
        ResetElementsWithOrdering(shouldReset, true, DataLoader.Orderings.Course);
    }

    /// <summary>
    /// Reloads the content and list elements for the quiz listing
    /// </summary>
    /// <param name="shouldReset"></param>
    public void ResetElementsWithQuiz(bool shouldReset)
    {
        if (shouldReset)
        {
            // Animate sections bar
            if (MonoBehaviourSingleton<SectionsPopulator>.instance.isPopulated)
            {
                MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition("sectionsBar", false);
            }
        }
        ResetElementsWithOrdering(shouldReset, true, DataLoader.Orderings.Quiz);
    }

    /// <summary>
    /// Reloads the content and list elements for the favorite listing
    /// </summary>
    /// <param name="shouldReset"></param>
    public void ResetElementsWithFavorite(bool shouldReset)
    {
        // Edit mode is only turned off when leaving favourites.
        if (!shouldReset && AssetsScrollElement.editModeEnabled)
        {
            favoriteEditButton.isOn = false;
        }

        // Entering favourites turns the system selector off, since categories are ignored there.
        // Leaving it turns the selector back on and reselects the current system quietly.
        ToggleSystemSelector(!shouldReset);
        if (shouldReset)
        {
            SplitScreenManager.CloseSectionBar();
        }

        if (!shouldReset)
        {
            GetSystemToggle(currSystem).SetNoCallback(true);
        }
        if (ResetElementsStart(shouldReset, true, true, DataLoader.Orderings.Favorite))
        {
            return;
        }

        MonoBehaviourSingleton<HomeScreenAnimator>.instance.AnimateBetweenAssetLists(Singleton<FavoritesManager>.instance.Load(() =>
        {
            ResetElementsBody(DataLoader.Orderings.Favorite);
            // The edit button stays hidden in the one-third split-screen layout.
            if (!ScreenAspectManager.IsSplitScreenThird(-1f))
            {
                favoriteEditButton.gameObject.SetActive(true);
            }
        }));
    }

    private void ResetElementsNotFavorite()
    {
        asyncActive = false;
        // A non-favourite list reopens at the current section's start. rollback is false because
        // the body has just reset the elements.
        JumpToIndex(Singleton<DataLoader>.instance.GetSection(currOrdering, currSection), false);
        favoriteEditButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Base element reset function.
    /// Resets scroll element tranform and content object lists
    /// </summary>
    protected void ResetElementsWithOrdering(bool shouldReset, bool checkIsSame, DataLoader.Orderings? ordering, bool forceInstant = false)
    {
        if (ResetElementsStart(shouldReset, checkIsSame, !forceInstant, ordering))
        {
            return;
        }
        // A null ordering means search results. They are drawn with course elements and have no
        // edit button.
        if (ordering == null)
        {
            ResetElementsBody(ordering);
            favoriteEditButton.gameObject.SetActive(false);
        }
        else if (forceInstant)
        {
            ResetElementsBody(ordering);
            ResetElementsNotFavorite();
        }
        else
        {
            MonoBehaviourSingleton<HomeScreenAnimator>.instance.AnimateBetweenAssetLists(
                ResetElementsBodyCoroutine(ordering, ResetElementsNotFavorite));
        }
    }
    public void ResetSystemToggle(bool shouldReset)
    {
        CheckResetSystemToggle(shouldReset);
    }

    private bool CheckResetSystemToggle(bool shouldReset)
    {
        // Only used once after leaving search. It re-selects the current system toggle without
        // firing its listener, so scrolling does not jump, unless the list entered (favorites)
        // has turned the selector off.
        if (searchWasOn && shouldReset)
        {
            searchWasOn = false;
            if (GetSystemToggle(currSystem).interactable)
            {
                GetSystemToggle(currSystem).SetNoCallback(true);
            }
            return true;
        }
        return false;
    }
    private bool ResetElementsStart(bool shouldReset, bool checkIsSame, bool fadeAssetListIn, DataLoader.Orderings? ordering)
    {
        // Returns true when nothing should be rebuilt. That is the case when the caller did not
        // ask for a reset, or when the requested ordering is already shown and checkIsSame is set.
        // Even then, a pending system-toggle restore after search takes priority and forces a
        // rebuild. A null ordering never counts as the same, so search results are always rebuilt.
        if (!CheckResetSystemToggle(shouldReset) && (!shouldReset || (checkIsSame && currOrdering == ordering && ordering != null)))
        {
            if (shouldReset && fadeAssetListIn)
            {
                MonoBehaviourSingleton<HomeScreenAnimator>.instance.AnimateAssetListIn();
            }
            return true;
        }
        return false;
    }

    IEnumerator ResetElementsBodyCoroutine(DataLoader.Orderings? ordering, Action OnComplete)
    {
        // Waits one frame so the list animation can start before the costly rebuild.
        yield return null;
        ResetElementsBody(ordering);
        if (OnComplete != null)
        {
            OnComplete();
        }
    }

    private void ResetElementsBody(DataLoader.Orderings? ordering)
    {
        // Async content loading stays off while every child is reassigned, and is turned back on
        // at the end.
        asyncActive = false;

        ResetElements(false);

        // Reset the position of this scroll to the first element if needed
        (transform as RectTransform).anchoredPosition = Vector2.zero;

        if (ordering != null)
        {
            currOrdering = (DataLoader.Orderings)ordering;
        }

        // Replace with assets/quiz
        AssetsScrollElement currScript;
        LargeListScrollRectElement currTextElem;
        for (int i = 0; i < transform.childCount; i++)
        {
            RectTransform t = transform.GetChild(i) as RectTransform;
            currScript = GetCorrectChild<AssetsScrollElement>(false, ref t);
            t.SetSiblingIndex(i);
            if (ordering == null)
            {
                currScript.ResetForContentType(DataLoader.Orderings.Course);
            }
            else
            {
                currScript.ResetForContentType((DataLoader.Orderings)ordering);
            }
            SetCorrectChildAtIndex(i, i, ref t, out currTextElem);

            SetElementCorrected(currTextElem, i, false);
        }
        asyncActive = true;
    }

    /// <summary>
    /// Returns the RectTransform of the given system toggle
    /// </summary>
    private RectTransform GetSystemToggleRect(int index)
    {
        return systemsToggleScroll.content.GetChild(index) as RectTransform;
    }

    /// <summary>
    /// Returns the toggle of the given system
    /// </summary>
    private ToggleBase GetSystemToggle(int index)
    {
        return systemsToggleScroll.content.GetChild(index).GetComponent<ToggleBase>();
    }

    /// <summary>
    /// Shifts the system selector to display the given system
    /// </summary>
    private void SetSystem(int index)
    {
        GetSystemToggle(index).SetNoCallback(true);
        RectTransform currNetwork = GetSystemToggleRect(index);

        // If toggle is above
        if (-currNetwork.anchoredPosition.y < systemsToggleScroll.content.anchoredPosition.y)
        {
            systemsToggleScroll.content.anchoredPosition = new Vector2(systemsToggleScroll.content.anchoredPosition.x,
                                                                -currNetwork.anchoredPosition.y);
        }

        // If toggle is below
        float botOfToggle = -currNetwork.anchoredPosition.y + currNetwork.rect.height;
        float botOfCanvas = systemsToggleScroll.content.anchoredPosition.y + (systemsToggleScroll.transform as RectTransform).rect.height;
        if (botOfToggle > botOfCanvas)
        {
            systemsToggleScroll.content.anchoredPosition = new Vector2(systemsToggleScroll.content.anchoredPosition.x,
                                                        botOfToggle - (systemsToggleScroll.transform as RectTransform).rect.height);
        }
    }

    /// <summary>
    /// Shifts the sections bar to display the given section, hiding it if that fails
    /// </summary>
    private void SetSection(int index)
    {
        // If the sections bar cannot show this section, it is hidden rather than left showing a
        // wrong section.
        if (MonoBehaviourSingleton<SectionsPopulator>.instance.isPopulated &&
            !MonoBehaviourSingleton<SectionsPopulator>.instance.SetSection(index))
        {
            MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition("sectionsBar", false);
        }
    }

    /// <summary>
    /// Scrolls to a given course/asset type listing
    /// </summary>
    public void ScrollContentToSystem(int sysIndex)
    {
        asyncActive = false;
        JumpToIndex(Singleton<DataLoader>.instance.GetSystem(currOrdering, sysIndex));
        currSystem = sysIndex;
        // The system's first section becomes current, so scroll tracking starts from the right
        // section.
        currSection = Singleton<DataLoader>.instance.GetSectionMap(sysIndex);
    }

    /// <summary>
    /// Scroll to a given course/asset index listing
    /// </summary>
    public void ScrollContentToSection(int secIndex)
    {
        asyncActive = false;
        JumpToIndex(Singleton<DataLoader>.instance.GetSection(currOrdering, secIndex));
        currSection = secIndex;
    }

    public IEnumerator JumpToIndexAndUpdate(int index, bool refresh)
    {
        asyncActive = false;
        scroll.velocity = Vector2.zero;
        if (refresh)
        {
            Refresh();
            yield return new WaitForFixedUpdate();
            // After the yield, other code may have switched async loading back on during the
            // frame, so it is turned off again before jumping.
            asyncActive = false;
        }

        // The selectors are stepped through the boundaries between the old index and the new one
        // before the jump happens, because JumpToIndex sets isJumping and the add-object hooks
        // skip the update during it.
        if (index > currIndex)
        {
            while (currSystem != Singleton<DataLoader>.instance.systemCount - 1 &&
                   index >= Singleton<DataLoader>.instance.GetSystem(currOrdering, currSystem + 1))
            {
                SetSystem(++currSystem);
            }
            while (currSection != Singleton<DataLoader>.instance.sectionCount - 1 &&
                   index >= Singleton<DataLoader>.instance.GetSection(currOrdering, currSection + 1))
            {
                SetSection(++currSection);
            }
        }
        else if (index < currIndex)
        {
            // Going backwards moves the system back by one while the index is before the current
            // system's start.
            while (currSystem != 0 && index < Singleton<DataLoader>.instance.GetSystem(currOrdering, currSystem))
            {
                SetSystem(--currSystem);
            }
            while (currSection != 0 && index < Singleton<DataLoader>.instance.GetSection(currOrdering, currSection))
            {
                SetSection(--currSection);
            }
        }
        JumpToIndex(index);
    }

    /// <summary>
    /// Efficiently scrolls to a given element index
    /// </summary>
    protected override void JumpToIndex(int index, bool rollback = true)
    {
        scroll.velocity = Vector2.zero;
        if (rollback)
        {
            RollBackToCurrentTop();
        }

        // The upper bound is valuesCount, not valuesCount - 1, so a jump can land one past the
        // last item. Jumping to 0 with an empty list leaves currIndex unchanged and does nothing.
        index = Mathf.Clamp(index, 0, valuesCount);

        if (currIndex != index)
        {
            isJumping = true;
            paddingDelta = 0;
            float pad = 0;

            while (currIndex < index)
            {
                OnJump(1, ref pad, ref paddingDelta);
                currIndex++;
            }
            while (currIndex > index)
            {
                currIndex--;
                OnJump(-1, ref pad, ref paddingDelta);
            }
            currPadding += pad;

            for (int i = 0; i < transform.childCount; i++)
            {
                RectTransform t = transform.GetChild(i) as RectTransform;
                LargeListScrollRectElement textElem;
                SetCorrectChildAtIndex(i, i + currIndex, ref t, out textElem);

                SetElementCorrected(textElem, i + currIndex, false);
            }
            LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        }
    }

    /// <summary>
    /// Moves two running totals by one row in the direction of delta. pad tracks the row leaving
    /// the buffer above the top (index currIndex - m_ElementsAboveTop), and padDelt tracks the row
    /// at currIndex. A header adds its text height plus spacing and any other row adds
    /// childParams.height plus spacing. With height 135 and spacing 10, stepping past three plain
    /// rows adds 435 to each total.
    /// </summary>
    private void OnJump(int delta, ref float pad, ref float padDelt)
    {
        // Below m_ElementsAboveTop there is no row above the buffer to look at, so that row is
        // counted at the plain element height.
        if (currIndex >= m_ElementsAboveTop && ShouldIndexBeHeader(currIndex - m_ElementsAboveTop))
        {
            pad += delta * (GetHeaderSize(currIndex - m_ElementsAboveTop) + m_Spacing);
            
        }
        else
        {
            pad += delta * (childParams.height + m_Spacing);
        }
        if (ShouldIndexBeHeader(currIndex))
        {
            padDelt += delta * (GetHeaderSize(currIndex) + m_Spacing);
        }
        else
        {
            padDelt += delta * (childParams.height + m_Spacing);
        }
    }

    /// <summary>
    /// Resizes each header based on current assets text and
    /// changes paddingDelta to account for the new sizes.
    /// Used in response to orientation change.
    /// </summary>
    public override void Refresh()
    {
        Debug.Log("Refreshing");
        asyncActive = false;
        isJumping = true;

        int tempIndex = currIndex;
        paddingDelta = 0;
        // Padding is rebuilt from scratch: it starts at minus the buffer height and then every row
        // before the saved index is added again. This uses the current header width and element
        // height, so it also covers orientation and split changes.
        currPadding = -GetBufferOffset();
        Rect brect = (transform.GetChild(0) as RectTransform).rect;
        // Header text must be measured at the new width before the loop below, or wrapped header
        // heights would be computed for the old width.
        headerSettings.generationExtents = new Vector2(brect.width, Mathf.Infinity);
        currIndex = 0;
        while (currIndex < tempIndex)
        {
            OnJump(1, ref currPadding, ref paddingDelta);
            currIndex++;
        }
        // The current scroll offset is taken off so the visible rows stay in place after the
        // padding is rebuilt.
        paddingDelta -= (transform as RectTransform).anchoredPosition.y;
        LayoutRebuilder.MarkLayoutForRebuild(transform as RectTransform);
        foreach (RectTransform current in headerContainer)
        {
            current.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,
                (transform.GetChild(0) as RectTransform).rect.width);
        }
    }

    /// <summary>
    /// How much larger a header should be than the standard element height
    /// </summary>
    private float GetHeaderSize(int index)
    {
        // The header's height is the preferred height of its name wrapped to the first child's
        // width, plus a fixed 39. A name that wraps to 60 gives a header of 99. A padding row
        // has its own height.
        AssetList.AssetListObject header = (searchIsOn ? searchResults : Singleton<DataLoader>.instance.GetTopics(currOrdering))[index];
        return header is AssetList.Padding ? (header as AssetList.Padding).height :
            headerTextGenerator.GetPreferredHeight(header.name, headerSettings) + 39;
    }

    public void OnScreenResize(float oldWidth)
    {
        // A negative oldWidth skips the refresh. It waits for end of frame so the layout has the
        // new sizes first.
        if (oldWidth >= 0 && gameObject.activeInHierarchy)
        {
            StartCoroutine(RefreshAtEndOfFrame());
        }

        bool isThird;
        // When switching into or out of the one-third layout while showing favourites, edit mode
        // is left and the edit button is hidden in one-third.
        if (ScreenAspectManager.IsToFromThird(oldWidth, out isThird) && currOrdering == DataLoader.Orderings.Favorite)
        {
            if (AssetsScrollElement.editModeEnabled)
            {
                favoriteEditButton.isOn = false;
            }
            favoriteEditButton.gameObject.SetActive(!isThird);
        }

        if (gameObject.activeInHierarchy)
        {
            ResetTextSize();
        }
    }

    private IEnumerator RefreshAtEndOfFrame()
    {
        yield return new WaitForEndOfFrame();
        Refresh();
    }

    /// <summary>
    /// Toggles search off and on, and resets content at the same time
    /// </summary>
    public void ToggleSearch(bool isOn)
    {
        ToggleSearch(isOn, true);
    }
    public void ToggleSearch(bool isOn, bool searchNow)
    {
        if (isOn != searchIsOn)
        {
            searchIsOn = isOn;

            // Search hides the system selector. Leaving search brings it back.
            ToggleSystemSelector(!isOn);

            if (isOn && MonoBehaviourSingleton<SectionsPopulator>.instance.isPopulated)
            {
                MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition("sectionsBar", false);
            }
            searchClearBtn.gameObject.SetActive(isOn);
            if (isOn)
            {
                if (searchNow)
                {
                    searchField.ActivateInputField();
                    Search(searchField.text);
                }
                else
                {
                    // With searchNow false, the current results are only redrawn, without running
                    // a new query.
                    ResetElementsWithOrdering(true, false, null);
                }
            }
            else
            {
                // searchWasOn makes Search ignore the end-edit that follows leaving search, until
                // a reset clears it.
                searchIsOn = false;
                searchWasOn = true;
                // When the results list is the course topics list itself, it must not be cleared,
                // because that would empty the shared topic data.
                if (searchResults != Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course))
                {
                    searchResults.Clear();
                }
            }
        }
    }

    /// <summary>
    /// Activates and deactivates the system selector, whether or not one can be toggled
    /// </summary>
    /// <param name="isOn"></param>
    public void ToggleSystemSelector(bool isOn)
    {
        if (isOn)
        {
            // While enabled, a system must always be selected. Disabling turns every toggle off.
            systemsToggleScroll.GetComponentInChildren<ToggleGroupOverride>().allowSwitchOff = false;
        }
        else
        {
            systemsToggleScroll.GetComponentInChildren<ToggleGroupOverride>().SetAllTogglesOff();
        }
        foreach (ToggleBase t in systemsToggleScroll.GetComponentsInChildren<ToggleBase>())
        {
            t.interactable = isOn;
            SetSystemSelectorFade(isOn, t);
        }
    }

    /// <summary>
    /// If a toggle is unselectable, fade out the Graphic elements within the toggle
    /// </summary>
    public void SetSystemSelectorFade(bool isOn, ToggleBase t)
    {
        if (t.transition == Selectable.Transition.ColorTint)
        {
            foreach (Graphic g in t.GetComponentsInChildren<Graphic>())
            {
                // The target graphic is left to the toggle's own tint, and only child graphics are
                // faded.
                if (g != t.targetGraphic)
                {
                    g.CrossFadeColor(isOn ? Color.white : t.colors.disabledColor * t.colors.colorMultiplier,
                        t.colors.fadeDuration,
                        true, true);
                }
            }
        }
    }

    /// <summary>
    /// Called when the input field loses focus, searches with the entered query
    /// </summary>
    public void SeachOnEndEdit(string query)
    {
        // An empty query does nothing. The search runs here only when the search toggle is not
        // already on.
        if (query != string.Empty)
        {
            SplitScreenManager.CloseSectionBar();

            if (!searchToggle.isOn)
            {
                Search(query);
            }
        }
    }

    /// <summary>
    /// Searches for matching assets based on the given input,
    /// then calls a refresh of the scroll objects to display them.
    /// </summary>
    public void Search(string query)
    {
        // ClearSearchAndExit sets this flag so that clearing the text, which can trigger an
        // end-edit search, is swallowed once.
        if (stopSearch)
        {
            stopSearch = false;
            return;
        }
        if (!searchWasOn)
        {
            searchToggle.SetNoCallback(true);
            ToggleSearch(true, false);
            // A null result from the search is treated as an empty list, so valuesCount and
            // indexing stay valid.
            searchResults = Singleton<IndexAndSearchFunctions>.instance.Search(query) ?? new List<AssetList.AssetListObject>();
            ResetElementsWithOrdering(true, false, null);
        }
    }

    /// <summary>
    /// Clears the search field and exits search mode
    /// </summary>
    public void ClearSearchAndExit()
    {
        stopSearch = true;
        searchField.text = string.Empty;
        lastActiveToggle.isOn = true;
    }

    public void TrackLastToggle(bool isOn)
    {
        if (isOn)
        {
            lastActiveToggle = systemsToggleGroup.ActiveToggles().First();
        }
    }

    /// <summary>
    /// Controls whether favorites entries are editable
    /// </summary>
    /// <param name="isOn"></param>
    public void ToggleFavoritesEditMode(bool isOn)
    {
        AssetsScrollElement.editModeEnabled = isOn;
        favoriteEditButton.GetComponentInChildren<LocalizedText>().text = isOn ? "done" : "edit";
        SimpleRefresh();
    }

    public void OnToggleSplit(bool isSplit)
    {
        // Split view uses the shorter row height. Refresh then rebuilds the padding for it.
        SingletonParam<AssetScrollParameters>.instance.height = isSplit ? altElemHeight : elemHeight;
        Refresh();
    }

    public void ResetTextSize()
    {
        AssetsScrollElement currElement;
        for (int i = 0; i < transform.childCount; i++)
        {
            currElement = transform.GetChild(i).GetComponent<AssetsScrollElement>();
            ResetTextSize(currElement);
        }
        // The pooled elements are briefly activated so their text can be updated, then hidden
        // again.
        extraChildContainer.gameObject.SetActive(true);
        for (int i = 0; i < extraChildContainer.childCount; i++)
        {
            currElement = extraChildContainer.GetChild(i).GetComponent<AssetsScrollElement>();
            ResetTextSize(currElement);
        }
        extraChildContainer.gameObject.SetActive(false);
    }

    private void ResetTextSize(AssetsScrollElement currElement)
    {
        // Best-fit text is used only in full screen. It is written only when it differs.
        if (currElement != null &&
            ScreenAspectManager.IsFullScreen() != currElement.GetText().resizeTextForBestFit)
        {
            currElement.GetText().resizeTextForBestFit = ScreenAspectManager.IsFullScreen();
        }
    }
}
