using UnityEngine;

/// <summary>
/// Picking and panning with the mouse. The part under the pointer is named by its picking colour
/// (the _SecretColor that SystemLoader gave it, as a ColorManager key on the 0..255 scale).
/// </summary>
public class KeyboardMouseFunctions : MonoBehaviourSingleton<KeyboardMouseFunctions>
{
    // The key read where no part is drawn; ColorManager never hands out a negative channel.
    private static readonly Vector3 backgroundKey = new Vector3(-1, -1, -1);

    public Vector3 currentKey = backgroundKey;
    // Set when the model is pressed, so keys go to the 3D view.
    public bool keyFocus;

    /// <summary>
    /// Sets currentKey to the key of the nearest drawn part under the pointer: an enabled renderer
    /// on a layer the main camera shows, whose bounds the pointer's ray hits. A hit while the mouse
    /// is down marks the press as being on the body.
    /// </summary>
    public bool IsMouseOverObject()
    {
        Camera cam = Main_VB.instance.mainCamera;
        Ray ray = cam.ScreenPointToRay(Input.mousePosition);
        Renderer nearest = null;
        float best = float.PositiveInfinity;
        SystemLoader.instance.RunOnActiveRenderers(r =>
        {
            if (r.enabled && r.gameObject.activeInHierarchy && (cam.cullingMask & (1 << r.gameObject.layer)) != 0
                && r.bounds.IntersectRay(ray, out float d) && d < best)
            {
                best = d;
                nearest = r;
            }
        });

        if (nearest == null)
        {
            currentKey = backgroundKey;
            return false;
        }
        Color c = nearest.material.GetColor("_SecretColor");
        currentKey = new Vector3(Mathf.Round(c.r * 255), Mathf.Round(c.g * 255), Mathf.Round(c.b * 255));
        if (Main_VB.instance.isMouseDown)
        {
            Main_VB.instance.mouseDownOnBody = true;
        }
        return true;
    }

    /// <summary>
    /// Pans while a button is held: the screen movement since Main_VB.clickVector moves the pivot
    /// (GUIFunctions.DragBody), and clickVector follows the pointer.
    /// </summary>
    public void CustomMouseDrag()
    {
        Camera cam = Main_VB.instance.mainCamera;
        if (Input.GetMouseButton(0) || Input.GetMouseButton(2))
        {
            Vector3 last = cam.WorldToScreenPoint(Main_VB.instance.clickVector);
            float dx = Input.mousePosition.x - last.x, dy = Input.mousePosition.y - last.y;
            // Below a tenth of a pixel is rounding in the screen-world round trip, not movement.
            if (dx * dx + dy * dy > 0.01f)
            {
                GUIFunctions.DragBody(dx, dy);
            }
        }
        Main_VB.instance.clickVector = cam.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, cam.nearClipPlane));
    }
}
