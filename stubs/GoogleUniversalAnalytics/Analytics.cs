// Stand-in for the Google Universal Analytics plugin: hits are built and recorded in sentHits as
// measurement-protocol fields; nothing is sent over the network.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleUniversalAnalytics
{
    public enum HitType { Appview, Event, Exception }

    public class Hit
    {
        public HitType type;
        public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
    }

    public class HitSender
    {
        private readonly List<Hit> hits = new List<Hit>();
        private Hit current;

        public IReadOnlyList<Hit> sentHits { get { return hits; } }

        public void beginHit(HitType type) { current = new Hit { type = type }; }

        public void addExceptionDescription(string description) { current.fields["exd"] = description; }
        public void addExceptionIsFatal(bool isFatal) { current.fields["exf"] = isFatal ? "1" : "0"; }
        public void setApplicationVersion(string version) { current.fields["av"] = version; }

        public void sendHit()
        {
            if (current == null) return;
            hits.Add(current);
            current = null;
        }

        public void sendAppScreenHit(string screenName)
        {
            beginHit(HitType.Appview);
            current.fields["cd"] = screenName;
            sendHit();
        }

        public void sendEventHit(string category, string action, string label, int value)
        {
            beginHit(HitType.Event);
            current.fields["ec"] = category;
            current.fields["ea"] = action;
            if (label != null) current.fields["el"] = label;
            if (value >= 0) current.fields["ev"] = value.ToString();
            sendHit();
        }
    }

    public class Analytics : MonoBehaviour
    {
        public static Analytics Instance { get; private set; }
        public static HitSender gua { get; } = new HitSender();

        public string appVersion = string.Empty;

        // The plugin keeps the device's client id in PlayerPrefs, where the app reads it back.
        void Awake()
        {
            Instance = this;
            if (!PlayerPrefs.HasKey("GoogleUniversalAnalytics_clientID"))
                PlayerPrefs.SetString("GoogleUniversalAnalytics_clientID", System.Guid.NewGuid().ToString());
        }
    }
}
