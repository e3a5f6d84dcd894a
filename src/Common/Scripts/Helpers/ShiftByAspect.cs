/*
 * On Awake, moves a RectTransform along one axis by a value read from an inspector curve keyed by
 * the screen aspect ratio (width / height). Mode picks the axis: local y, anchored y, local x or
 * anchored x. The shift happens once, so a later aspect change has no effect.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class ShiftByAspect : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve shiftCurve;

    [SerializeField]
    private Mode currentMode;

    private RectTransform cachedRect;
    private Transform cachedTrans;

    void Awake()
    {
        cachedRect = GetComponent<RectTransform>();
        cachedTrans = transform;

        UpdateParams();
    }

    private void UpdateParams()
    {
        // The cast avoids integer division. For example, 1920x1080 gives 1.778, which is the
        // curve's input.
        var aspect = (float)Screen.width / Screen.height;
        // The variable is named for y, but the value also feeds the x modes below.
        var posY = shiftCurve.Evaluate(aspect);

        switch (currentMode)
        {
            // The local modes write through the Transform, and the anchored modes write through
            // the RectTransform's anchoredPosition.
            case Mode.LocalPosY:
                var localPos = cachedTrans.localPosition;
                localPos.y = posY;
                cachedTrans.localPosition = localPos;
                break;
            case Mode.AnchoredPosY:
                var anchoredPos = cachedRect.anchoredPosition;
                anchoredPos.y = posY;
                cachedRect.anchoredPosition = anchoredPos;
                break;
            case Mode.LocalPosX:
                localPos = cachedTrans.localPosition;
                localPos.x = posY;
                cachedTrans.localPosition = localPos;
                break;
            case Mode.AnchoredPosX:
                anchoredPos = cachedRect.anchoredPosition;
                anchoredPos.x = posY;
                cachedRect.anchoredPosition = anchoredPos;
                break;
        }
        
    }

    public enum Mode
    {
        LocalPosY,
        AnchoredPosY,
        LocalPosX,
        AnchoredPosX
    }
}
