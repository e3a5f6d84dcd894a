/*
 * Sets the attached Text's font style once at Start: normal when the current I2 Localization
 * language code is "ru", and bold for every other language.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

[RequireComponent(typeof(Text))]
public class BoldSwitcher : MonoBehaviour
{
    // Use this for initialization
    public void Start()
    {
        switch (LocalizationManager.CurrentLanguageCode)
        {
            case "ru":
                GetComponent<Text>().fontStyle = FontStyle.Normal;
                break;
            default:
                GetComponent<Text>().fontStyle = FontStyle.Bold;
                break;
        }
    }
}
