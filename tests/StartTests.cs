/*
 * Drives the whole app through TestApp.Start, which launches the start scene on a fresh data
 * folder at a given screen size and steps frames until SystemLoader reports the load complete.
 * Each test then checks what the launch produced: the loaded structures and their Latin names, the
 * onboarding and register dialog, exception groups, duplicates, gender layers, picking colours and
 * the register form's post. Every test starts the app again. The assembly disables test
 * parallelization, so launches never overlap. State carries from one launch to the next only where
 * the same data path is passed twice, as in the register test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsLevelAndAnatomyThenOpensOnboardingAndRegisterDialog()
    {
        // With no arguments the app runs on the default 2048x1536 screen at 264 dpi and on a new
        // empty data folder.
        TestApp.Start();

        // GameObject.Find only finds active objects, so the loading screen must be destroyed or
        // inactive once the load completes.
        Assert.Null(GameObject.Find("Loading"));
        Assert.NotNull(GameObject.Find("Occlusion Area"));
        Assert.Equal("1.0.0", AnalyticsWrapper.versionNumber);
        SystemLoader loader = SystemLoader.instance;
        // Eighteen structures are active after the default load, and latinHash maps an id string
        // to its Latin name.
        Assert.Equal(18, loader.activeStructures.Count);
        Assert.Equal("Os femoris", loader.latinHash["000103"]);
        Assert.Equal("Musculus biceps brachii", loader.latinHash["000201"]);
        Assert.True(GameObject.Find("Onboarding").activeSelf);
        Assert.True(DialogManager.instance.isShowing);
        // A culling mask of 0 means the main camera draws no layer at this point, while the
        // onboarding and the dialog are up.
        Assert.Equal(0, Main_VB.instance.mainCamera.cullingMask);

        // The tutorial's pages turn with their buttons; past the last it closes, seen.
        Assert.True(EngineHost.Click(GameObject.Find("Onboarding/Page 1/Next")));
        // After Next, page 1 is no longer found and page 2 is.
        Assert.True(GameObject.Find("Onboarding/Page 1") == null && GameObject.Find("Onboarding/Page 2") != null);
        Assert.True(EngineHost.Click(GameObject.Find("Onboarding/Page 2/Next")));
        Assert.Null(GameObject.Find("Onboarding"));
        // Closing the last page stores 1 under OnboardingScreen.seenKey.
        Assert.Equal(1, PlayerPrefs.GetInt(OnboardingScreen.seenKey));
    }

    // A non-retina tablet loads the "_no_tangents" scenes; a phone gets the phone scale.
    [Fact]
    public void NonRetinaTabletLoadsItsScenesAndAPhoneGetsItsScale()
    {
        // Relaunches at 1024x768 and 132 dpi. The structure count is still 18 on this screen.
        TestApp.Start(null, 1024, 768, 132);
        Assert.Equal(18, SystemLoader.instance.activeStructures.Count);
        // Opens the third entry under Systems Content, then waits for the transition to release
        // input before clicking a topic in the home list.
        Assert.True(EngineHost.Click(GameObject.Find("Systems Content").transform.GetChild(2).gameObject));
        EngineHost.RunUntil(() => GUIMisc.interactable);
        Assert.True(EngineHost.Click(GameObject.Find("Home/Assets/Content").GetComponentsInChildren<Text>().First(t => t.text == "Chambers of the Heart").gameObject));
        // Passes once the load completes and the left ventricle object, named with its kind and
        // id, exists.
        Assert.True(EngineHost.RunUntil(() => SystemLoader.instance.isLoadComplete && GameObject.Find("Left ventricle#organ~000901") != null));

        // At 1334x750 and 326 dpi the canvas is the screen divided by 1.5, which gives about 889.3
        // by 500.
        TestApp.Start(null, 1334, 750, 326);
        Assert.Equal(new Vector2(1334, 750) / 1.5f, ScaleFactor.canvasSize);
        // On this screen the quiz ordering holds four topics with empty names.
        Assert.Equal(4, DataLoader.instance.GetTopics(DataLoader.Orderings.Quiz).Count(t => t.name == string.Empty));
    }

    [Fact]
    public void SceneDataGivesExceptionGroupsAndDuplicatePairsAndGenderDataGivesLayers()
    {
        TestApp.Start();
        SystemLoader loader = SystemLoader.instance;

        List<string> group = new List<string>();
        // The action runs for each member of the given object's exception group, in order, here
        // the carpals and then the phalanges.
        loader.RunOnMatchingExceptions(GameObject.Find("^Phalanges#bone~000112"), g => group.Add(g.name));
        Assert.Equal(new[] { "^Carpals#bone~000111", "^Phalanges#bone~000112" }, group);
        group.Clear();
        // A left and right pair also forms a group, reported left first.
        loader.RunOnMatchingExceptions(GameObject.Find("Femur right#bone~000103"), g => group.Add(g.name));
        Assert.Equal(new[] { "Femur left#bone~000102", "Femur right#bone~000103" }, group);

        // GetDuplicate maps both ways between a part and its copy.
        Assert.Equal("Deltoid#muscle copy~000205", loader.GetDuplicate("000203").name);
        Assert.Equal("Deltoid#muscle~000203", loader.GetDuplicate("000205").name);
        // TryGetDuplicate returns false for a part with no copy.
        Assert.False(loader.TryGetDuplicate("000101", out GameObject none));

        // The two sex-specific organs go to FemaleLayer and MaleLayer, while the skull stays on
        // layer 0.
        Assert.Equal(LayerMask.NameToLayer("FemaleLayer"), GameObject.Find("Uterus#organ~000301").layer);
        Assert.Equal(LayerMask.NameToLayer("MaleLayer"), GameObject.Find("Prostate#organ~000302").layer);
        Assert.Equal(0, GameObject.Find("Skull#bone~000101").layer);
    }

    [Fact]
    public void EveryPartGetsItsOwnPickingColourKey()
    {
        TestApp.Start();
        SystemLoader loader = SystemLoader.instance;

        Renderer[] parts = loader.anatomyContainer.GetComponentsInChildren<Renderer>();
        // Each renderer's _SecretColor is scaled from 0..1 to 0..255 and rounded, then used as the
        // colorManager key. For example (0.2, 0.4, 1) looks up (51, 102, 255), and every key must
        // lead back to the renderer's own object.
        List<GameObject> picked = parts.Select(r =>
        {
            Color c = r.material.GetColor("_SecretColor");
            loader.colorManager.TryGetValue(new Vector3(Mathf.Round(c.r * 255), Mathf.Round(c.g * 255), Mathf.Round(c.b * 255)), out GameObject g);
            return g;
        }).ToList();
        Assert.Equal(parts.Select(r => r.gameObject), picked);
        // Every part also carries the secretObject tag.
        Assert.All(parts, r => Assert.Equal("secretObject", r.tag));
    }

    [Fact]
    public void RegisterAnswerPostsTheFormOnceAndIsNotAskedAgain()
    {
        // The path is kept so that the second Start below reuses the same folder.
        string data = TestApp.NewDataPath();
        TestApp.Start(data);

        InputField input = GameObject.Find("Input").GetComponent<InputField>();
        EngineHost.Type(input, "reader@example.org");
        // Single fails the test unless exactly one button under Buttons is labelled Register.
        Button register = GameObject.Find("Buttons").GetComponentsInChildren<Button>().Single(b => b.GetComponentInChildren<Text>().text == "Register");
        Assert.True(EngineHost.Click(register.gameObject));

        // Exactly one request is posted, and its form carries the typed email and English as
        // language preference.
        var request = Assert.Single(EngineHost.webRequests);
        Dictionary<string, string> fields = request.fields.ToDictionary(f => f.Key, f => f.Value);
        Assert.Equal("reader@example.org", fields["email"]);
        Assert.Equal("English", fields["languagepreference"]);
        Assert.False(DialogManager.instance.isShowing);

        // A relaunch on the same folder shows no dialog and posts nothing, so the answer stays
        // stored there.
        TestApp.Start(data);
        Assert.False(DialogManager.instance.isShowing);
        Assert.Empty(EngineHost.webRequests);
    }
}
