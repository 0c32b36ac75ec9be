using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The telestrater's strokes. While the pointer is held and drawing is allowed, each new pointer
/// position extends the current stroke; a stroke ends when the pointer is let go or drawing stops
/// being allowed. Strokes are LineRenderers in screen points under the "VectorCanvas" object, made
/// with the first stroke.
/// </summary>
public class LineDrawer : MonoBehaviour
{
    [SerializeField]
    private float lineWidth = 4f;

    private Transform canvas;
    private LineRenderer currentLine;

    public List<LineRenderer> lines { get; } = new List<LineRenderer>();

    public bool UpdateLine(bool canDraw)
    {
        if (!canDraw || !Input.GetMouseButton(0))
        {
            currentLine = null;
            return false;
        }

        Vector3 point = Input.mousePosition;
        if (currentLine == null)
        {
            currentLine = AddLine();
        }
        else if (currentLine.GetPosition(currentLine.positionCount - 1) == point)
        {
            return false;
        }
        currentLine.positionCount++;
        currentLine.SetPosition(currentLine.positionCount - 1, point);
        return true;
    }

    public LineRenderer AddLine(params Vector3[] points)
    {
        if (canvas == null)
        {
            canvas = new GameObject("VectorCanvas").transform;
        }
        LineRenderer line = new GameObject("Line").AddComponent<LineRenderer>();
        line.transform.SetParent(canvas, false);
        line.SetWidth(lineWidth, lineWidth);
        line.positionCount = points.Length;
        for (int i = 0; i < points.Length; ++i)
        {
            line.SetPosition(i, points[i]);
        }
        lines.Add(line);
        return line;
    }

    /// <summary>
    /// Stops following the pointer; the strokes stay.
    /// </summary>
    public void Deactivate()
    {
        currentLine = null;
    }

    public void Clear()
    {
        foreach (LineRenderer line in lines)
        {
            Destroy(line.gameObject);
        }
        lines.Clear();
        currentLine = null;
    }
}
