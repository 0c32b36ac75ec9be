using UnityEngine;

/// <summary>
/// Help bubbles shown by group. TODO(asset viewer issue).
/// </summary>
public class HelpBubbleManager : MonoBehaviourSingleton<HelpBubbleManager>
{
    public void SetHelpBubbleGroupWithName(string groupName, bool state) { }
}
