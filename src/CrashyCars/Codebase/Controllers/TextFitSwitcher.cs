/*
 * At Start, adjusts the attached Text's style, best-fit and font size for the current localization
 * language; later language changes are not reapplied by this code.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

[RequireComponent(typeof(Text))]
public class TextFitSwitcher : MonoBehaviour
{
    public TextFitSwitcher()
    {
    }

    public void Start()
    {
        // Codes must match exactly, so "zh" alone falls to the default. Japanese and Chinese turn
        // best fit off and leave the font style as set on the component. Russian and the default
        // both use size 40 with best fit and differ only in normal versus bold style.
        switch (LocalizationManager.CurrentLanguageCode)
        {
            case "ru":
                GetComponent<Text>().fontStyle = FontStyle.Normal;
                GetComponent<Text>().resizeTextForBestFit = true;
                GetComponent<Text>().fontSize = 40;
                break;
            case "ja":
                GetComponent<Text>().resizeTextForBestFit = false;
                GetComponent<Text>().fontSize = 27;
                break;
            case "zh-CN":
            case "zh-TW":
                GetComponent<Text>().resizeTextForBestFit = false;
                GetComponent<Text>().fontSize = 33;
                break;
            default:
                GetComponent<Text>().fontStyle = FontStyle.Bold;
                GetComponent<Text>().resizeTextForBestFit = true;
                GetComponent<Text>().fontSize = 40;
                break;
        }

    }
}
