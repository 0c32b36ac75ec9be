using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One moment of a timeline: the actions that start then, the controls state and the camera move.
/// </summary>
public class KeyframeObject
{
    public float startTime;
    public List<ActionObject> actions;
    public int controls;
    public CameraAniObject cameraData;
    public CameraAniObject prevCameraData;
    public bool pauseTimeline;

    public KeyframeObject(float startTime, List<ActionObject> actions, int controls, CameraAniObject cameraData, CameraAniObject prevCameraData, bool pauseTimeline)
    {
        this.startTime = startTime;
        this.actions = actions;
        this.controls = controls;
        this.cameraData = cameraData;
        this.prevCameraData = prevCameraData;
        this.pauseTimeline = pauseTimeline;
    }
}

/// <summary>
/// A visibility and selection change of one object.
/// </summary>
public class ActionObject
{
    public GameObject obj;
    public int visibility;
    public int selected;
    public float startTime;

    public ActionObject(GameObject obj, int visibility, int selected, float startTime)
    {
        this.obj = obj;
        this.visibility = visibility;
        this.selected = selected;
        this.startTime = startTime;
    }
}

/// <summary>
/// A camera move from one orbit and pivot to another over duration seconds; fn names the kind.
/// </summary>
public class CameraAniObject
{
    public float startTime;
    public float toX, toY, toD;
    public float fromX, fromY, fromD;
    public Vector3 fromPivot;
    public Vector3 toPivot;
    public float duration;
    public string fn;

    public CameraAniObject(float startTime, float toX, float toY, float toD, float fromX, float fromY, float fromD, Vector3 fromPivot, Vector3 toPivot, float duration, string fn)
    {
        this.startTime = startTime;
        this.toX = toX;
        this.toY = toY;
        this.toD = toD;
        this.fromX = fromX;
        this.fromY = fromY;
        this.fromD = fromD;
        this.fromPivot = fromPivot;
        this.toPivot = toPivot;
        this.duration = duration;
        this.fn = fn;
    }
}
