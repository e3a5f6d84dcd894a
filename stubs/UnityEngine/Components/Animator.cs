// Stand-in for UnityEngine.Animator: keeps the state played, triggers and parameters (no animation is evaluated).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;

        private readonly Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private readonly HashSet<string> m_Triggers = new HashSet<string>();

        // Host-visible: the last state given to Play (null until then), its layer and normalized time; the triggers set so far, in order.
        public string currentStateName { get; private set; }
        public int currentStateLayer { get; private set; }
        public float currentStateNormalizedTime { get; private set; }
        public readonly List<string> triggerHistory = new List<string>();

        public bool IsTriggerSet(string name) { return m_Triggers.Contains(name); }

        public static int StringToHash(string name) { return name == null ? 0 : name.GetHashCode(); }

        public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }

        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            currentStateName = stateName;
            currentStateLayer = layer < 0 ? 0 : layer;
            currentStateNormalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public void SetTrigger(string name)
        {
            m_Triggers.Add(name);
            triggerHistory.Add(name);
        }

        public void ResetTrigger(string name) { m_Triggers.Remove(name); }

        public void SetBool(string name, bool value) { m_Bools[name] = value; }
        public bool GetBool(string name) { return m_Bools.TryGetValue(name, out bool v) && v; }
        public void SetFloat(string name, float value) { m_Floats[name] = value; }
        public float GetFloat(string name) { return m_Floats.TryGetValue(name, out float v) ? v : 0f; }
        public void SetInteger(string name, int value) { m_Ints[name] = value; }
        public int GetInteger(string name) { return m_Ints.TryGetValue(name, out int v) ? v : 0; }

        public void Rebind()
        {
            currentStateName = null;
            m_Triggers.Clear();
        }
    }
}
