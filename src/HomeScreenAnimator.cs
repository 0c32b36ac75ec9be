using System.Collections;
using UnityEngine;

/// <summary>
/// The home screen's states. TODO(course list issue).
/// </summary>
public class HomeScreenAnimator : MonoBehaviourSingleton<HomeScreenAnimator>
{
    public bool currCheckState { get; private set; }

    public void SetCheckState(bool state) { currCheckState = state; }

    public void SetChapterState(bool state) { }

    public void AnimateBetweenAssetLists(IEnumerator change) { StartCoroutine(change); }

    public void AnimateAssetListIn() { }
}
