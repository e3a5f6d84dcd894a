/*
 * Sets an element's Y position from the screen aspect ratio through an animation curve, writing
 * either the Transform's local position or the RectTransform's anchored position. It also runs in
 * edit mode, where it re-caches components and recomputes every frame. In a player it recomputes
 * only when the screen width or height changes.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class AspectCurveChanger : MonoBehaviour
{
    public enum Mode
    {
        LocalPosY,
        AnchoredPosY
    }

    [SerializeField]
    AnimationCurve aspectConfig;

    RectTransform cachedRect;
    Transform cachedTrans;

    /// <summary>
    /// -1 never equals a real screen size, so the first Update always computes.
    /// </summary>
    int cachedWidth = -1;
    int cachedHeight = -1;

    public Mode currentMode;

    void Awake()
    {
        CacheParams();
    }

    void CacheParams()
    {
        cachedRect = GetComponent<RectTransform>();
        cachedTrans = transform;
    }

    void Update()
    {
        if (Application.isEditor)
        {
            CacheParams();
        }

        bool needsUpdate = false;

        if (Screen.width != cachedWidth)
        {
            cachedWidth = Screen.width;
            needsUpdate = true;
        }

        if (Screen.height != cachedHeight)
        {
            cachedHeight = Screen.height;
            needsUpdate = true;
        }

        if (needsUpdate || Application.isEditor)
        {
            UpdateParams();
        }
    }

    void UpdateParams() 
    {
        float width = Screen.width;
        float height = Screen.height;

        // Width over height as floats: 1080x1920 gives 0.5625, and the curve's value at that point
        // becomes Y.
        float aspect = width / height;

        float currentValue = aspectConfig.Evaluate(aspect);

        // Only Y is replaced in either mode; AnchoredPosY needs a RectTransform on the object.
        switch (currentMode)
        {
            case Mode.LocalPosY:
                var localPos = cachedTrans.localPosition;
                localPos.y = currentValue;
                cachedTrans.localPosition = localPos;
                break;
            case Mode.AnchoredPosY:
                var anchoredPos = cachedRect.anchoredPosition;
                anchoredPos.y = currentValue;
                cachedRect.anchoredPosition = anchoredPos;
                break;
        }
    }
}
