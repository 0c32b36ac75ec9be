using UnityEngine;

/// <summary>
/// Notes mode over the viewer. TODO(favorites issue).
/// </summary>
public class NotecardManager : MonoBehaviourSingleton<NotecardManager>
{
    public bool isActive { get; private set; }
    public bool telestraterIsActive { get; set; }
    public bool telestraterModifiedSinceLastSave { get; set; }
    public bool modifiedSinceLastSave { get; set; }

    public bool InteractingWithTextbox() { return false; }

    public bool ShouldPromptSaveOnClose() { return modifiedSinceLastSave || telestraterModifiedSinceLastSave; }

    public void Deactivate(bool clear) { isActive = false; }

    public void CreateTextbox() { }
}
