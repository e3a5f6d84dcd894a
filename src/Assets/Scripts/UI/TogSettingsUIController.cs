/*
 * Settings toggle for sound or vibration. On Start it sets the Toggle from the stored GameData
 * value, and on each click it writes the new value back to GameData.
 */
using UnityEngine;
using UnityEngine.UI;

public enum TogTypeSettings
{
    Sound,
    Vibro
};

public class TogSettingsUIController : MonoBehaviour
{
    public GameObject checkmark;
    public TogTypeSettings togType;

    Toggle tog;

    void Start()
    {
        tog = GetComponent<Toggle>();
        // && binds tighter than ||, so this reads as (Sound and sound on) or (Vibro and vibration
        // on).
        if (togType == TogTypeSettings.Sound && GameData.Instance.SoundEnabled || togType == TogTypeSettings.Vibro && GameData.Instance.VibroEnabled)
        {
            tog.isOn = true;
        }
        else
        {
            tog.isOn = false;
        }
    }

    /// <summary>
    /// Stores the toggle's state for the chosen setting. The separate checkmark object is shown
    /// only while the toggle is off.
    /// </summary>
    public void OnClickToggleChanged()
    {
        if (tog.isOn)
        {
            checkmark.SetActive(false);
            if (togType == TogTypeSettings.Sound)
                GameData.Instance.SetSound(true);
            if (togType == TogTypeSettings.Vibro)
                GameData.Instance.SetVibro(true);
        }
        else
        {
            checkmark.SetActive(true);
            if (togType == TogTypeSettings.Sound)
                GameData.Instance.SetSound(false);
            if (togType == TogTypeSettings.Vibro)
                GameData.Instance.SetVibro(false);
        }
    }
    
    /// <summary>
    /// Plays the haptic and sound feedback for a button tap.
    /// </summary>
    public void TogClickSound()
    {
        TapticFeedback.ButtonClick();
        SoundManager.ButtonClick();
    }
}
