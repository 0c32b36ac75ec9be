using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the asset viewer between its content panels: the children of this object that are
/// UIAnimator panels, one per chapter kind (the chapters' animTargets). The active one shows the
/// open chapter.
/// </summary>
public class UIAnimationCopySource : MonoBehaviour
{
    private UIAnimation activeChild
    {
        get
        {
            foreach (Transform child in transform)
            {
                UIAnimation panel = child.GetComponent<UIAnimation>();
                if (panel != null && child.gameObject.activeSelf)
                {
                    return panel;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Animates the open panel out and the panel with the given key in.
    /// </summary>
    public void AnimateFromActiveChildTo(string key)
    {
        MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition(activeChild, key);
    }

    /// <summary>
    /// Replaces the open chapter with next: the viewer is emptied (with the loaded models when
    /// unloadModels is set), next is loaded, and the panels swap when next shows in another one,
    /// once the transition that plays has finished (a new one would cut it short).
    /// </summary>
    public IEnumerator AnimateBetweenChildren(AssetList.Chapter next, bool unloadModels)
    {
        UIAnimation from = activeChild;
        GetComponent<AssetViewerManager>().Unload(unloadModels);
        yield return StartCoroutine(next.Execute(null));

        UIAnimation to = MonoBehaviourSingleton<UIAnimator>.instance.GetAnimation<UIAnimation>(next.animTarget);
        if (to != from)
        {
            while (MonoBehaviourSingleton<UIAnimator>.instance.isAnimating)
            {
                yield return null;
            }
            MonoBehaviourSingleton<UIAnimator>.instance.AnimateTransition(from, to);
        }
    }
}
