/*
 * Manages a toggle group of visibility controls that fade or hide the selected objects, and the
 * rest of the scene, through GUIFunctions. The group is shown and wired only when the current
 * extra scene is outside a fixed list, unless keepEnabled is set. Once wired, selection events and
 * tap-to-fade events reset the toggles to the new state through SetNoCallback. Disabling the
 * component removes both listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class VisibilityButtons : ToggleGroupOverride
{
    [SerializeField] private bool keepEnabled;
    [SerializeField] private ToggleBase multiSelect;
    [SerializeField] private ToggleBase fade;
    [SerializeField] private ToggleBase hide;

    /// <summary>
    /// Extra scenes where the buttons stay hidden and events are not wired; names are matched
    /// exactly.
    /// </summary>
    static readonly List<string> scenesToDisable = new List<string> { "bone", "osteoporosis", "skeletal_landmarks", "skin", "tongue_surface", "vasculature" };

    public void Activate()
    {
        if (!scenesToDisable.Contains(MonoBehaviourSingleton<SystemLoader>.instance.currExtraScene))
        {
            gameObject.SetActive(true);
        }
    }

    public static bool CurrentSceneAllowsHiding()
    {
        return !scenesToDisable.Contains(MonoBehaviourSingleton<SystemLoader>.instance.currExtraScene);
    }

    public void AddEvents()
    {
        if (keepEnabled || CurrentSceneAllowsHiding())
        {
            // Listeners are added on each call; OnEnable calls this when keepEnabled is set, and
            // OnDisable removes them.
            MonoBehaviourSingleton<SelectionFunctions>.instance.onSelectWithObj.AddListener(SetVisibilityStates);
            MonoBehaviourSingleton<MobileControlFunctions>.instance.onTapToFade.AddListener(SetVisibilityStatesSimple);
        }
    }

    /// <summary>
    /// The nullable flag has three states: true leaves fade and hide off, false turns fade on, and
    /// null turns hide on, after every toggle is first cleared.
    /// </summary>
    public void SetVisibilityStatesSimple(bool? visibilityState)
    {
        SetAllTogglesOff();
        GUIFunctions.ClearOthersTimelines();

        fade.SetNoCallback(visibilityState == false);
        hide.SetNoCallback(visibilityState == null);
    }

    public void SetVisibilityStates(GameObject selectedObj)
    {        
        // No selection, or a selected object not tagged transObject, passes true and clears every
        // toggle; a transObject passes false, so fade shows as on.
        SetVisibilityStatesSimple(selectedObj == null || selectedObj.tag != "transObject");

        // With keepEnabled the buttons stay visible but cannot be used while nothing is selected.
        if (keepEnabled)
        {
            if (selectedObj == null)
            {
                foreach (ToggleBase toggle in m_Toggles)
                {
                    toggle.interactable = false;
                }
            }
            else
            {
                foreach (ToggleBase toggle in m_Toggles)
                {
                    toggle.interactable = true;
                }
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        if (multiSelect != null)
        {
            // Syncs the multi-select toggle with the selection state each time the group is
            // enabled.
            multiSelect.SetNoCallback(MonoBehaviourSingleton<SelectionFunctions>.instance.multiSelectOn);
        }

        if (keepEnabled)
        {
            AddEvents();
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        MonoBehaviourSingleton<SelectionFunctions>.instance.onSelectWithObj.RemoveListener(SetVisibilityStates);
        MonoBehaviourSingleton<MobileControlFunctions>.instance.onTapToFade.RemoveListener(SetVisibilityStatesSimple);
    }

    public void ToggleTransparent(bool shouldFade)
    {
        if (shouldFade)
        {
            // The order depends on direction: objects are shown before they are made transparent,
            // and made solid before they are shown.
            GUIFunctions.ShowSelectedObjects();
            GUIFunctions.TransparentSelectedObjects();
        }
        else
        {
            GUIFunctions.SolidSelectedObjects();
            GUIFunctions.ShowSelectedObjects();
        }
    }

    public void ToggleHidden(bool shouldHide)
    {
        if (shouldHide)
        {
            GUIFunctions.HideSelectedObjects();
        }
        else
        {
            GUIFunctions.ShowSelectedObjects();
        }
    }

    public void ToggleTransparentOthers(bool shouldFade)
    {
        if (shouldFade)
        {
            // When a timeline is present, fading the others goes through HideOthers with "trans"
            // instead of TransparentOthers.
            if (GUIFunctions.hasTimeline)
            {
                GUIFunctions.HideOthers("trans");
            }
            else
            {
                GUIFunctions.TransparentOthers("unity");
            }
        }
        else
        {
            GUIFunctions.SolidOthers();
        }
    }

    /// <summary>
    /// On hides the others through HideOthers with "unity"; off restores its snapshot, and does
    /// nothing once another visibility change has cleared it.
    /// </summary>
    public void ToggleHideOthers(bool shouldHide)
    {
        if (shouldHide || GUIFunctions.hasTimeline)
        {
            GUIFunctions.HideOthers("unity");
        }
    }

    protected override void SetToggle(int i, bool state)
    {
        // Group-driven state changes go through SetNoCallback instead of setting the toggle
        // directly.
        m_Toggles[i].SetNoCallback(state);
    }
}
