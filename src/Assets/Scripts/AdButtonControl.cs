/*
 * Polls once a second to show the button only while a rewarded video is available, and pays coins
 * when a watched video reports success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AdButtonControl : MonoBehaviour
{
    [SerializeField] private GameObject buttonObject;
    private void OnEnable()
    {
        StartCoroutine(CheckAds());
    }
    IEnumerator CheckAds()
    {
        while (true)
        {
            bool adsEnabled = AdManager.Instance.IsRewardVideoAvailable();
            buttonObject.SetActive(adsEnabled);
            // Realtime wait keeps polling even when Time.timeScale is zero, such as in a paused
            // menu.
            yield return new WaitForSecondsRealtime(1);
        }
    }
    public void ViewAndReward()
    {
        // Availability may have changed since the last poll.
        if(!AdManager.Instance.IsRewardVideoAvailable())
        {
            return;
        }
        AdManager.Instance.ShowRewardedVideo((bool success)=>
        {
            if (success)
            {
                GameData.Instance.AddCoins(GameSettings.Instance.PayToViewCoins);
            }
        });
    }
}
