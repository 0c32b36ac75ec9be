using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;
using GoogleUniversalAnalytics;

/// <summary>
/// Handles all the portions of the app that track analytics. It is subscribed to various events
/// to handle event send based around that event's firing.
/// </summary>
public class AnalyticsWrapper : MonoBehaviourSingleton<AnalyticsWrapper>
{
	#region Keys
	/// <summary>
	/// You must use a brand new string every time you change the version of the asset list your tracking, otherwise you're going to overwrite
	/// existing data.
	/// </summary>
	public const string assetsTrackerKey = "_assets_tracker_v1_";
	/// <summary>
	/// This must carry the same version suffix as assetsTrackerKey, or the counts will not match
	/// their strings.
	/// </summary>
	private const string assetsTrackerCountKey = "_assets_tracker_v1_c_";
	private const string startDateKey = "_startDate_since_3.0";
	private const string opensTrackerKey = "_session_tracker";
	private const string timeTrackerKey = "_time_used_tracker";

	private const string assetsCategory = "Assets";
	private const string assetsTotalAction = " assets used total";
	#endregion

	public static string versionNumber { get { return Analytics.Instance.appVersion; } }

	private float timer = 0; //the last timestamp of when the app opened or resumed

	private static long startDate = default(long);

	void OnAppSleep()
	{
		if (CheckAgainstStartDate())
			TrackEvent("Time within 60 days", "Timer bucket ", timeTrackerKey, Time.time - timer, 3600, 0, 1, 6, 11, 21);
		// Counted time restarts here, so a quit after a pause without a resume adds it only once.
		timer = Time.time;
		PlayerPrefs.SetInt("crashDetection", 0);
	}

	#region Lifecycle
	void OnApplicationPause(bool paused)
	{
		if (paused)
			OnAppSleep();
		else
		{
			timer = Time.time;
			SendAppScreenHit("App Opened");
			SendEvent("App opens per user", "App Opened", PlayerPrefs.GetString("GoogleUniversalAnalytics_clientID"));

			if (CheckAgainstStartDate())
				TrackEvent("Sessions within 60 days", "Session bucket ", opensTrackerKey, 1, 1, 1, 10, 21, 49);
			// The flag is set to 1 on resume and cleared only on pause or quit. If it is still 1
			// here, the last session ended without either.
			if (PlayerPrefs.GetInt("crashDetection") == 1)
				SendException("Possible crash detected: app did not shut down properly", true);
			PlayerPrefs.SetInt("crashDetection", 1);
		}
		
	}

	void OnApplicationQuit()
	{
		OnAppSleep();
	}

	protected override void Awake()
	{
		//kill any versions that existed, because there can only be one.
		if (instance)
		{
			DestroyImmediate(gameObject);
			return;
		}

		base.Awake();
		DontDestroyOnLoad(gameObject);

		if (!PlayerPrefs.HasKey(startDateKey))
		{
			// PlayerPrefs has no long type, so the ticks are stored as a string. The 60-day window
			// counts from the first run that wrote this key.
			startDate = DateTime.UtcNow.Ticks;
			PlayerPrefs.SetString(startDateKey, startDate.ToString());
		}
		else
			startDate = Convert.ToInt64(PlayerPrefs.GetString(startDateKey));
	}
	#endregion

	private static bool CheckAgainstStartDate()
	{
		TimeSpan span = new TimeSpan(DateTime.UtcNow.Ticks - startDate);
		return span.TotalDays < 60.0;
	}

	/// <summary>
	/// Check to see if there is any reason to fire a tracking to google analytics. If any of the supplied metrics
	/// give back a relevant signal, send a new tracking event.
	/// </summary>
	public static void SendAssectSelectEvent(AssetList.Chapter asset)
	{
		int _systemIndex = DataLoader.instance.GetSystemForChapter(asset);

		// find the number of blank sections between this section and the system start
		int _toHeadlineCount = 0;
		for (int i = DataLoader.instance.GetSectionMap(_systemIndex) + 1; i < DataLoader.instance.sectionCount; i ++)
		{
			if (DataLoader.instance.GetSection(DataLoader.Orderings.Course, i) >= asset.index)
				break;
			_toHeadlineCount++;
		}

		// This gives the asset's position inside its system's tracking string. It is the global
		// index, minus the entry after the system start, minus the section entries passed on the
		// way.
		int _localAssetIndex = (asset.index) - (DataLoader.instance.GetSystem(DataLoader.Orderings.Course, _systemIndex) + 1) - _toHeadlineCount;
		string _systemID = DataLoader.instance.GetSystemIDByIndex(_systemIndex);
		string trackingString = PlayerPrefs.GetString(assetsTrackerKey + _systemID);

		// The string holds one char per asset: '0' is unseen and '1' is seen. An empty string
		// means this system has nothing to track, or all of it has been seen, so no more events
		// are sent.
		if (trackingString != string.Empty && trackingString[_localAssetIndex] == '0')
		{
			int trackingStringCount = PlayerPrefs.GetInt(assetsTrackerCountKey + _systemID);
			if (trackingString.Length > 10 && trackingStringCount + 1 == 10)
				SendEvent(assetsCategory, _systemID + assetsTotalAction, ">= 10");
			if (trackingString.Length > 30 && trackingStringCount + 1 == 30)
				SendEvent(assetsCategory, _systemID + assetsTotalAction, ">= 30");

			// Label and action are swapped, so the action is the system's percent name and the
			// label reads like "> 25%".
			Tracker<float>(assetsCategory, f => ConvertFloat("> ", f), arg => arg, (float)trackingStringCount / trackingString.Length, (float)(trackingStringCount + 1) / trackingString.Length,
				new float[] { 0, 0.1f, 0.25f, 0.5f, 0.75f }, _systemID + " assets total percent", true);

			if (trackingStringCount + 1 == trackingString.Length)
			{
				SendEvent(assetsCategory, _systemID + assetsTotalAction, "All");
				// Clearing the string after "All" stops any later selection from sending again.
				PlayerPrefs.SetString(assetsTrackerKey + _systemID, string.Empty);
			}
			else
			{
				StringBuilder b = new StringBuilder(trackingString);
				// This replaces the single char at the asset's slot with '1'.
				b.Remove(_localAssetIndex, 1);
				b.Insert(_localAssetIndex, "1");
				trackingString = b.ToString();
				PlayerPrefs.SetString(assetsTrackerKey + _systemID, trackingString);
			}
			PlayerPrefs.SetInt(assetsTrackerCountKey + _systemID, trackingStringCount + 1);
		}
	}

