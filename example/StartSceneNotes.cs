using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Notes over the viewer: the notes layer holding the text boxes, with the notecard manager and the
/// telestrater, whose drawer makes the strokes.
/// </summary>
public static partial class StartScene
{
    static partial void BuildNotes(Transform gui)
    {
        RectTransform notes = (RectTransform)Make("Notes", gui, typeof(RectTransform)).transform;
        notes.anchorMin = Vector2.zero;
        notes.anchorMax = Vector2.one;
        notes.sizeDelta = Vector2.zero;

        // The telestrater adopts the strokes' canvas once it has no child of its own.
        GameObject telestrater = Make("Telestrater", notes);
        LineDrawer drawer = telestrater.AddComponent<LineDrawer>();
        InputField textbox = MakeInputField("Textbox", EngineHost.Prefab("Notes Prefabs", true).transform);
        ((RectTransform)textbox.transform).sizeDelta = new Vector2(400, 80);
        Add<NotecardManager>(notes.gameObject, ("telestrater", Add<TelestraterManager>(telestrater, ("drawer", drawer))), ("drawer", drawer),
            ("textboxPrefab", textbox), ("textboxContainer", notes));
    }
}
