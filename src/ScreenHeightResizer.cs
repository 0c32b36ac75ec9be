/*
 * Pins this RectTransform to its parent's top edge at the full canvas height whenever OnResize is
 * called.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ScreenHeightResizer : MonoBehaviour
{
	public void OnResize()
    {
        (transform as RectTransform).SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0, ScaleFactor.canvasSize.y);
    }
}
