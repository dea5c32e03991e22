// Plain stand-in for Unity's Animator, AnimatorStateInfo, StateMachineBehaviour, Animation and ParticleSystem (engine not on any registry): members the game calls only.
// No clips or state machine run: the Animator keeps its parameters and the state last played; particle systems keep play state.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        readonly int m_nameHash;
        internal AnimatorStateInfo(int nameHash) { m_nameHash = nameHash; }
        public int shortNameHash { get { return m_nameHash; } }
        public bool IsName(string name) { return m_nameHash != 0 && Animator.StringToHash(name) == m_nameHash; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<int, object> m_parameters = new Dictionary<int, object>();
        int m_stateHash;

        public float speed { get; set; } = 1f;
        public bool isInitialized { get { return isActiveAndEnabled; } }

        // Unity's hash of a parameter or state name: CRC-32 of its UTF-8 bytes.
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            return (int)~crc;
        }

        T Get<T>(int id) { return m_parameters.TryGetValue(id, out object v) && v is T t ? t : default(T); }

        // A trigger stays set (GetBool reads it): no state machine consumes it.
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { m_parameters[id] = true; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { m_parameters[id] = value; }
        public bool GetBool(string name) { return Get<bool>(StringToHash(name)); }
        public void SetFloat(string name, float value) { m_parameters[StringToHash(name)] = value; }
        public float GetFloat(string name) { return Get<float>(StringToHash(name)); }
        public void SetInteger(string name, int value) { m_parameters[StringToHash(name)] = value; }
        public int GetInteger(string name) { return Get<int>(StringToHash(name)); }

        // The played state becomes the current one at once (no clip runs).
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { m_stateHash = StringToHash(stateName); }
        public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) { if (stateNameHash != 0) m_stateHash = stateNameHash; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(m_stateHash); }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animation : Behaviour { }

    public class ParticleSystem : Component
    {
        bool m_playing;

        public bool isPlaying { get { return m_playing; } }

        void ForAll(bool withChildren, bool playing)
        {
            if (!withChildren) { m_playing = playing; return; }
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.m_playing = playing;
        }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { ForAll(withChildren, true); }
        public void Stop() { ForAll(true, false); }
        public void Pause(bool withChildren) { ForAll(withChildren, false); }
        // Simulating leaves the system paused, as in Unity.
        public void Simulate(float t, bool withChildren, bool restart) { ForAll(withChildren, false); }
    }
}
