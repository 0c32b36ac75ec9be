using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Touch controls on the model. totalTouches is the most fingers down at once in the current
/// gesture, so a pinch still counts as two fingers on the frame its last finger lifts. A quick
/// two-finger tap on the model steps the selection from shown to faded to hidden and back, and
/// reports the new state through onTapToFade (true shown, false faded, null hidden). Two fingers
/// that start on the model pinch: the camera's distance follows the change in their spacing.
/// </summary>
public class MobileControlFunctions : MonoBehaviourSingleton<MobileControlFunctions>
{
    public int totalTouches;
    public UnityEvent<bool?> onTapToFade = new UnityEvent<bool?>();

    [SerializeField] private float maxTapTime = 0.5f;

    private int lastTouchCount;
    private float gestureStartTime;
    private bool noTap;
    private bool onGUI;
    private float lastSpacing;

    void Update()
    {
        int count = Input.touchCount;
        if (count > 0 && lastTouchCount == 0)
        {
            // A new gesture; one that starts on the GUI, or moves, is no tap on the model.
            gestureStartTime = Time.time;
            noTap = onGUI = GUIMisc.CheckTouch();
        }
        totalTouches = Mathf.Max(totalTouches, count);
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Moved)
            {
                noTap = true;
            }
        }

        // Spreading the fingers to three times their spacing brings the camera to a third of its
        // distance, within the camera's limits (a part framed closer than distanceMin stays as close).
        float spacing = count == 2 && !onGUI && Main_VB.instance.navigation ? (Input.touches[0].position - Input.touches[1].position).magnitude : 0;
        if (spacing > 0 && lastSpacing > 0)
        {
            ObjectInspectionCamera cam = ObjectInspectionCamera.instance;
            cam.distance = Mathf.Clamp(cam.distance * lastSpacing / spacing, Mathf.Min(cam.distanceMin, cam.distance), cam.distanceMax);
        }
        lastSpacing = spacing;

        if (count == 0)
        {
            if (lastTouchCount > 0 && totalTouches == 2 && !noTap && Time.time - gestureStartTime <= maxTapTime && Main_VB.instance.displayButtons)
            {
                TapToFade();
            }
            // Cleared a frame after the last finger lifts, once Main_VB has handled the release.
            totalTouches = 0;
        }
        lastTouchCount = count;
    }

    private void TapToFade()
    {
        GameObject selected = SelectionFunctions.instance.lastSelectedObject;
        if (selected == null)
        {
            return;
        }

        // A selected group is read from its first part.
        GameObject part = UtilityFunctions.FindRendererInGroup(selected);
        if (part == null)
        {
            part = selected;
        }
        bool? state;
        if (part.GetComponent<Renderer>() != null && !part.GetComponent<Renderer>().enabled)
        {
            GUIFunctions.SolidSelectedObjects();
            GUIFunctions.ShowSelectedObjects();
            state = true;
        }
        else if (part.tag == "transObject")
        {
            GUIFunctions.HideSelectedObjects();
            state = null;
        }
        else
        {
            GUIFunctions.ShowSelectedObjects();
            GUIFunctions.TransparentSelectedObjects();
            state = false;
        }
        onTapToFade.Invoke(state);
    }
}
