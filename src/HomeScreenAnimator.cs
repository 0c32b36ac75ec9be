using System.Collections;
using UnityEngine;

/// <summary>
/// The home screen's regions: the asset list (the chapter state) and the checklist (the check
/// state). Switching between asset lists fades the list out, makes the change and fades it back in.
/// </summary>
public class HomeScreenAnimator : MonoBehaviourSingleton<HomeScreenAnimator>
{
    [SerializeField] private CanvasGroup m_AssetList;
    [SerializeField] private CanvasGroup m_Checklist;

    public bool currCheckState { get; private set; }

    public void SetCheckState(bool state)
    {
        currCheckState = state;
        Show(m_Checklist, state);
    }

    public void SetChapterState(bool state)
    {
        Show(m_AssetList, state);
    }

    public void AnimateBetweenAssetLists(IEnumerator change)
    {
        StartCoroutine(MonoBehaviourSingleton<UIAnimator>.instance.AnimateWithMiddleStep(change, (value, reverse) => m_AssetList.alpha = value));
    }

    /// <summary>
    /// Fades the asset list in from where a fade left it.
    /// </summary>
    public void AnimateAssetListIn()
    {
        if (m_AssetList.alpha < 1)
        {
            StartCoroutine(MonoBehaviourSingleton<UIAnimator>.instance.CoroutineAnimation(value => m_AssetList.alpha = Mathf.Max(m_AssetList.alpha, value), true));
        }
    }

    private static void Show(CanvasGroup group, bool state)
    {
        if (group != null)
        {
            group.alpha = state ? 1 : 0;
            group.interactable = group.blocksRaycasts = state;
        }
    }
}
