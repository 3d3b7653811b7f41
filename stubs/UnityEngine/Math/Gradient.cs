// Stand-in for Unity's UnityEngine.Gradient, GradientColorKey and GradientAlphaKey: color and alpha keys blended over 0..1.
using System;

namespace UnityEngine
{
    public enum GradientMode
    {
        Blend = 0,
        Fixed = 1
    }

    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public class Gradient : IEquatable<Gradient>
    {
        // Replaced, never changed in place, so a shallow copy of the gradient stays independent.
        private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        /// <summary>
        /// Unity exposes this field as the public mode property, but this stub has no member that
        /// sets it, so it stays Blend and the Fixed branches in Evaluate are never reached through
        /// this class.
        /// </summary>
        private GradientMode m_Mode = GradientMode.Blend;

        public Gradient() { }

        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set
            {
                GradientColorKey[] copy = value == null ? new GradientColorKey[0] : (GradientColorKey[])value.Clone();
                Array.Sort(copy, (p, q) => p.time.CompareTo(q.time));
                m_ColorKeys = copy;
            }
        }
        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set
            {
                GradientAlphaKey[] copy = value == null ? new GradientAlphaKey[0] : (GradientAlphaKey[])value.Clone();
                Array.Sort(copy, (p, q) => p.time.CompareTo(q.time));
                m_AlphaKeys = copy;
            }
        }

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            Color c = Color.white;
            GradientColorKey[] ck = m_ColorKeys;
            if (ck.Length > 0)
            {
                int i1 = Segment(ck.Length, i => ck[i].time, time);
                if (i1 <= 0) c = ck[0].color;
                else if (i1 >= ck.Length) c = ck[ck.Length - 1].color;
                else if (m_Mode == GradientMode.Fixed) c = ck[i1].color;
                else c = Color.LerpUnclamped(ck[i1 - 1].color, ck[i1].color, Fraction(ck[i1 - 1].time, ck[i1].time, time));
            }
            float a = 1f;
            GradientAlphaKey[] ak = m_AlphaKeys;
            if (ak.Length > 0)
            {
                int i1 = Segment(ak.Length, i => ak[i].time, time);
                if (i1 <= 0) a = ak[0].alpha;
                else if (i1 >= ak.Length) a = ak[ak.Length - 1].alpha;
                else if (m_Mode == GradientMode.Fixed) a = ak[i1].alpha;
                else a = Mathf.LerpUnclamped(ak[i1 - 1].alpha, ak[i1].alpha, Fraction(ak[i1 - 1].time, ak[i1].time, time));
            }
            c.a = a;
            return c;
        }

        // Index of the first key whose time is at or after the given time (count if none).
        static int Segment(int count, Func<int, float> timeOf, float time)
        {
            int i = 0;
            while (i < count && timeOf(i) < time) i++;
            return i;
        }
        static float Fraction(float t0, float t1, float time)
        {
            return t1 > t0 ? Mathf.Clamp01((time - t0) / (t1 - t0)) : 1f;
        }

        public override bool Equals(object o) { return Equals(o as Gradient); }
        public bool Equals(Gradient other)
        {
            if (ReferenceEquals(other, null)) return false;
            if (ReferenceEquals(this, other)) return true;
            if (m_Mode != other.m_Mode || m_ColorKeys.Length != other.m_ColorKeys.Length || m_AlphaKeys.Length != other.m_AlphaKeys.Length) return false;
            for (int i = 0; i < m_ColorKeys.Length; i++) if (!m_ColorKeys[i].Equals(other.m_ColorKeys[i])) return false;
            for (int i = 0; i < m_AlphaKeys.Length; i++) if (!m_AlphaKeys[i].Equals(other.m_AlphaKeys[i])) return false;
            return true;
        }
        public override int GetHashCode() { return m_ColorKeys.Length ^ (m_AlphaKeys.Length << 4); }
    }
}
