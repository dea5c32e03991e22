// Plain stand-in for Unity's AnimationCurve and Keyframe (engine not on any registry): members the game calls only.
using System;
using System.Runtime.Serialization;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    // Evaluates by straight lines between keys (Unity would use the keys' tangents), held flat outside them.
    [Serializable, DataContract]
    public class AnimationCurve
    {
        [DataMember(Name = "keys")] private Keyframe[] m_Keys = new Keyframe[0];

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => (Keyframe[])m_Keys.Clone();
            set
            {
                m_Keys = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(m_Keys, (p, q) => p.time.CompareTo(q.time));
            }
        }

        public float Evaluate(float time)
        {
            Keyframe[] k = m_Keys ?? new Keyframe[0];
            if (k.Length == 0) return 0f;
            if (time <= k[0].time) return k[0].value;
            for (int i = 1; i < k.Length; i++)
            {
                if (time <= k[i].time)
                {
                    float span = k[i].time - k[i - 1].time;
                    float t = span > 0f ? (time - k[i - 1].time) / span : 1f;
                    return k[i - 1].value + (k[i].value - k[i - 1].value) * t;
                }
            }
            return k[k.Length - 1].value;
        }
    }
}
