/*
 * Drives the app through favorites and notecards: toggling a chapter's favorite, drawing strokes
 * with the mouse, typing into text boxes, saving, renaming and deleting through dialogs, and
 * restarting on the same data folder to check what loads from the favorites folder under
 * persistentDataPath. Press and Answer click, then call TestApp's Settle, so every assertion runs
 * after the UI has finished reacting. Start clears the static edit-mode flag, declines the
 * register dialog when it appears, and can open a tab such as Favorites.
 */
using System.IO;
using System.Linq;
using AssetList;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static TestApp;

public class FavoritesTests
{

    static void Press(string path)
    {
        // The path is the assertion's message, so a click that fails names its object.
        Assert.True(EngineHost.Click(GameObject.Find(path)), path);
        Settle();
    }

    static void Answer(string label)
    {
        // Single throws when no button, or more than one, carries the label.
        Assert.True(EngineHost.Click(GameObject.Find("Dialog/Panel/Buttons").GetComponentsInChildren<Text>().Single(t => t.text == label).gameObject));
        Settle();
    }

    static string[] Rows()
    {
        // Rows whose text component is disabled are left out.
        return GameObject.Find("Content").GetComponentsInChildren<AssetsScrollElement>().Select(e => e.GetText()).Where(t => t.enabled).Select(t => t.text).ToArray();
    }

    static Text banner { get { return GameObject.Find("Banner").GetComponentInChildren<Text>(); } }

    static string favoritesFolder { get { return Path.Combine(Application.persistentDataPath, "favorites"); } }

    /// <summary>
    /// Starts the app on the data folder, declines the register dialog if asked and shows the list.
    /// </summary>
    static void Start(string path, string list = null)
    {
        // A new process starts out of edit mode; the static outlives earlier tests.
        AssetsScrollElement.editModeEnabled = false;
        TestApp.Start(path);
        // The dialog is answered only when it is showing, since a start may not ask.
        if (DialogManager.instance.isShowing) Answer("Don't ask again");
        if (list != null) Press(list);
    }

    static void Open(string row)
    {
        Assert.True(EngineHost.Click(GameObject.Find("Content").GetComponentsInChildren<AssetsScrollElement>().First(e => e.GetText().text == row).gameObject));
        Settle();
    }

    [Fact]
    public void FavoriteToggleSavesAndUnsavesTheChapterWhichTheListShowsAfterARestartWithOldOnes()
    {
        string path = TestApp.NewDataPath();
        Start(path);
        Open("The Femur");
        Press("Tools");
        Press("Favorite");
        Assert.Equal("View saved to favorites", banner.text);
        Assert.Equal(new[] { "The Femur" }, FavoritesManager.instance.favorites.Select(f => f.name));
        Press("Favorite");
        Assert.Empty(FavoritesManager.instance.favorites);
        // The third press leaves The Femur saved: on, off, on.
        Press("Favorite");
        // A favorite of an earlier version, in the data folder itself.
        File.WriteAllText(Path.Combine(path, "c201.view"), "");

        Start(path, "Favorites");
        Assert.Equal(new[] { "The Biceps", "The Femur" }, Rows());
        // After the restart the favorite saved earlier and the file placed in the data folder both
        // appear in the favorites folder.
        Assert.Equal(new[] { "c104.view", "c201.view" }, Directory.GetFiles(favoritesFolder).Select(Path.GetFileName).OrderBy(f => f));
        Open("The Femur");
        Press("Tools");
        Assert.True(GameObject.Find("Favorite").GetComponent<ToggleBase>().isOn);
    }

    /// <summary>
    /// When no VectorCanvas exists this gives an empty array, so Assert.Empty works once notes are
    /// closed.
    /// </summary>
    static LineRenderer[] strokes { get { return GameObject.Find("VectorCanvas")?.GetComponentsInChildren<LineRenderer>() ?? new LineRenderer[0]; } }

    static InputField[] textboxes { get { return GameObject.Find("Notes").GetComponentsInChildren<InputField>(); } }

    /// <summary>
    /// Holds the mouse down along the points, a frame each.
    /// </summary>
    static void Draw(params Vector2[] points)
    {
        // The pointer is moved to the first point before the press, so the stroke starts there;
        // each point then takes one frame.
        EngineHost.MoveMouse(points[0]);
        EngineHost.PressMouse(0);
        foreach (Vector2 p in points)
        {
            EngineHost.MoveMouse(p);
            EngineHost.Step();
        }
        EngineHost.ReleaseMouse(0);
        EngineHost.Step();
    }

