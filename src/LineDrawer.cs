using UnityEngine;

/// <summary>
/// Draws strokes that follow the pointer. TODO(favorites issue).
/// </summary>
public class LineDrawer : MonoBehaviour
{
    public bool UpdateLine(bool canDraw) { return false; }

    public void Deactivate() { }
}
