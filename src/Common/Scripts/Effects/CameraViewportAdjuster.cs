/*
 * On Awake, narrows a camera's viewport horizontally so that it matches the width a RectTransform
 * takes on screen under the CanvasScaler's reference resolution, keeping it centred.
 */
using UnityEngine;
using UnityEngine.UI;

public class CameraViewportAdjuster : MonoBehaviour
{
    [SerializeField]
    private Camera targetCamera;
    [SerializeField]
    private CanvasScaler uiCanvasScaler;
    [SerializeField]
    private RectTransform targetRectTransform;

    void Awake()
    {
        SetGarageCameraViewport();
    }

    private void SetGarageCameraViewport()
    {
        // Only an exact matchWidthOrHeight of 1 uses the reference height; any other value uses
        // the reference width.
        var scalerOperateValue = uiCanvasScaler.matchWidthOrHeight == 1 ? uiCanvasScaler.referenceResolution.y : uiCanvasScaler.referenceResolution.x;

        // Example with reference x 1080, sizeDelta.x 540 and a 1920x1080 screen:
        // 540*1080/(1080*1920) = 0.281, so x = 0.359 and width = 0.281.
        var newXVal = ( 1-targetRectTransform.sizeDelta.x * Screen.height / (scalerOperateValue * Screen.width)) / 2;

        var currentRect = targetCamera.rect;
        currentRect.x = newXVal;
        currentRect.width = 1 - 2 * newXVal;

        targetCamera.rect = currentRect;
    }
}
