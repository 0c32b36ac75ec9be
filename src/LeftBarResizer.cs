using UnityEngine;

/// <summary>
/// The viewer's left bar. TODO(asset viewer issue).
/// </summary>
public class LeftBarResizer : MonoBehaviourSingleton<LeftBarResizer>
{
    public bool leftBarToggleIsOn { get; private set; }

    public void ResetToActive() { }
}
