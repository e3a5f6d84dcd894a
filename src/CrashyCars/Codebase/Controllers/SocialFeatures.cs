/*
 * Button handlers for an in-app store review request and the native share sheet, whose result
 * callback does nothing.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;

public class SocialFeatures : MonoBehaviour
{
    [SerializeField]
    GameObject PrivacyPolicyButton;

    /// <summary>
    /// Asks for a review right away, then clears the rate-us flag and hides the prompt so it is not
    /// offered again.
    /// </summary>
    public void ButtonRateUs()
    {
        NPBinding.Utility.RateMyApp.AskForReviewNow();
        GameData.Instance.SetRateUs(false);
        GameUI.Instance.HideRateUs();
    }

    public void ButtonShare()
    {
        // Populate share contents
        ShareSheet _shareSheet = new ShareSheet();
        _shareSheet.Text = "Please check this great game! Try to beat my record!";

        // Set popover position
        NPBinding.UI.SetPopoverPointAtLastTouchPosition();

        // Show sharesheet
        NPBinding.Sharing.ShowView(_shareSheet, (eShareResult _result)=> {
        } );

    }

    public void ButtonPrivacyPolicy()
    {
    }
}
