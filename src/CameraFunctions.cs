using UnityEngine;

/// <summary>
/// Animates the inspection camera. TODO(3D model issue).
/// </summary>
public class CameraFunctions : MonoBehaviourSingleton<CameraFunctions>
{
    public bool animating;
    public bool newZoom;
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
    public Vector3 groupMin, groupMax;

    public void StartAnimateCamera() { animating = false; }

    public void CameraOrbit(string args) { }

    public void CameraMove(string args) { }
}
