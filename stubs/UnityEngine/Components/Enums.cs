// Stand-in for UnityEngine enums the game uses: KeyCode, RuntimePlatform, ForceMode, FontStyle, ParticleSystemStopBehavior, LightmapsMode, ShadowCastingMode.
namespace UnityEngine
{
    public enum KeyCode
    {
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276
    }

    public enum RuntimePlatform
    {
        IPhonePlayer = 8,
        Android = 11
    }

    /// <summary>
    /// Unity's ForceMode.Force, with value 0, is missing here.
    /// </summary>
    public enum ForceMode
    {
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    /// <summary>
    /// Unity's BoldAndItalic member is missing here.
    /// </summary>
    public enum FontStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }

    public enum LightmapsMode
    {
        NonDirectional = 0,
        CombinedDirectional = 1
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1
    }
}
