/*
 * Sets the global fog density from this object's pitch. Below angleXThreshold the density rises
 * linearly toward minAmount plus amplitude; otherwise it stays at minAmount.
 */
using UnityEngine;

public class FogControl : MonoBehaviour {
    public float amplitude = 0.01f;
    public float minAmount = 0.001f;
    public float angleXThreshold = 40;

    void Update() {
        if (this.transform.localRotation.eulerAngles.x < angleXThreshold) {
            float angle = Mathf.Clamp(angleXThreshold - this.transform.localRotation.eulerAngles.x, 0, angleXThreshold);
            // With threshold 40 and pitch 20 the fraction is 0.5, giving 0.006 with the defaults;
            // upward pitches read as near 360 and get minAmount.
            float newFog = angle / angleXThreshold;
            RenderSettings.fogDensity = newFog * amplitude + minAmount;
        } else {
            RenderSettings.fogDensity = minAmount;
        }
    }

}
