using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Writes the current scene as a timeline of keyframe-0 commands that
/// TimelineManagerFunctions.StartInitTimeline plays back: "d" for hidden parts, "t" for faded ones,
/// "s" for the selection (in selection order, so the last selected stays last) and, on request,
/// "c" for the camera pivot.
/// </summary>
public static class HistoryManager
{
    public static string GenerateTimeline(bool includeCamera)
    {
        return Generate(includeCamera, false);
    }

    /// <summary>
    /// The scene as fading the others would leave it: every shown part outside the selection is
    /// written as faded and the selection as shown, so GUIFunctions can switch from hidden others
    /// to faded others in one replay.
    /// </summary>
    public static string GenerateTransTimeline(bool includeCamera)
    {
        return Generate(includeCamera, true);
    }

    static string Generate(bool includeCamera, bool fadeOthers)
    {
        List<GameObject> selected = MonoBehaviourSingleton<SelectionFunctions>.instance.selectedObjects;
        // Keyframe 0 always enables the controls, so even an untouched scene gives a timeline
        // (GUIFunctions takes an empty one for no snapshot).
        StringBuilder timeline = new StringBuilder("{0||enableControls}");

        MonoBehaviourSingleton<SystemLoader>.instance.RunOnActiveRenderers(r =>
        {
            GameObject part = r.gameObject;
            if (!r.enabled)
            {
                // A part drawn through its duplicate counts as shown.
                if (!MonoBehaviourSingleton<SystemLoader>.instance.TryGetDuplicate(part.GetID(), out GameObject duplicate) || !duplicate.GetComponent<Renderer>().enabled)
                {
                    Append(timeline, "d", part.name);
                }
            }
            else if (fadeOthers ? !selected.Contains(part) : part.tag == "transObject")
            {
                Append(timeline, "t", DrawnName(part));
            }
        });

        // Children that a group selection highlighted come back with the group.
        foreach (GameObject obj in selected)
        {
            if (obj.transform.parent == null || !selected.Contains(obj.transform.parent.gameObject))
            {
                Append(timeline, "s", DrawnName(obj));
            }
        }

        if (includeCamera)
        {
            ObjectInspectionCamera cam = MonoBehaviourSingleton<ObjectInspectionCamera>.instance;
            Vector3 pivot = cam.pivotPosition - MonoBehaviourSingleton<Main_VB>.instance.fullBody.transform.position;
            timeline.Append(FormattableString.Invariant($"{{0|0|c|{pivot.x}|{pivot.y}|{pivot.z}|{cam.x}|{cam.y}|{cam.distance}}}"));
        }
        return timeline.ToString();
    }

    /// <summary>
    /// The name that reaches this part on replay. The timeline starts from a scene with every part
    /// shown, where a name of a duplicate pair leads to its drawn partner (VisibilityFunctions,
    /// SelectionFunctions), so a drawn part of a pair is written under its partner's name.
    /// </summary>
    static string DrawnName(GameObject part)
    {
        GameObject duplicate;
        return MonoBehaviourSingleton<SystemLoader>.instance.TryGetDuplicate(part.GetID(), out duplicate) ? duplicate.name : part.name;
    }

    static void Append(StringBuilder timeline, string command, string objName)
    {
        timeline.Append("{0|0|" + command + "|" + objName + "}");
    }
}
