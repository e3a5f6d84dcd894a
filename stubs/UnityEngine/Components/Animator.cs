// Stand-in for UnityEngine.Animator: keeps the triggers set (no animation is evaluated).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Host-visible: the triggers set so far, in order.
        public readonly List<string> triggerHistory = new List<string>();

        public int GetLayerIndex(string layerName) { return layerName == "Base Layer" ? 0 : -1; }

        public void Play(string stateName, int layer, float normalizedTime)
        {
        }

        public void SetTrigger(string name)
        {
            triggerHistory.Add(name);
        }
    }
}
