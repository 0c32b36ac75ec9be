// Stand-in for the Unity engine: plain math types so the project's scripts run without Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    // Keys are kept sorted by time. Evaluate uses cubic Hermite segments built from the keys'
    // tangents and holds the first/last value outside the key range (clamped, no looping).
    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> m_Keys = new List<Keyframe>();

        public AnimationCurve() { }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return m_Keys.ToArray(); }
            set
            {
                m_Keys = new List<Keyframe>(value ?? new Keyframe[0]);
                SortKeys();
            }
        }

        public int length { get { return m_Keys.Count; } }

        // Returns the new key's index, or -1 when a key already exists at that time.
        public int AddKey(Keyframe key)
        {
            int i = 0;
            while (i < m_Keys.Count && m_Keys[i].time < key.time) i++;
            if (i < m_Keys.Count && m_Keys[i].time == key.time) return -1;
            m_Keys.Insert(i, key);
            return i;
        }

        public float Evaluate(float time)
        {
            int count = m_Keys.Count;
            if (count == 0) return 0f;
            if (count == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[count - 1].time) return m_Keys[count - 1].value;

            // Last key at or before 'time'.
            int lo = 0, hi = count - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (m_Keys[mid].time <= time) lo = mid; else hi = mid;
            }

            Keyframe k0 = m_Keys[lo];
            Keyframe k1 = m_Keys[lo + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        private void SortKeys()
        {
            // OrderBy is stable, so keys sharing a time keep their order.
            m_Keys = m_Keys.OrderBy(k => k.time).ToList();
        }
    }
}
