/*
 * Wraps the Taptic plugin with named haptic events; every method returns without vibrating when
 * GameData.VibroEnabled is off.
 */
using UnityEngine;
using TapticPlugin;

public class TapticFeedback
{
    public TapticFeedback()
    {
    }

    /// <summary>
    /// Level 1 maps to light, 2 to medium, and any other value, including 0 or negatives, to heavy.
    /// </summary>
    public static void CollisionHit(int level)
    {
        if (!GameData.Instance.VibroEnabled)
            return;

        switch (level)
        {
            case 1:
                TapticManager.Impact(ImpactFeedback.Light);
                break;
            case 2:
                TapticManager.Impact(ImpactFeedback.Midium);
                break;
            default:
                TapticManager.Impact(ImpactFeedback.Heavy);
                break;
        }
    }

    public static void CarCrash()
    {
        if (!GameData.Instance.VibroEnabled)
            return;

        TapticManager.Impact(ImpactFeedback.Heavy);
    }

    public static void GearSwitch()
    {
        if (!GameData.Instance.VibroEnabled)
            return;

        TapticManager.Impact(ImpactFeedback.Light);
    }

    /// <summary>
    /// Uses selection feedback rather than an impact.
    /// </summary>
    public static void ButtonClick()
    {
        if (!GameData.Instance.VibroEnabled)
            return;

        TapticManager.Selection();
    }

    public static void HitWood()
    {
        if (!GameData.Instance.VibroEnabled)
            return;

        TapticManager.Impact(ImpactFeedback.Light);
    }
}
