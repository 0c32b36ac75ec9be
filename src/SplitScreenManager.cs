/*
 * Switches the home and viewer UI between its normal and split-screen layouts by moving anchors,
 * sizes and parents of the referenced elements. Awake stores the static instance and caches the
 * edit button and right bar back button layout so the normal layout can be restored; the static
 * close methods need that instance. OnScreenSizeChange acts when ScreenAspectManager.IsToFromThird
 * reports a change, and OnToggleSplit moves the back button and quiz controls when split mode
 * turns on or off.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplitScreenManager : MonoBehaviour
{
    private static SplitScreenManager instance;

    [SerializeField] private LayoutGroup unitsSelector;
    [SerializeField] private UIAnimationIgnoreSingle mainRegion;
    [SerializeField] private ToggleBase unitsCollapseButton;
    [SerializeField] private RectTransform leftBar;
    [SerializeField] private RectTransform editButton;
    [SerializeField] private ToggleBase unitsToggle;
    [SerializeField] private ToggleBase quizToggle;
    [SerializeField] private RectTransform favoriteButton;

    [SerializeField] private GameObject rightBar;
    [SerializeField] private Transform rightBarMainButtons;
    [SerializeField] private RectTransform rightBarBack;
    [SerializeField] private Transform viewerMainRegion;

    [SerializeField] private GameObject[] quizBottomElements;
    [SerializeField] private Text selectQuizPromptText;
    
    private Vector2 editButtonPosn = Vector2.zero;
    private Vector2 editButtonAnchors = Vector2.zero;
    private Vector2 rightBarBackAnchorMin, rightBarBackAnchorMax;

    private void Awake()
    {
        instance = this;
        editButtonPosn = editButton.anchoredPosition;
        editButtonAnchors = editButton.anchorMax;
        rightBarBackAnchorMin = rightBarBack.anchorMin;
        rightBarBackAnchorMax = rightBarBack.anchorMax;
    }

    /// <summary>
    /// While IsSplitScreenThird is true the request is ignored, leaving the layout group as
    /// OnScreenSizeChange set it.
    /// </summary>
    public void SetUnitsSelectorActive(bool state)
    {
        if (!ScreenAspectManager.IsSplitScreenThird())
        {
            unitsSelector.enabled = state;
        }
    }

    public void ToggleHomeAnimation(bool state)
    {
        if (ScreenAspectManager.IsSplitScreenThird())
        {
            UIAnimationIgnoreSingle homeAnim = UIAnimator.instance.GetAnimation<UIAnimationIgnoreSingle>("home");
            homeAnim.branch = state ? 0 : 1;
        }
    }

    public void OnScreenSizeChange(float lastWidth)
    {
        bool toFromThird;
        if (ScreenAspectManager.IsToFromThird(lastWidth, out toFromThird))
        {
            // True disables the units layout group, switches the main region to branch 1 and
            // stretches it over its whole parent; false restores branch 0 and the layout group.
            unitsSelector.enabled = !toFromThird;
            mainRegion.branch = toFromThird ? 1 : 0;
            if (toFromThird)
            {
                (mainRegion.transform as RectTransform).anchorMin = Vector2.zero;
                (mainRegion.transform as RectTransform).anchorMax = Vector2.one;
                (mainRegion.transform as RectTransform).sizeDelta = Vector2.zero;
                (mainRegion.transform as RectTransform).anchoredPosition = Vector2.zero;
            }
            UIAnimationIgnoreSingle homeAnim = UIAnimator.instance.GetAnimation<UIAnimationIgnoreSingle>("home");
            // The home animation only takes branch 1 when toFromThird is true and the units panel
            // is not collapsed.
            homeAnim.branch = toFromThird && !unitsCollapseButton.isOn ? 1 : 0;

            // With the units panel open, its width and the left bar's x offset are set together; a
            // collapsed panel keeps its current values.
            if (!unitsCollapseButton.isOn)
            {
                (unitsSelector.transform as RectTransform).sizeDelta = new Vector2(toFromThird ? 0 : 293, (unitsSelector.transform as RectTransform).sizeDelta.y);
                leftBar.anchoredPosition = new Vector2(toFromThird ? 0 : 293, leftBar.anchoredPosition.y);
            }

            // Anchors are pinned to one point so anchoredPosition is measured from it; the other
            // case restores the values cached in Awake.
            editButton.anchorMin = new Vector2(toFromThird ? .0125f : editButtonAnchors.x, editButtonAnchors.y);
            editButton.anchorMax = editButton.anchorMin;
            editButton.anchoredPosition = toFromThird ? new Vector2(67.7f, -48.25f) : editButtonPosn;

            selectQuizPromptText.alignment = toFromThird ? TextAnchor.MiddleLeft : TextAnchor.MiddleCenter;
            // The prompt's width is its x offset times 1 or 2: an offset of 100 gives 100 when
            // toFromThird is true and 200 otherwise.
            selectQuizPromptText.rectTransform.sizeDelta = new Vector2(selectQuizPromptText.rectTransform.anchoredPosition.x * (toFromThird ? 1 : 2), selectQuizPromptText.rectTransform.sizeDelta.y);
        }

        // Quiz padding is updated on every call, even when no layout change was detected.
        Singleton<DataLoader>.instance.UpdateQuizPadding(ScreenAspectManager.IsSplitScreenMode() ? AssetsScroll.altElemHeight : AssetsScroll.elemHeight);
    }

    public void OnToggleSplit(bool isSplit)
    {
        // Split mode moves the favourite button into the band from one third to one half of its
        // parent's height; otherwise it fills the bottom sixth.
        favoriteButton.anchorMin = isSplit ? new Vector2(.0f, .3333333f) : Vector2.zero;
        favoriteButton.anchorMax = isSplit ? new Vector2(1f, .5f) : new Vector2(1f, .166666666f);

        foreach(GameObject g in quizBottomElements)
        {
            g.SetActive(!isSplit);
        }

        // An open quiz is exited and the asset scroll is told to show the units list on its next
        // enable; otherwise a selected quiz tab is swapped for units when splitting.
        if (QuizManager.instance.gameObject.activeInHierarchy)
        {
            SetAssetScrollTarget.instance.forceToUnits = true;
            QuizManager.instance.Exit();
        } else if (isSplit && quizToggle.gameObject.activeInHierarchy && quizToggle.isOn)
        {
            unitsToggle.isOn = true;
        }

        quizToggle.interactable = !isSplit;

        if (isSplit)
        {
            // Size is read before ResetRightBar and the reparenting, then reapplied as an inset of
            // 0 from the new parent's right and top edges.
            float oldWidth = rightBarBack.rect.width;
            float oldHeight = rightBarBack.rect.height;
            AssetViewerManager.instance.ResetRightBar();
            rightBarBack.SetParent(viewerMainRegion.parent, false);
            // Placed right after the viewer's main region among its siblings, so it draws over
            // that region.
            rightBarBack.SetSiblingIndex(viewerMainRegion.GetSiblingIndex() + 1);
            rightBarBack.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Right, 0, oldWidth);
            rightBarBack.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, oldHeight);

            rightBar.SetActive(false);
        } else
        {
            rightBar.SetActive(true);
            rightBarBack.SetParent(rightBarMainButtons, false);
            rightBarBack.SetSiblingIndex(0);
            // The cached anchors with zero size and offset make it fill its anchor rectangle
            // inside the button column again.
            rightBarBack.anchorMax = rightBarBackAnchorMax;
            rightBarBack.anchorMin = rightBarBackAnchorMin;
            rightBarBack.sizeDelta = Vector2.zero;
            rightBarBack.anchoredPosition = Vector2.zero;
        }
    }

    /// <summary>
    /// Outside split mode nothing happens; inside it the units panel is collapsed through the
    /// toggle.
    /// </summary>
    public static void CloseHomeScreenBar()
    {
        if (ScreenAspectManager.IsSplitScreenMode())
        {
            instance.unitsCollapseButton.isOn = false;
        }
    }

    /// <summary>
    /// With a populated sections bar, the split-mode collapse waits for the bar's close animation;
    /// otherwise it happens at once.
    /// </summary>
    public static void CloseSectionBar()
    {
        if (SectionsPopulator.instance.isPopulated)
        {
            if (ScreenAspectManager.IsSplitScreenMode())
            {
                UIAnimator.instance.onAnimationComplete.AddListener(OnAnimDoneCloseHomeScreenBar);
            } 
            UIAnimator.instance.AnimateTransition("sectionsBar", false);
        }
        else if (ScreenAspectManager.IsSplitScreenMode())
        {
            instance.unitsCollapseButton.isOn = false;
        }
    }

    private static void OnAnimDoneCloseHomeScreenBar()
    {
        // The listener removes itself first so it runs after one animation only.
        UIAnimator.instance.onAnimationComplete.RemoveListener(OnAnimDoneCloseHomeScreenBar);
        instance.unitsCollapseButton.isOn = false;
    }
}
