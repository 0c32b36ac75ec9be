using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Touch controls on the model. TODO(3D model issue).
/// </summary>
public class MobileControlFunctions : MonoBehaviourSingleton<MobileControlFunctions>
{
    public int totalTouches;
    public UnityEvent<bool?> onTapToFade;
}
