using System.Collections.Generic;
using System.Linq;
using AssetList;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Notes mode over the viewer: drawing with the telestrater and text boxes. While it is active the
/// 3D view and swipes ignore touches. The text boxes are off-limit zones for drawing, so pressing
/// one to type draws nothing.
/// </summary>
public class NotecardManager : MonoBehaviourSingleton<NotecardManager>
{
    [SerializeField]
    private TelestraterManager telestrater;
    [SerializeField]
    private LineDrawer drawer;
    [SerializeField]
    private InputField textboxPrefab;
    [SerializeField]
    private RectTransform textboxContainer;

    private readonly List<InputField> textboxes = new List<InputField>();

    public bool isActive { get; private set; }

    public bool telestraterIsActive
    {
        get { return telestrater.isActive; }
        set
        {
            isActive |= value;
            telestrater.SetActive(value);
        }
    }

    public bool telestraterModifiedSinceLastSave
    {
        get { return telestrater.hasBeenModifiedSinceSave; }
        set { telestrater.hasBeenModifiedSinceSave = value; }
    }

    /// <summary>
    /// True when the text boxes changed since the last save.
    /// </summary>
    public bool modifiedSinceLastSave { get; set; }

    public bool InteractingWithTextbox()
    {
        return textboxes.Exists(t => t.isFocused);
    }

    public bool ShouldPromptSaveOnClose()
    {
        return modifiedSinceLastSave || telestraterModifiedSinceLastSave;
    }

    /// <summary>
    /// Leaves notes mode, clearing the strokes and text boxes when clear is set, and gives the viewer
    /// its buttons back.
    /// </summary>
    public void Deactivate(bool clear)
    {
        isActive = false;
        telestrater.SetActive(false);
        if (clear)
        {
            drawer.Clear();
            for (int i = 0; i < textboxes.Count; ++i)
            {
                telestrater.RemoveOffLimitZone(TextboxKey(i));
                Destroy(textboxes[i].gameObject);
            }
            textboxes.Clear();
            telestraterModifiedSinceLastSave = modifiedSinceLastSave = false;
        }
        MonoBehaviourSingleton<AssetViewerManager>.instance.ToggleNotesMode(false);
    }

    /// <summary>
    /// Adds an empty text box below the ones already there, from the top of the notes area.
    /// </summary>
    public void CreateTextbox()
    {
        Rect area = textboxContainer.rect;
        float height = (textboxPrefab.transform as RectTransform).rect.height;
        AddTextbox(textboxContainer.TransformPoint(new Vector3(area.center.x, area.yMax - height * (textboxes.Count + 1))), string.Empty);
        modifiedSinceLastSave = isActive = true;
    }

    /// <summary>
    /// Puts the strokes and texts inside the screen region (bottom-left origin) into the notecard.
    /// </summary>
    public void TakeNote(Notecard notecard, Rect region)
    {
        notecard.lines = drawer.lines.Select(l => Enumerable.Range(0, l.positionCount).Select(l.GetPosition).Where(p => region.Contains(p)).ToArray())
            .Where(points => points.Length > 0).ToList();
        notecard.texts = textboxes.Where(t => region.Contains(t.transform.position))
            .Select(t => new KeyValuePair<Vector2, string>(t.transform.position, t.text)).ToList();
    }

    /// <summary>
    /// Shows a saved notecard in notes mode, in place of what was there.
    /// </summary>
    public void ShowNote(Notecard notecard)
    {
        Deactivate(true);
        foreach (Vector3[] points in notecard.lines)
        {
            drawer.AddLine(points);
        }
        foreach (KeyValuePair<Vector2, string> text in notecard.texts)
        {
            AddTextbox(text.Key, text.Value);
        }
        isActive = true;
    }

    private void AddTextbox(Vector2 position, string text)
    {
        InputField textbox = Instantiate(textboxPrefab);
        textbox.transform.SetParent(textboxContainer, false);
        textbox.transform.position = position;
        textbox.text = text;
        textbox.onValueChanged.AddListener(delegate { modifiedSinceLastSave = true; });
        telestrater.AddOffLimitZone(TextboxKey(textboxes.Count), ScreenRect(textbox.transform as RectTransform));
        textboxes.Add(textbox);
    }

    private static string TextboxKey(int index)
    {
        return "textbox" + index;
    }

    /// <summary>
    /// The rect on screen with a top-left origin, as the telestrater's zones are.
    /// </summary>
    private static Rect ScreenRect(RectTransform rect)
    {
        Vector3[] corners = new Vector3[4];
        rect.GetWorldCorners(corners);
        return Rect.MinMaxRect(corners[0].x, Screen.height - corners[2].y, corners[2].x, Screen.height - corners[0].y);
    }
}
