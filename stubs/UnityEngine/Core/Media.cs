// Stand-in for the Unity engine: legacy Animation (curves applied to fields and properties by name
// for the clip's length), audio that "plays" for the clip's length, full-screen movies, which record
// the file asked for, and WWW, which records requests and sends nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        internal readonly List<(string path, Type type, string property, AnimationCurve curve)> curves =
            new List<(string, Type, string, AnimationCurve)>();

        public float frameRate { get; set; } = 60f;

        public float length
        {
            get { return curves.Count == 0 ? 0 : curves.Max(c => c.curve.length == 0 ? 0 : c.curve.keys.Max(k => k.time)); }
        }

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            curves.RemoveAll(c => c.path == relativePath && c.type == type && c.property == propertyName);
            if (curve != null) curves.Add((relativePath, type, propertyName, curve));
        }

        public void ClearCurves() { curves.Clear(); }

        /// <summary>
        /// Does nothing here; Unity realigns the keys of the clip's rotation curves so each
        /// rotation between keys takes the shortest path.
        /// </summary>
        public void EnsureQuaternionContinuity() { }
    }

    public sealed class Animation : Behaviour, IFrameStep
    {
        [SerializeField] private AnimationClip m_Clip;
        [NonSerialized] private float time;

        public AnimationClip clip { get { return m_Clip; } set { m_Clip = value; } }

        public bool isPlaying { get; private set; }

        public bool Play()
        {
            if (m_Clip == null) return false;
            time = 0;
            isPlaying = true;
            return true;
        }

        public void Stop() { isPlaying = false; }

        void IFrameStep.FrameStep()
        {
            if (!isPlaying) return;
            time += Time.deltaTime;
            float len = m_Clip.length;
            Sample(Mathf.Min(time, len));
            if (time >= len) isPlaying = false;
        }

        void Sample(float t)
        {
            HashSet<GameObject> touched = new HashSet<GameObject>();
            foreach (var c in m_Clip.curves.ToArray())
            {
                Transform target = c.path == string.Empty ? transform : transform.Find(c.path);
                Component comp = target != null ? target.GetComponent(c.type) : null;
                if (comp == null) continue;
                SetPath(comp, c.property, c.curve.Evaluate(t));
                touched.Add(target.gameObject);
            }
            foreach (GameObject g in touched) Engine.Send(g, "OnDidApplyAnimationProperties");
        }

        // Sets "member.sub" on the component; an m_Name member goes through its name property when
        // there is one, so the setter's side effects happen as for the engine's own animation.
        static void SetPath(object target, string path, float value)
        {
            string[] parts = path.Split('.');
            Type t = target.GetType();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            string propName = parts[0].StartsWith("m_") ? char.ToLowerInvariant(parts[0][2]) + parts[0].Substring(3) : parts[0];
            PropertyInfo p = t.GetProperty(propName, flags);
            FieldInfo f = null;
            for (Type x = t; f == null && x != null; x = x.BaseType) f = x.GetField(parts[0], flags | BindingFlags.DeclaredOnly);
            object current = p != null && p.CanWrite ? p.GetValue(target) : f?.GetValue(target);
            if (current == null) return;
            object next = parts.Length == 1 ? Convert.ChangeType(value, current.GetType()) : SetMember(current, parts[1], value);
            if (p != null && p.CanWrite) p.SetValue(target, next);
            else f.SetValue(target, next);
        }

        static object SetMember(object boxed, string member, float value)
        {
            FieldInfo f = boxed.GetType().GetField(member);
            if (f != null) f.SetValue(boxed, value);
            else boxed.GetType().GetProperty(member)?.SetValue(boxed, value);
            return boxed;
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        internal static AudioClip FromWav(string path)
        {
            byte[] b = File.ReadAllBytes(path);
            int byteRate = b.Length >= 32 ? BitConverter.ToInt32(b, 28) : 0;
            int dataSize = 0;
            for (int i = 12; i + 8 <= b.Length; i += 8 + BitConverter.ToInt32(b, i + 4))
                if (b[i] == 'd' && b[i + 1] == 'a' && b[i + 2] == 't' && b[i + 3] == 'a') { dataSize = BitConverter.ToInt32(b, i + 4); break; }
            return new AudioClip { length = byteRate > 0 ? (float)dataSize / byteRate : 0 };
        }
    }

    public sealed class AudioSource : Behaviour, IFrameStep
    {
        [SerializeField] private AudioClip m_Clip;
        [NonSerialized] private float played;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool isPlaying { get; private set; }

        public void Play() { if (m_Clip != null) { played = 0; isPlaying = true; } }

        void IFrameStep.FrameStep()
        {
            if (!isPlaying) return;
            played += Time.deltaTime;
            if (played >= m_Clip.length) isPlaying = false;
        }
    }

    public enum FullScreenMovieControlMode { Full = 0 }

    public enum FullScreenMovieScalingMode { AspectFit = 1 }

    public static class Handheld
    {
        internal static string lastMovie;

        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            lastMovie = path;
            return true;
        }
    }

    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }

    public sealed class WWW
    {
        internal static readonly List<WWW> sent = new List<WWW>();
        internal readonly WWWForm form;

        public string url { get; private set; }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            this.form = form;
            sent.Add(this);
        }
    }
}
