/*
 * Serializable record for a captioned bubble: a caption that is serialized but read-only from
 * code, a linked RectTransform, an offset, a line vector, and a leftEdge flag that defaults to
 * true.
 */
using UnityEngine;

[System.Serializable]
public class HelpBubbleData {

    [SerializeField] private string m_Caption;

    public string caption { get { return m_Caption; } }

    public RectTransform linkedObject;
    public Vector2 delta;
    public Vector2 lineVector;
    public bool leftEdge=true;

}
