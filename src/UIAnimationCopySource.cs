using System.Collections;
using UnityEngine;

/// <summary>
/// Moves the asset viewer between its content panels. TODO(asset viewer issue).
/// </summary>
public class UIAnimationCopySource : MonoBehaviour
{
    public void AnimateFromActiveChildTo(string key) { }

    public IEnumerator AnimateBetweenChildren(AssetList.Chapter next, bool unloadModels)
    {
        yield return next.Execute(null);
    }
}
