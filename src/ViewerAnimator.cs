/*
 * Drives the sliding panels of the viewer screen: the left bar, the anatomy content box, the
 * landmark content box and the visibility buttons. On phones, AnimateLeftBar pairs the left bar
 * with whichever content box applies and passes both to the UIAnimator singleton so they move as
 * one transition. On other devices the bar moves alone. OnSelectOrDeselect slides the anatomy box
 * when the selection changes. OnToggleSplit snaps the boxes straight to their in or out positions,
 * without animating, when split mode changes.
 */
using UnityEngine;

public class ViewerAnimator : MonoBehaviour
{
    /// <summary>
    /// Both viewer properties look their panel up by name through the UIAnimator singleton on every
    /// read, so that singleton needs animations registered as anatomyViewer and landmarkViewer.
    /// </summary>
    private GameObject anatomyViewer { get { return MonoBehaviourSingleton<UIAnimator>.instance.GetAnimation<UIAnimation>("anatomyViewer").gameObject; } }
    private GameObject landmarkViewer { get { return MonoBehaviourSingleton<UIAnimator>.instance.GetAnimation<UIAnimation>("landmarkViewer").gameObject; } }

    [SerializeField] private BasicUIAnimation leftBar;
    [SerializeField] private ContentBoxAnimation contentBox;
    [SerializeField] private ContentBoxAnimation landmarkContentBox;
    [SerializeField] private UIAnimationLinkBase visibilityButtons;

    void Awake()
    {
        if (DeviceManager.isPhoneVersion)
        {
            // On phones the landmark box starts with its active flag off; OnToggleSplit sets the
            // flag again whenever split mode changes.
            landmarkContentBox.active = false;
        }
    }

    public void AnimateLeftBar(bool state)
    {
        if (DeviceManager.isPhoneVersion)
        {
            // Order of checks on phones: an open landmark viewer comes first, then an existing
            // selection, which moves the anatomy box with the bar; with neither, the bar moves
            // alone.
            if (landmarkViewer.activeInHierarchy)
            {
                MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransitionBasedOnState(landmarkContentBox, leftBar, state);
            }
            else if (MonoBehaviourSingleton<SelectionFunctions>.instance.lastSelectedObject != null)
            {
                MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransitionBasedOnState(contentBox, leftBar, state);
            }
            else
            {
                leftBar.Animate(state);
            }
        }
        else
        {
            leftBar.Animate(state);
        }
    }

    public void OnSelectOrDeselect(bool state)
    {
        if (!ScreenAspectManager.IsSplitScreenMode())
        {
            // Skipped in split-screen mode, and on phones also while the left bar toggle is on,
            // when AnimateLeftBar's paired transition moves this box.
            if (!DeviceManager.isPhoneVersion || !LeftBarResizer.instance.leftBarToggleIsOn)
            {
                contentBox.Animate(state);
            }
        }
    }

    public void OnToggleSplit(bool isSplit)
    {
        if (anatomyViewer.activeInHierarchy && MonoBehaviourSingleton<SelectionFunctions>.instance.lastSelectedObject != null)
        {
            // Positions are written directly, not animated: split parks the box at its out value
            // and unsplit returns it to its in value, and the visibility buttons follow with their
            // current in and out offsets.
            contentBox.active = !isSplit;
            (contentBox.transform as RectTransform).anchoredPosition = new Vector2((contentBox.transform as RectTransform).anchoredPosition.x, isSplit ? contentBox.outValue : contentBox.inValue);

            visibilityButtons.gameObject.SetActive(!isSplit);
            (visibilityButtons.transform as RectTransform).anchoredPosition = new Vector2((visibilityButtons.transform as RectTransform).anchoredPosition.x, isSplit ? visibilityButtons.currOut : visibilityButtons.currIn);
        }

        // The landmark box is reset on every split change, whichever viewer is showing.
        if (isSplit)
        {
            landmarkContentBox.active = false;
            (landmarkContentBox.transform as RectTransform).anchoredPosition = new Vector2((landmarkContentBox.transform as RectTransform).anchoredPosition.x, landmarkContentBox.outValue);
        }
        else
        {
            landmarkContentBox.active = true;
            (landmarkContentBox.transform as RectTransform).anchoredPosition = new Vector2((landmarkContentBox.transform as RectTransform).anchoredPosition.x, landmarkContentBox.inValue);
        }
    }
}
