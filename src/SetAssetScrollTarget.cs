/*
 * Applies a pending jump or refresh to the AssetsScroll on the same object each time it is
 * enabled. Other code sets targetIndex, targetIsReviewChecklist, forceToUnits and refreshOnEnable
 * beforehand, and OnEnable reads them once and resets them, with -1 in targetIndex meaning no
 * jump.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(AssetsScroll))]
public class SetAssetScrollTarget : MonoBehaviourSingleton<SetAssetScrollTarget>
{
    public int targetIndex { private get; set; }
    public bool targetIsReviewChecklist { private get; set; }
    public bool forceToUnits { private get; set; }
    public bool refreshOnEnable { private get; set; }

    [SerializeField] private ToggleBase m_UnitsToggle;
    [SerializeField] private ToggleBase m_ChecklistToggle;

    private bool resetTextOnEnable = false;
    private AssetsScroll scroll;

    protected override void Awake()
    {
        base.Awake();

        targetIndex = -1;
        scroll = GetComponent<AssetsScroll>();
    }

    private void OnEnable()
    {
        // forceToUnits only switches to the units list when no jump is pending; a pending jump
        // picks its own list below.
        if (forceToUnits && !m_UnitsToggle.isOn && targetIndex < 0)
        {
            m_UnitsToggle.isOn = true;
        }
        else if (targetIndex >= 0)
        {
            if (targetIsReviewChecklist)
            {
                // A checklist already shown is switched off and on again; otherwise the toggle and
                // home screen regions are set to the checklist first.
                if (m_ChecklistToggle.isOn)
                {
                    ChecklistContent.instance.OnSwitchToChecklist(false);
                }
                else
                {
                    SetChecklistDisplayRegion(true);
                }

                ChecklistContent.instance.OnSwitchToChecklist(true);
            }
            else
            {
                if (m_ChecklistToggle.isOn)
                {
                    // Switching off is allowed while the checklist is turned off, then forbidden
                    // again after the units toggle is set without firing callbacks.
                    m_ChecklistToggle.group.allowSwitchOff = true;
                    ChecklistContent.instance.OnSwitchToChecklist(false);
                    SetChecklistDisplayRegion(false);
                }

                m_UnitsToggle.SetNoCallback(true);
                m_ChecklistToggle.group.allowSwitchOff = false;
            }

            // The list is reset before the coroutine jumps to targetIndex, receiving
            // refreshOnEnable before it is cleared.
            scroll.ResetElementsWithCourseInstant();
            StartCoroutine(scroll.JumpToIndexAndUpdate(targetIndex, refreshOnEnable));
            targetIndex = -1;
            targetIsReviewChecklist = false;
            refreshOnEnable = false;
        }
        else if (refreshOnEnable)
        {
            scroll.Refresh();
            refreshOnEnable = false;
        }
        else
        {
            scroll.SimpleRefresh();
        }
        // Forcing the units list acts on this enable only, also when a jump took over or the
        // units list was already on.
        forceToUnits = false;

        if (resetTextOnEnable)
        {
            scroll.ResetTextSize();
            resetTextOnEnable = false;
        }
    }

    private void SetChecklistDisplayRegion(bool state)
    {
        m_ChecklistToggle.SetNoCallback(state);
        HomeScreenAnimator.instance.SetCheckState(state);
        HomeScreenAnimator.instance.SetChapterState(!state);
    }

    /// <summary>
    /// Only a width of 0 or more while inactive is recorded; the refresh and text size reset then
    /// run on the next OnEnable.
    /// </summary>
    public void OnScreenResize(float oldWidth)
    {
        if (oldWidth >= 0 && !gameObject.activeInHierarchy)
        {
            refreshOnEnable = true;
            resetTextOnEnable = true;
        }
    }
}
