/*
 * Draws a second variant of the world map. The layout is not computed: each location carries a
 * road rectangle already placed in the scene, and the distance flag is positioned along that road.
 * Colours come from a shared MapSettings asset. RefreshForActiveWorld sets each location's active,
 * unlocked or locked state from GameData and fills progress from the best distance against the
 * ConfigData unlock distance. It runs on Start, on ShowScreen and after a successful world switch.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;

public class MapScreenUI1 : MonoBehaviour
{
    [Serializable]
    public class MapLocation
    {
        public RectTransform progressLine;
        public Image progressImage;
        
        public GameObject imageBlock;
        public Image dotOutline;
        /// <summary>
        /// Scene road to the next location. Its rect and rotation define the line the flag moves
        /// along.
        /// </summary>
        public RectTransform roadToNextPoint;
        
        public MapLocationButtonUI1 locationButton;
        public int locationId;

        private DG.Tweening.Tweener scaleTweener;

        /// <summary>
        /// Sets a starting fill of 0.25 and starts an endless 1.05 scale pulse on the image block,
        /// killing any earlier pulse first so pulses never stack.
        /// </summary>
        public void Activate()
        {
            if (progressImage != null) progressImage.fillAmount = 0.25f;

            imageBlock.transform.localScale = Vector3.one;
            if (scaleTweener != null)
            {
                scaleTweener.Kill();
                scaleTweener = null;
            }

            scaleTweener = imageBlock.transform.DOScale(1.05f, 1.25f).SetLoops(-1, DG.Tweening.LoopType.Yoyo);
        }

        public void Deactivate()
        {
            if (progressImage != null) progressImage.fillAmount = 0f;
            if (scaleTweener != null)
            {
                scaleTweener.Kill();
                scaleTweener = null;
            }

            // The scale is reset after the kill because a killed tween leaves the block partly
            // scaled.
            imageBlock.transform.localScale = Vector3.one;
        }
    }

    [SerializeField] private List<MapLocation> locations;
    [SerializeField] private RectTransform flagObject;
    [SerializeField] private Text flagLabel;

    /// <summary>
    /// Supplies the in-progress and completed colours used for the fills.
    /// </summary>
    [SerializeField] private MapSettings mapSettings;

    private GameData gameData;

    private void Awake()
    {
        gameData = GameData.Instance;
    }

    private void Start()
    {
        // Unlike the computed-layout map, nothing is laid out here. Roads keep their scene
        // placement.
        RefreshForActiveWorld();
    }

    public void ShowScreen(bool dohighlightLast = false)
    {
        RefreshForActiveWorld();

        if (dohighlightLast)
        {
            HighlightLast();
        }
    }

    public void OnLeavingScreen()
    {
        DisableHighlights();
    }

    public void CloseScreen()
    {
        UIManager.HideUiElement("MapScreen", "MainScreen");
        OnLeavingScreen();
        GameUI.Instance.ShowStartScreen();
    }

    public void HighlightLast()
    {
        int lastUnlockedWorld = gameData.GetLastUnlockedWorldId();

        MapLocation map = locations.Find(p => p.locationId == lastUnlockedWorld);
        if (map != null) map.locationButton.SetEnabledHighlight(true);
    }

    public void DisableHighlights()
    {
        foreach (MapLocation map in locations)
        {
            map.locationButton.SetEnabledHighlight(false);
        }
    }

    /// <summary>
    /// Same state and progress pass as the computed-layout map, except that the flag is placed on
    /// the rotated road rect and the colours come from mapSettings.
    /// </summary>
    private void RefreshForActiveWorld()
    {
        int activeId = gameData.CurrentWorldId;
        flagObject.gameObject.SetActive(false);
        foreach (MapLocation map in locations)
        {
            if (map.locationId == activeId)
            {
                map.Activate();
                map.locationButton.SetForCurrentWorld();
            }
            else
            {
                map.Deactivate();
                if (gameData.IsWorldUnlocked(map.locationId))
                    map.locationButton.SetForUnlockedWorld();
                else
                    map.locationButton.SetForLockedWorld();
            }

            ConfigData.WorldConfigData worldConfig = ConfigData.Current.WorldsConfig.GetById(map.locationId);
            ConfigData.WorldConfigData nextWorldConfig = ConfigData.Current.WorldsConfig.GetById(map.locationId + 1);
            MapLocation nextMap = locations.Find(p => p.locationId == map.locationId + 1);
            GameData.WorldData worldData = gameData.GetUnlockedWorld(map.locationId);

            // Only unlocked worlds with a next world in both the config and the map get a progress
            // fill.
            if (worldConfig != null && nextWorldConfig != null && nextMap != null && gameData.IsWorldUnlocked(map.locationId))
            {
                if (worldData.MaxDistance >= worldConfig.UnlockDistance)
                {
                    if (map.progressImage != null)
                    {
                        map.progressImage.color = mapSettings.completedColor;
                        map.progressImage.fillAmount = 1f;
                    }
                }
                else
                {
                    // Float division: MaxDistance 300 with UnlockDistance 1200 gives 0.25.
                    float progress = ((float) worldData.MaxDistance) / ((float) worldConfig.UnlockDistance);
                    if (map.progressImage != null)
                    {
                        map.progressImage.color = mapSettings.inProgressColor;
                        map.progressImage.fillAmount = progress;
                    }

                    // The road's left and right edges are taken at its local position, since rect
                    // xMin and xMax are offsets from the pivot.
                    Vector3 roadLocalPosition =  map.roadToNextPoint.localPosition;
                    Vector3 start = new Vector3 (roadLocalPosition.x + map.roadToNextPoint.rect.xMin, roadLocalPosition.y, 0);
                    Vector3 end = new Vector3 (roadLocalPosition.x + map.roadToNextPoint.rect.xMax, roadLocalPosition.y, 0);
                    
                    // Both ends are rotated about the road's position by its local rotation.
                    // Example: a road at (0, 0) with xMin -50, xMax 50 and a 90° Z rotation gives
                    // start (0, -50) and end (0, 50).
                    Vector3 startRotated = map.roadToNextPoint.localRotation * (start - roadLocalPosition) + roadLocalPosition;
                    Vector3 endRotated = map.roadToNextPoint.localRotation * (end - roadLocalPosition) + roadLocalPosition;
                    
                    Vector3 deltaPosition = endRotated - startRotated;
                    // Continuing the example, a progress of 0.25 puts the flag at (0, -25).
                    flagObject.localPosition = startRotated + deltaPosition * progress;
                    flagLabel.text = worldData.MaxDistance.ToString();
                    // The flag also stays hidden while the current world's best distance is still
                    // 0.
                    if (gameData.CurrentWorldId == map.locationId && gameData.CurrentWorld.MaxDistance > 0)
                        flagObject.gameObject.SetActive(true);
                }
            }	

            // The last configured world, when active, shows clamped progress towards its own
            // unlock distance. For example, 1500 / 1200 is capped at 1.
            if (worldConfig != null && nextWorldConfig == null && activeId == worldConfig.WorldId)
            {
                float progress = Mathf.Clamp01((float) worldData.MaxDistance / (float) worldConfig.UnlockDistance);
                if (map.progressImage != null)
                {
                    map.progressImage.color = mapSettings.inProgressColor;
                    map.progressImage.fillAmount = progress;
                }
            }
        }
        
        Debug.Log("MapScreenUI::Refresh acrive world finished....");
    }

    /// <summary>
    /// Saves and refreshes only when the world actually changes and the switch succeeds. The screen
    /// closes in every case.
    /// </summary>
    public void ClickedToWorld(int worldId)
    {
        if (gameData.CurrentWorldId != worldId)
        {
            bool success = gameData.SetCurrentWorld(worldId);
            if (success)
            {
                gameData.Save();
                RefreshForActiveWorld();
                Analytic.SelectWorld(worldId);
            }
        }
        
        CloseScreen();
    }
}
