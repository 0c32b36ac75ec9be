using UnityEngine;

/// <summary>
/// Orbits the main camera around a pivot. TODO(3D model issue).
/// </summary>
public class ObjectInspectionCamera : MonoBehaviourSingleton<ObjectInspectionCamera>
{
    public float x;
    public float y;
    public float distance = 17f;
    public float distanceMax = 17f;
    public float initX;
    public float initY;
    public Vector3 pivotPosition;
    public float xRotationTotal;
    public float yRotationTotal;

    public void MyUpdate() { }

    public void UpdateCamera() { }
}
