// Stand-in for the Taptic plug-in (iOS haptic feedback): plain; records the calls made so a host can see vibration.
using System.Collections.Generic;
using UnityEngine;

namespace TapticPlugin
{
    public enum ImpactFeedback
    {
        Light,
        Midium,
        Heavy
    }

    public static class TapticManager
    {
        public static readonly List<string> Calls = new List<string>();

        public static void Impact(ImpactFeedback feedback)
        {
            Calls.Add("Impact " + feedback);
            Debug.Log("TapticManager.Impact " + feedback);
        }

        public static void Selection()
        {
            Calls.Add("Selection");
            Debug.Log("TapticManager.Selection");
        }
    }
}
