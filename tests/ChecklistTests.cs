/*
 * Drives the running app through EngineHost and TestApp to check the checklist screen: completion
 * texts and percentages, checks that survive a restart, switching systems, analytics hits, row
 * layout, and the converter's desktop output. Rows are read from the children of "Checklist
 * Content", and the first of them is a section header. Every Click waits until the GUI takes input
 * and no animation runs, then steps two more frames, so each assertion sees a settled screen.
 * Start resets the checklist's static count before each start.
 */
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using GoogleUniversalAnalytics;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ChecklistTests
{
    /// <summary>
    /// Looked up again on each access, so after a restart it refers to the new scene's objects.
    /// </summary>
    static Transform content { get { return GameObject.Find("Checklist Content").transform; } }

    static string Text(string name) { return GameObject.Find(name).GetComponent<Text>().text; }

    static string total { get { return Text("Checklist Completed"); } }

    // The rows' texts: section headers and bullets, top down.
    static string[] Rows() { return content.Cast<Transform>().Select(r => r.GetComponentInChildren<Text>().text).ToArray(); }

    static Transform Row(int row) { return content.GetChild(row); }

    /// <summary>
    /// Fails the test when EngineHost.Click reports false, so a tap that lands on nothing cannot
    /// pass silently.
    /// </summary>
    static void Click(Component c)
    {
        Assert.True(EngineHost.Click(c.gameObject));
        EngineHost.RunUntil(() => GUIMisc.interactable && !UIAnimator.instance.isAnimating);
        EngineHost.Step(2);
    }

    static void Click(string path) { Click(GameObject.Find(path).transform); }

    // A start of the app: the checklist's counts are static, so they start unloaded again as in a
    // new process.
    static void Start(string data)
    {
        // The field is private and static, so it is reached through reflection; if it is renamed,
        // GetField returns null and SetValue throws a NullReferenceException.
        typeof(ChecklistContent).GetField("m_totalCheckedItems", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, -1);
        TestApp.Start(data);
    }

    [Fact]
    public void ChecklistShowsCompletionKeepsChecksAndFollowsTheSystem()
    {
        // The same folder is passed to both Start calls, so the second start reopens what the
        // first one left.
        string data = TestApp.NewDataPath();
        Start(data);
        Click("Tabs/Checklist");
        // The list underneath takes no taps.
        Assert.False(EngineHost.Click(GameObject.Find("Home/Assets/Content").transform.GetChild(2).gameObject));
        Assert.Equal("Skeletal System Review Checklist", Text("Checklist Title"));
        // Five bullets in all: three under "The Skeleton" and two under "Bones of the Limbs".
        Assert.Equal("0 of 5 completed (0%)", total);
        Assert.Equal(new[] { "The Skeleton (0%)", "<b>Skull</b>: name the bones that protect the brain.", "Point to the long bones on the chart.",
            "<b>Joints</b>: tell fixed from moving joints.", "Bones of the Limbs (0%)", "<b>Growth</b>: describe how bones grow.",
            "<b>Femur</b>: find its head and shaft." }, Rows());
        Assert.False(GameObject.Find("Search Field").GetComponent<InputField>().interactable);

        Click(Row(1));
        Click(Row(2));
        // Rows 1 and 2 are the first two of the skeleton's three bullets: 2 of 5 is 40%, and 2 of
        // 3 is 67% after rounding.
        Assert.Equal("2 of 5 completed (40%)", total);
        Assert.Equal("The Skeleton (67%)", Rows()[0]);
        Click(Row(2));
        // Unchecking row 2 leaves 1 of 5 (20%), and 1 of 3 (33%) for the section.
        Assert.Equal("1 of 5 completed (20%)", total);
        Assert.Equal("The Skeleton (33%)", Rows()[0]);
        // The remaining check, row 1, is stored in PlayerPrefs as 1 under the key that GenerateID
        // builds.
        Assert.Equal(1, PlayerPrefs.GetInt(ChecklistContent.GenerateID("sk1")));
        // totalCheckedItems stays at 2 after the uncheck, so it is not the current number of
        // checks.
        Assert.Equal(2, ChecklistContent.totalCheckedItems);

        // Child 1 of the systems column is the muscular system, and tapping it swaps the
        // checklist.
        Click(GameObject.Find("Systems Content").transform.GetChild(1));
        Assert.Equal("Muscular System Review Checklist", Text("Checklist Title"));
        Assert.Equal(new[] { "Muscles of the Arm (0%)", "<b>Biceps</b>: tell what it bends.", "Muscles of the Shoulder (0%)", "<b>Deltoid</b>: tell how it lifts the arm." }, Rows());

        // After a restart, the viewer's to-checklist button at a section's end opens the checklist,
        // with the checks back; the units tab gives back the list, which takes taps; a bullet's
        // link opens its chapter.
        void ToChecklist()
        {
            // First throws if no button under GUI has the label "Skeleton Chart".
            Click(GameObject.Find("GUI").GetComponentsInChildren<Button>().First(b => b.GetComponentInChildren<Text>().text == "Skeleton Chart"));
            Click("Viewer Info/Next");
            Click("Viewer Info/Section Complete/To Checklist");
        }
        // A fresh start on the same data, so the checks must come back from storage.
        Start(data);
        ToChecklist();
        Click("Tabs/Units");
        // Reached a second time, after the Units tab, so the assertions below hold for that route
        // too.
        ToChecklist();
        Assert.True(GameObject.Find("Tabs/Checklist").GetComponent<ToggleBase>().isOn && HomeScreenAnimator.instance.currCheckState);
        // Row 1 checked and row 2 unchecked, as they were left before the restart.
        Assert.Equal(new[] { true, false }, new[] { 1, 2 }.Select(i => Row(i).GetComponent<ToggleBase>().isOn));
        Assert.Equal("1 of 5 completed (20%)", total);
        Assert.Equal(2, ChecklistContent.totalCheckedItems);
        // Row 1 carries two link buttons, and the second one, " 1.2", is tapped.
        Assert.Equal(new[] { "1.1,", " 1.2" }, Row(1).GetComponentsInChildren<Button>().Select(b => b.GetComponent<Text>().text));
        Click(Row(1).GetComponentsInChildren<Button>()[1]);
        Assert.True(UIAnimator.instance.GetAnimation<UIAnimation>("imageViewer").gameObject.activeSelf);
        Assert.Equal("Skeleton Chart", Text("Viewer Info/Title"));
    }

    [Fact]
    public void CompletionIsReportedOncePerBucketAndAMissingFileKeepsTheList()
    {
        Start(TestApp.NewDataPath());
        Click("Tabs/Checklist");
        // Hits sent before this point are skipped, so only those caused by the clicks below are
        // compared.
        int mark = Analytics.gua.sentHits.Count;
        // Rows 1 to 3 are the skeleton's bullets and rows 5 and 6 are the limbs' bullets; row 6 is
        // tapped three times, so it ends checked.
        foreach (int i in new[] { 1, 2, 3, 5, 6, 6, 6 })
        {
            Click(Row(i));
        }
        // 1 of 9 passes 0%, 5 of 9 passes 50%; unchecking and checking again is no new high.
        Assert.Equal(new[] { "> 0%", "> 50%" }, Analytics.gua.sentHits.Skip(mark).Where(h => h.fields["ec"] == "Checklist").Select(h => h.fields["el"]));
        Assert.Equal("5 of 5 completed (100%)", total);

        // Index 2 of DataLoader's private "systems" list belongs to the system whose checklist is
        // "circulatory_chk".
        object circulatory = ((IList)EngineHost.Get(Singleton<DataLoader>.instance, "systems"))[2];
        EngineHost.Set(circulatory, "checklist", "missing_chk");
        try
        {
            // The finally block restores the name even if the click throws, so the shared loader
            // is not left changed.
            Click(GameObject.Find("Systems Content").transform.GetChild(2));
        }
        finally
        {
            EngineHost.Set(circulatory, "checklist", "circulatory_chk");
        }
        Assert.Equal("Skeletal System Review Checklist", Text("Checklist Title"));
        // Still the skeletal list with all seven rows: headers and bullets.
        Assert.Equal(7, Rows().Length);
    }

    [Fact]
    public void RowsAreLaidOutWithTheSpacingOverrides()
    {
        Start(TestApp.NewDataPath());
        Click("Tabs/Checklist");
        ChecklistVerticalLayoutGroup layout = content.GetComponent<ChecklistVerticalLayoutGroup>();
        // Row 0 gets spacing 0 and row 4 gets 40; the gaps below show that each override sets the
        // space after its row.
        foreach (var (row, value) in new[] { (0, 0f), (4, 40f) })
        {
            layout.spacingOverrideObjects.Add(new ChecklistVerticalLayoutGroup.SpacingOverrideObject { obj = (RectTransform)Row(row), value = value });
        }
        // The override list is changed directly, so a rebuild is marked and one step applies it.
        LayoutRebuilder.MarkLayoutForRebuild((RectTransform)content);
        EngineHost.Step();
        // With the pivot at the middle, negating y and taking off half the height gives each row's
        // top, measured downward.
        float[] tops = content.Cast<RectTransform>().Select(r => -r.anchoredPosition.y - r.rect.height / 2).ToArray();
        float[] heights = content.Cast<RectTransform>().Select(r => r.rect.height).ToArray();
        // Gap i-1 is the top of row i minus the bottom of row i-1; the default spacing is 10.
        float[] gaps = Enumerable.Range(1, 6).Select(i => tops[i] - tops[i - 1] - heights[i - 1]).ToArray();
        Assert.Equal(new[] { 0f, 10, 10, 10, 40, 10 }, gaps.Select(g => Mathf.Round(g * 100) / 100));
        // The content ends exactly at the last row's bottom, to three decimals.
        Assert.Equal(tops[6] + heights[6], ((RectTransform)content).rect.height, 3);
        // A row whose links wrap below its text is one line (14 * 1.2) taller than a row without.
        Assert.Equal(heights[3] + 16.8f, heights[1], 3);
    }

    [Fact]
    public void ConvertChecklistLogsTheChecklistsAndWritesTheFixedRvFiles()
    {
        // ConvertChecklist writes its files into this fixed folder.
        const string desktop = "/Users/exampleuser/Desktop/";
        // The topmost missing level of the path, or null when the desktop folder already exists.
        string made = new[] { "/Users", "/Users/exampleuser", desktop }.FirstOrDefault(d => !Directory.Exists(d));
        // Files already there are recorded so that only the new ones are counted and deleted.
        string[] before = made == null ? Directory.GetFiles(desktop) : new string[0];
        Directory.CreateDirectory(desktop);
        try
        {
            // A bare reset with the converter added by hand; a single step is enough for its work
            // to show.
            EngineHost.Reset(TestApp.NewDataPath());
            ConvertChecklist convert = new GameObject("Convert").AddComponent<ConvertChecklist>();
            EngineHost.Step();
            Assert.Equal(12, convert.checklistHash.Count);
            Assert.Contains("Circulatory Checklist\n[b]heart[/b] pumps and [b]valves[/b] close\n", EngineHost.log);
            // A bullet without a phrase is an empty line.
            Assert.Contains("Digestive Checklist\n[b]digestive[/b] is reviewed\n\n", EngineHost.log);
            Assert.Equal("<rv><button name=\"skeletal\" target=\"skeletal\"/></rv>\n", File.ReadAllText(desktop + "rv_skeletal.xml"));
            // Twelve new files, matching the twelve checklists in the hash.
            Assert.Equal(12, Directory.GetFiles(desktop).Except(before).Count());
        }
        finally
        {
            // A folder the test created is removed with its contents; otherwise only the new files
            // go.
            if (made != null)
            {
                Directory.Delete(made, true);
            }
            else
            {
                foreach (string f in Directory.GetFiles(desktop).Except(before))
                {
                    File.Delete(f);
                }
            }
        }
    }
}