    [Fact]
    public void NotecardIsDrawnTypedSavedThenOpenedRenamedAndDeletedFromTheFavoritesList()
    {
        string path = TestApp.NewDataPath();
        Start(path);
        Open("The Femur");
        Press("Tools");
        Press("Draw");
        Assert.True(NotecardManager.instance.isActive);
        // The repeated point 650,720 adds no position, so four points make three.
        Draw(new Vector2(600, 700), new Vector2(650, 720), new Vector2(650, 720), new Vector2(700, 800));
        Assert.Equal(new[] { new Vector3(600, 700), new Vector3(650, 720), new Vector3(700, 800) }, Enumerable.Range(0, 3).Select(strokes.Single().GetPosition));
        // Unsaved strokes make closing ask to save.
        Assert.True(NotecardManager.instance.ShouldPromptSaveOnClose());
        Press("Text Box");
        EngineHost.Type(textboxes.Single(), "Femoral head");
        Press("Note Favorite");
        EngineHost.Type(GameObject.Find("Note Name").GetComponent<InputField>(), "Hip");
        Press("Save Note");
        Assert.Equal("Notecard \"Hip\" saved", banner.text);
        Assert.False(NotecardManager.instance.ShouldPromptSaveOnClose());
        Press("Back");
        Assert.False(NotecardManager.instance.isActive);
        // Closing notes removes the strokes and text boxes from the screen.
        Assert.Empty(strokes);
        Assert.Empty(textboxes);

        Start(path, "Favorites");
        Assert.Equal(new[] { "Hip" }, Rows());
        Open("Hip");
        // Opening the notecard reopens its chapter with its three-point stroke and its text.
        Assert.Equal("The Femur", ((Text)EngineHost.Get(AssetViewerManager.instance, "title")).text);
        Assert.True(NotecardManager.instance.isActive);
        Assert.Equal(3, strokes.Single().positionCount);
        Assert.Equal("Femoral head", textboxes.Single().text);
        EngineHost.PressKey(KeyCode.Escape);
        Settle();
        Assert.False(NotecardManager.instance.isActive);

        // In edit mode, tapping a row opens the rename dialog instead of the item.
        Press("Edit");
        Open("Hip");
        EngineHost.Type(GameObject.Find("Dialog/Panel/Input").GetComponent<InputField>(), "Hip joint");
        Answer("OK");
        Assert.Equal(new[] { "Hip joint" }, Rows());
        // The new name is written into the single saved file.
        Assert.Contains("Hip joint", File.ReadAllText(Directory.GetFiles(favoritesFolder).Single()));
        Press("Delete");
        Assert.Equal("Delete \"Hip joint\"?", GameObject.Find("Dialog/Panel/Title").GetComponent<Text>().text);
        Answer("Yes");
        Assert.Empty(Rows());
        // Deleting the last favorite leaves the folder empty.
        Assert.Empty(Directory.GetFiles(favoritesFolder));
    }

    [Fact]
    public void LeavingNotesWithChangesAsksToSaveFirstAndAnEmptyNameGivesTheDefaultName()
    {
        Start(TestApp.NewDataPath());
        Open("The Femur");
        Press("Tools");
        Press("Draw");
        Draw(new Vector2(600, 700), new Vector2(700, 700));
        // Over the right bar: outside the note's region.
        Draw(new Vector2(2000, 700), new Vector2(2040, 700));
        Press("Back");
        Assert.Equal("Save your notecard before closing?", GameObject.Find("Dialog/Panel/Title").GetComponent<Text>().text);
        // "Yes" opens the save panel with Note Favorite already on.
        Answer("Yes");
        Assert.True(GameObject.Find("Note Favorite").GetComponent<ToggleBase>().isOn);
        Press("Save Note");
        // The name field was left empty, so the notecard gets the name "Notecard".
        Assert.Equal("Notecard \"Notecard\" saved", banner.text);
        // Only the first stroke is stored, with x values 600 and 700; the one drawn over the right
        // bar is dropped.
        Assert.Equal(new[] { 600f, 700f }, ((Notecard)FavoritesManager.instance.favorites.Single()).lines.Single().Select(p => p.x));
        Assert.Equal("Notecard", FavoritesManager.instance.favorites.Single().name);
        Press("Back");
        Assert.False(DialogManager.instance.isShowing);
        Assert.Empty(strokes);

        Press("Text Box");
        Press("Back");
        // "No" closes notes without saving, and the chapter's Favorite toggle shows again.
        Answer("No");
        Assert.False(NotecardManager.instance.isActive);
        Assert.Empty(textboxes);
        Assert.True(GameObject.Find("Favorite").activeSelf);
    }

    [Fact]
    public void AStrokeBreaksOverATextBoxAndNothingIsDrawnWhileOneIsBeingTyped()
    {
        Start(TestApp.NewDataPath());
        Open("The Femur");
        Press("Tools");
        Press("Text Box");
        Press("Draw");
        Vector2 box = textboxes.Single().transform.position;
        // The stroke runs through the box's centre and splits into two strokes of two points each,
        // one on each side of the box.
        Draw(box - new Vector2(600, 0), box - new Vector2(500, 0), box, box + new Vector2(500, 0), box + new Vector2(600, 0));
        Assert.Equal(new[] { 2, 2 }, strokes.Select(s => s.positionCount));

        // While the box is being typed in, a drag adds no stroke, so there are still two.
        Assert.True(EngineHost.Click(textboxes.Single().gameObject));
        Draw(new Vector2(600, 300), new Vector2(700, 300));
        Assert.Equal(2, strokes.Length);
    }
}
