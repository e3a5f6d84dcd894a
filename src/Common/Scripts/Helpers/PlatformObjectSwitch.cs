/*
 * Turns off its GameObject on Awake when the app runs on the platform chosen in deactivateOn.
 */
using UnityEngine;

public class PlatformObjectSwitch : MonoBehaviour
{
    [SerializeField]
    private RuntimePlatform deactivateOn;

    void Awake()
    {
        gameObject.SetActive(Application.platform != deactivateOn);
    }
}
