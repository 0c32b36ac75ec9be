using UnityEngine;

/// <summary>
/// Orbits the main camera around pivotPosition: x turns around the vertical axis, y tilts, both in
/// degrees, at distance from the pivot. A left-button drag on the model turns the view.
/// </summary>
public class ObjectInspectionCamera : MonoBehaviourSingleton<ObjectInspectionCamera>
{
    public float x;
    public float y;
    public float distance = 17f;
    public float distanceMax = 17f;
    public float distanceMin = 1f;
    public float initX;
    public float initY;
    public Vector3 pivotPosition;
    // Degrees turned since the last press; Main_VB reads them to tell a drag from a click.
    public float xRotationTotal;
    public float yRotationTotal;

    [SerializeField] private float degreesPerPixel = 0.25f;
    [SerializeField] private float yMinLimit = -80f;
    [SerializeField] private float yMaxLimit = 80f;

    private Vector3 lastMousePosition;
    private bool wasHeld;

    void Start()
    {
        // The pivot starts straight ahead of the camera as the scene places it.
        Transform cam = Main_VB.instance.mainCamera.transform;
        x = initX;
        y = initY;
        pivotPosition = cam.position + cam.rotation * Vector3.forward * distance;
        UpdateCamera();
    }

    /// <summary>
    /// Called by Main_VB each LateUpdate, except early in a press. The movement since the last call
    /// turns the view while the left button is held on the model.
    /// </summary>
    public void MyUpdate()
    {
        Main_VB main = Main_VB.instance;
        // The first call of a press measures from where the press was made.
        bool held = Input.GetMouseButton(0);
        Vector3 delta = Input.mousePosition - (held && !wasHeld ? new Vector3(main.clickX, main.clickY, 0) : lastMousePosition);
        lastMousePosition = Input.mousePosition;
        wasHeld = held;

        // No turning while a camera animation runs, while panning, for presses on the GUI or
        // gestures of several fingers.
        if (held && main.isMouseDown && !main.mouseClickOverGUI && main.navigation && !main.middleMouseDown
            && !CameraFunctions.instance.animating && MobileControlFunctions.instance.totalTouches < 2)
        {
            float dx = delta.x * degreesPerPixel;
            float dy = delta.y * degreesPerPixel;
            x += dx;
            y = Mathf.Clamp(y - dy, yMinLimit, yMaxLimit);
            xRotationTotal += Mathf.Abs(dx);
            yRotationTotal += Mathf.Abs(dy);
        }
        // The camera follows the fields every frame, so values set directly (the timeline sets
        // the pivot) show on the next frame.
        UpdateCamera();
    }

    /// <summary>
    /// Places the main camera at distance from the pivot along the orbit angles, facing the pivot.
    /// </summary>
    public void UpdateCamera()
    {
        Quaternion rotation = Quaternion.Euler(y, x, 0);
        Transform cam = Main_VB.instance.mainCamera.transform;
        cam.rotation = rotation;
        cam.position = rotation * new Vector3(0, 0, -distance) + pivotPosition;
    }
}
