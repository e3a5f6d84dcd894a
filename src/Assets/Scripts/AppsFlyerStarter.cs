/*
 * On Start, registers the dev key and the app's bundle identifier with AppsFlyer, then initialises
 * tracking.
 */
using UnityEngine;

public class AppsFlyerStarter : MonoBehaviour
{

    string dev_key = "YOUR_APPSFLYER_DEV_KEY";

    // Use this for initialization
    void Start()
    {
        AppsFlyer.setAppsFlyerKey(dev_key);
        AppsFlyer.setAppID(Application.identifier);
        AppsFlyer.init(dev_key, "AppsFlyerTrackerCallbacks");
    }
}
