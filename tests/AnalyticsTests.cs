/*
 * Runs the app through TestApp and EngineHost and checks which analytics hits it records in
 * Analytics.gua.sentHits, as "Type:field|field" strings. Mark and Sent share the static mark
 * index, so each assertion sees only the hits recorded since the previous Mark or Sent. Tests set
 * PlayerPrefs values directly to simulate stored state: the crash flag, the time tracker,
 * per-system chapter strings and counts, and the start date. The last test checks the script
 * helper classes on their own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AssetList;
using GoogleUniversalAnalytics;
using UnityEngine;
using Xunit;

public class AnalyticsTests
{
    const string clientKey = "GoogleUniversalAnalytics_clientID";
    /// <summary>
    /// Index into sentHits where the next Sent starts; it is static and shared by every test here,
    /// so a test must Mark (or call Select) before the action it checks.
    /// </summary>
    static int mark;

    static void Mark() { mark = Analytics.gua.sentHits.Count; }

    // The hits recorded since the last mark, as "Type:field|field...", and a new mark.
    static string[] Sent()
    {
        // Each hit becomes its type, a colon, and its field values joined with "|", in the order
        // h.fields enumerates them, e.g. "Event:Tool Used|Multi Select On".
        string[] hits = Analytics.gua.sentHits.Skip(mark).Select(h => h.type + ":" + string.Join("|", h.fields.Values)).ToArray();
        Mark();
        return hits;
    }

    // Opening a chapter ends in this call (Chapter.Execute).
    static string[] Select(string id)
    {
        Mark();
        // Single fails the test unless exactly one Chapter in the Course ordering has this id.
        AnalyticsWrapper.SendAssectSelectEvent(Singleton<DataLoader>.instance.GetTopics(DataLoader.Orderings.Course).OfType<Chapter>().Single(c => c.id == id));
        return Sent();
    }

    [Fact]
    public void StartPauseResumeAndQuitSendOpenSessionTimeAndCrashHits()
    {
        // Unity sends OnApplicationPause(false) as each script starts, so a start is an open.
        string data = TestApp.NewDataPath();
        // Marked before Start so that the hits sent while starting are counted.
        Mark();
        TestApp.Start(data);
        string id = PlayerPrefs.GetString(clientKey);
        Assert.Equal(new[] { "Appview:App Opened", "Event:App opens per user|App Opened|" + id }, Sent());
        Assert.Equal(1, PlayerPrefs.GetInt("crashDetection"));
        EngineHost.Step(30);
        EngineHost.Pause(true);
        // After running, pausing sends exactly one time bucket hit and clears crashDetection,
        // which the start had set to 1.
        Assert.Equal("Event:Time within 60 days|Timer bucket 0|" + id, Assert.Single(Sent()));
        Assert.Equal(0, PlayerPrefs.GetInt("crashDetection"));
        EngineHost.Pause(false);
        Assert.Equal("Event:Sessions within 60 days|Session bucket 1|" + id, Sent().Last());

        // Neither pause nor quit before the next start: a possible crash.
        TestApp.Start(data);
        Assert.Equal("Exception:Possible crash detected: app did not shut down properly|1|1.0.0", Sent().Last());
        // Raising the time tracker to 3599 before the same 30 steps moves the reported bucket from
        // 0 to 1.
        PlayerPrefs.SetFloat("_time_used_tracker", 3599f);
        EngineHost.Step(30);
        EngineHost.Quit();
        Assert.Equal("Event:Time within 60 days|Timer bucket 1|" + id, Assert.Single(Sent()));
        Assert.Equal(0, PlayerPrefs.GetInt("crashDetection"));

        TestApp.Start(data);
        // This start follows a quit, which cleared crashDetection, so no possible crash is
        // reported.
        Assert.DoesNotContain(Sent(), h => h.StartsWith("Exception"));

        SelectionFunctions.instance.multiSelectOn = true;
        Assert.Equal(new[] { "Event:Tool Used|Multi Select On" }, Sent());
    }

    [Fact]
    public void SeeingEachChapterOfASystemOnceSendsPercentBucketsThenAll()
    {
        TestApp.Start();
        // DataLoader writes one '0' per chapter when the course first loads in the process; this
        // prefs file is new, so the string is set up here as DataLoader writes it (3 chapters).
        string key = AnalyticsWrapper.assetsTrackerKey + "muscular";
        PlayerPrefs.SetString(key, "000");
        const string percent = "Event:Assets|muscular assets total percent|";

        // c203 follows the system's second section header.
        Assert.Equal(new[] { percent + "> 0%", percent + "> 10%", percent + "> 25%" }, Select("c203"));
        Assert.Equal("001", PlayerPrefs.GetString(key));
        Assert.Empty(Select("c203"));
        Assert.Equal(new[] { percent + "> 50%" }, Select("c201"));
        // The third chapter completes the system: the tracker string is emptied and the count key
        // stores 3, so repeats send nothing.
        Assert.Equal(new[] { percent + "> 75%", "Event:Assets|muscular assets used total|All" }, Select("c202"));
        Assert.Equal(string.Empty, PlayerPrefs.GetString(key));
        Assert.Equal(3, PlayerPrefs.GetInt("_assets_tracker_v1_c_muscular"));
        Assert.Empty(Select("c201"));
    }

    [Fact]
    public void TotalsOfTenAndThirtyAreSentOnlyForSystemsWithMoreAssets()
    {
        TestApp.Start();
        string key = AnalyticsWrapper.assetsTrackerKey + "skeletal", count = "_assets_tracker_v1_c_skeletal";
        const string total = "Event:Assets|skeletal assets used total|";
        PlayerPrefs.SetString(key, new string('0', 40));
        PlayerPrefs.SetInt(count, 9);
        // The expected hit shows the stored count of 9 reaching 10 with this selection, and no
        // percent bucket is sent for 1 of 40.
        Assert.Equal(new[] { total + ">= 10" }, Select("c101"));
        PlayerPrefs.SetInt(count, 29);
        Assert.Equal(new[] { total + ">= 30" }, Select("c104"));
        // c101 and c104 set positions 0 and 3 of the tracker string.
        Assert.Equal("1001", PlayerPrefs.GetString(key).Substring(0, 4));

        PlayerPrefs.SetString(key, new string('0', 10));
        PlayerPrefs.SetInt(count, 9);
        // With only 10 chapters, reaching 10 sends "All" instead of ">= 10".
        Assert.Equal(new[] { total + "All" }, Select("c101"));
    }

    [Fact]
    public void AwakeKeepsTheFirstStartDateAndASecondWrapperDestroysItself()
    {
        string data = TestApp.NewDataPath();
        TestApp.Start(data);
        // A start date 61 days back puts this install past the 60-day window that the session and
        // time buckets use.
        PlayerPrefs.SetString("_startDate_since_3.0", DateTime.UtcNow.AddDays(-61).Ticks.ToString());
        PlayerPrefs.SetInt("_session_tracker", 1);

        TestApp.Start(data);
        AnalyticsWrapper first = AnalyticsWrapper.instance;
        GameObject second = new GameObject("Analytics 2");
        second.AddComponent<AnalyticsWrapper>();
        // Unity's == treats a destroyed object as null, so the duplicate wrapper destroyed its
        // whole GameObject, not just the component.
        Assert.True(second == null);
        Assert.Same(first, AnalyticsWrapper.instance);

        // Past 60 days opens are still sent, session and time buckets are not.
        Mark();
        EngineHost.Step(30);
        EngineHost.Pause(true);
        EngineHost.Pause(false);
        Assert.Equal(new[] { "Appview:App Opened", "Event:App opens per user|App Opened|" + PlayerPrefs.GetString(clientKey) }, Sent());
        // The session tracker is not advanced past the window.
        Assert.Equal(1, PlayerPrefs.GetInt("_session_tracker"));
    }

    [Fact]
    public void ScriptHelpersTrimOnlySpacesAndTabsAndKeepCallersLists()
    {
        // Entries that are empty after trimming are dropped; only spaces and tabs are trimmed, so
        // the leading '\n' stays.
        Assert.Equal(new[] { "a b", "\nc" }, LineHelper.GetListWithoutEmpties(new[] { " \ta b\t ", "\t \t", "", "\nc " }));
        Assert.True("int[]".IsArray());
        Assert.False("[]".IsArray());
        Assert.False("int[] x".IsArray());
        Assert.Equal("bool[] string", TypeHelper.GetCSType("boolean[] String"));

        List<string> returning = new List<string>();
        Method method = new Method("f", "int", 1, 2, 3, true, returning, false);
        returning.Add("x");
        // Method keeps the caller's list object, so items added after construction appear in it;
        // MyEnum below does the same with its array.
        Assert.Equal(new[] { "x" }, method.returning);
        string[] elements = { "A" };
        MyEnum myEnum = new MyEnum("E", elements);
        elements[0] = "B";
        Assert.Equal("B", myEnum.elements[0]);
        Number number = new Number("1.5f", 2, 0);
        // A literal with a suffix such as "1.5f" leaves the type unknown and null.
        Assert.False(number.isTypeKnown);
        Assert.Null(number.type);
    }
}
