using UnityEngine;

/// <summary>
/// Mouse picking and dragging on the model. TODO(3D model issue).
/// </summary>
public class KeyboardMouseFunctions : MonoBehaviourSingleton<KeyboardMouseFunctions>
{
    public Vector3 currentKey;
    public bool keyFocus;

    public bool IsMouseOverObject() { return false; }

    public void CustomMouseDrag() { }
}