	public static void SendToolUseEvent(string action)
	{
		SendEvent("Tool Used", action);
	}

	public static void SendAssetToAssetTransition(bool isSwipe)
	{
		SendEvent("Asset Transition", isSwipe ? "Swipe" : "Button");
	}

	public static void SendQuizEvent(string action, string label = null)
	{
		SendEvent("Quiz", action, label);
	}

	public static void SendChecklistEvent(int oldValue, int newValue)
	{
		float _old = (float)oldValue / ChecklistContent.totalChecklistItems;
		float _new = (float)newValue / ChecklistContent.totalChecklistItems;

		Tracker<float>("Checklist", (f) => ConvertFloat("> ", f), c => c, _old, _new, new float[] { 0, 0.5f, 0.75f, 0.9f }, "Checklist completion", true);

	}

	public static void SendAppScreenHit(string screen)
	{
		Analytics.gua.sendAppScreenHit(screen);
	}

	public static void SendEvent(string category, string action, string label = null, int value = -1)
	{
		Analytics.gua.sendEventHit(category, action, label, value);
	}

	private static string ConvertFloat(string actionPrefix, float value)
	{
		return actionPrefix + UtilityFunctions.PercentToInt(value) + "%";
	}

	/// <summary>
	/// Gets the value from PlayerPrefs under the key. Adds on the delta value. Scalingfactor is multipled against all buckets to determine
	/// when to trigger an event. Buckets contain any filter values to be determined and reported.
	/// </summary>
	public static void TrackEvent(string category, string actionPrefix, string prefsKey, int delta, int scalingFactor, params int[] buckets)
	{
		// The stored total is read before the add and saved after Tracker, so buckets are checked
		// against the step from the old total to the new one.
		int _current = PlayerPrefs.GetInt(prefsKey, 0);
		Tracker<int>(category, i => actionPrefix + i, i => i * scalingFactor, _current, _current + delta, buckets, PlayerPrefs.GetString("GoogleUniversalAnalytics_clientID"));
		PlayerPrefs.SetInt(prefsKey, _current + delta);
	}

	/// <summary>
	/// Gets the value from PlayerPrefs under the key. Adds on the delta value. Scalingfactor is multipled against all buckets to determine
	/// when to trigger an event. Buckets contain any filter values to be determined and reported.
	/// </summary>
	public static void TrackEvent(string category, string actionPrefix, string prefsKey, float delta, int scalingFactor, params float[] buckets)
	{
		float _current = PlayerPrefs.GetFloat(prefsKey, 0);
		Tracker<float>(category, f => actionPrefix + f, f => f * scalingFactor , _current, _current + delta, buckets, PlayerPrefs.GetString("GoogleUniversalAnalytics_clientID"));
		PlayerPrefs.SetFloat(prefsKey, _current + delta);
	}

	/// <summary>
	/// Called internally providing it a set of buckets to check against. Each bucket is passed through the scaler
	/// and converted to an Action event and value.
	/// </summary>
	private static void Tracker<T>(string category, Func<T, string> action, Func<T, T> scaler, T current, T next, T[] buckets, string label = null, bool swapLabelAndAction = false)
	{
		foreach (T i in buckets)
		{
			// A bucket fires only when this step crosses it: the old value is at or below the
			// scaled bucket and the new one is above it. With session buckets 1, 10, 21, 49 and a
			// count going from 10 to 11, only "Session bucket 10" is sent. Each bucket is
			// therefore reported once, as long as the stored total only grows.
			if (Comparer<T>.Default.Compare(current, scaler(i)) <= 0 && Comparer<T>.Default.Compare(next, scaler(i)) > 0)
			{
				if (label != null && swapLabelAndAction)
					SendEvent(category, label, action(i));
				else
					SendEvent(category, action(i), label);
			}
		}
	}

	public static void SendException(string description, bool isFatal)
	{
		Analytics.gua.beginHit(GoogleUniversalAnalytics.HitType.Exception);

        if (description != null && description.Length != 0)
            Analytics.gua.addExceptionDescription( description );

		Analytics.gua.addExceptionIsFatal( isFatal );
		Analytics.gua.setApplicationVersion( Analytics.Instance.appVersion );
        Analytics.gua.sendHit();
    }
}
