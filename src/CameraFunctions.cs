using System.Globalization;
using UnityEngine;

/// <summary>
/// Animates the inspection camera from the from* values to the ani* values, or to the objAni*
/// values when gainPerspective asks for the part's own viewing angle, over animationDuration
/// seconds from animationStartTime. Callers set the fields and call StartAnimateCamera; Main_VB calls
/// it again every FixedUpdate while animating. The body goes back to zoomBodyPosition meanwhile.
/// </summary>
public class CameraFunctions : MonoBehaviourSingleton<CameraFunctions>
{
    public bool animating;
    // Set with each zoom request; the first step of the animation takes it and starts the clock.
    public bool newZoom;
    // Set for one animation that also turns to the part's best viewing angle.
    public bool gainPerspective;
    public string animationID;
    public float animationStartTime;
    public float animationDuration;
    public float defaultDuration = 1f;
    public float aniX, aniY, aniDistance;
    public Vector3 aniPivotPosition;
    public float objAniX, objAniY, objAniDistance;
    public Vector3 objAniPivotPosition;
    public float fromX, fromY, fromDistance;
    public Vector3 fromPivotPosition;
    public Vector3 fromBodyPosition;
    public Quaternion fromBodyRotation;
    public Vector3 zoomBodyPosition;
    // Bounds of a group being framed, relative to the body (VisibilityFunctions.CalculateGroupCenter).
    public Vector3 groupMin, groupMax;

    /// <summary>
    /// One step of the animation: sets the camera for the time elapsed, and ends the animation once
    /// the duration has passed.
    /// </summary>
    public void StartAnimateCamera()
    {
        if (newZoom)
        {
            animationStartTime = Time.time;
            newZoom = false;
        }
        float t = animationDuration > 0 ? Mathf.Clamp01((Time.time - animationStartTime) / animationDuration) : 1f;
        float s = Mathf.SmoothStep(0, 1, t);

        ObjectInspectionCamera cam = ObjectInspectionCamera.instance;
        cam.x = Mathf.Lerp(fromX, gainPerspective ? objAniX : aniX, s);
        cam.y = Mathf.Lerp(fromY, gainPerspective ? objAniY : aniY, s);
        cam.distance = Mathf.Lerp(fromDistance, gainPerspective ? objAniDistance : aniDistance, s);
        cam.pivotPosition = Vector3.Lerp(fromPivotPosition, gainPerspective ? objAniPivotPosition : aniPivotPosition, s);

        Transform body = Main_VB.instance.fullBody.transform;
        body.position = Vector3.Lerp(fromBodyPosition, zoomBodyPosition, s);
        body.rotation = Quaternion.Slerp(fromBodyRotation, Main_VB.instance.initBodyRotation, s);

        if (t >= 1f)
        {
            animating = false;
            gainPerspective = false;
        }
        cam.UpdateCamera();
    }

    /// <summary>
    /// "dx,dy,distanceRatio,duration": turns the orbit by dx and dy degrees and multiplies the
    /// distance by distanceRatio about the same pivot; duration 0 sets it at once.
    /// </summary>
    public void CameraOrbit(string args)
    {
        string[] values = args.Split(',');
        ObjectInspectionCamera cam = ObjectInspectionCamera.instance;
        Animate(cam.x + float.Parse(values[0], CultureInfo.InvariantCulture), cam.y + float.Parse(values[1], CultureInfo.InvariantCulture), cam.distance * float.Parse(values[2], CultureInfo.InvariantCulture), cam.pivotPosition, float.Parse(values[3], CultureInfo.InvariantCulture), "cameraOrbit");
    }

    /// <summary>
    /// "px,py,pz,x,y,distance,duration": moves the pivot and sets the orbit. The timeline passes the
    /// pivot's y 1.5 lower, which is added back here.
    /// </summary>
    public void CameraMove(string args)
    {
        string[] values = args.Split(',');
        Vector3 pivot = new Vector3(float.Parse(values[0], CultureInfo.InvariantCulture), float.Parse(values[1], CultureInfo.InvariantCulture) + 1.5f, float.Parse(values[2], CultureInfo.InvariantCulture));
        Animate(float.Parse(values[3], CultureInfo.InvariantCulture), float.Parse(values[4], CultureInfo.InvariantCulture), float.Parse(values[5], CultureInfo.InvariantCulture), pivot, float.Parse(values[6], CultureInfo.InvariantCulture), "cameraMove");
    }

    void Animate(float toX, float toY, float toDistance, Vector3 toPivot, float duration, string id)
    {
        ObjectInspectionCamera cam = ObjectInspectionCamera.instance;
        Transform body = Main_VB.instance.fullBody.transform;
        fromX = cam.x;
        fromY = cam.y;
        fromDistance = cam.distance;
        fromPivotPosition = cam.pivotPosition;
        fromBodyPosition = zoomBodyPosition = body.position;
        fromBodyRotation = body.rotation;
        aniX = toX;
        aniY = toY;
        aniDistance = toDistance;
        aniPivotPosition = toPivot;
        gainPerspective = false;
        newZoom = false;
        animationID = id;
        animationDuration = duration;
        animationStartTime = Time.time;
        animating = true;
        StartAnimateCamera();
    }
}
