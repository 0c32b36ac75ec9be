using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sits on the viewer's left bar, which its toggle slides in and out (the toggle's listener is
/// ViewerAnimator.AnimateLeftBar). On phones the bar spans the canvas height, as RightBarResizer
/// makes the right bars do.
/// </summary>
public class LeftBarResizer : MonoBehaviourSingleton<LeftBarResizer>
{
    [SerializeField] private ToggleBase m_Toggle;

    /// <summary>
    /// True while the bar is shown.
    /// </summary>
    public bool leftBarToggleIsOn { get { return m_Toggle.isOn; } }

    protected override void Awake()
    {
        base.Awake();

        if (DeviceManager.isPhoneVersion)
        {
            RectTransform rect = transform as RectTransform;
            rect.sizeDelta = new Vector2(rect.sizeDelta.x, ScaleFactor.canvasSize.y);
        }
    }

    /// <summary>
    /// Shows the bar again at once, with its toggle on, as the viewer opens with it.
    /// </summary>
    public void ResetToActive()
    {
        m_Toggle.SetNoCallback(true);
        gameObject.SetActive(true);
    }
}
