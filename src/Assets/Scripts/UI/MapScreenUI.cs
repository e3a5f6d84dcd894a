/*
 * Draws the world map. Each location is shown as active, unlocked or locked, with a progress line
 * towards the next world's location and a distance flag on that line. Start first stretches every
 * progress line between neighbouring dots and then applies the current state.
 * RefreshForActiveWorld reads the current world, unlock state and best distance from GameData, and
 * unlock thresholds from ConfigData. It runs again whenever the screen is shown and after a world
 * switch. Locations are matched by locationId and locationId + 1, not by their order in the list.
 */
using System.Collections.Generic;
using DG.Tweening;
using DoozyUI;
using UnityEngine;
using UnityEngine.UI;

public class MapScreenUI : MonoBehaviour
{
    /// <summary>
    /// Scene references for one map location. Activate and Deactivate switch its visuals, and
    /// RefreshForActiveWorld may later overwrite progressImage.
    /// </summary>
    [System.Serializable]
    public class MapLocation
    {
        public RectTransform progressLine;
		public Image progressImage;
		public Image shadow;
		public GameObject imageBlock;
		public Image dotActive;
		public Image dotPassive;
		public RectTransform dotPoint;
		public MapLocationButtonUI locationButton;
		public int locationId;
		/// <summary>
		/// Holds the looping pulse tween so it can be killed when the location changes state.
		/// </summary>
		private DG.Tweening.Tweener scaleTweener;

		/// <summary>
		/// Shows the shadow and the active dot, sets a starting fill of 0.25, and starts an endless
		/// pulse on the image block.
		/// </summary>
		public void Activate()
		{
			shadow.gameObject.SetActive(true);
			if (progressImage != null) progressImage.fillAmount = 0.25f;
			dotActive.gameObject.SetActive(true);
			dotPassive.gameObject.SetActive(false);
			imageBlock.transform.localScale = Vector3.one;
			// Kills any earlier pulse first, so repeated activation never stacks two looping
			// tweens on one transform.
			if (scaleTweener != null)
			{
				scaleTweener.Kill();
				scaleTweener = null;
			}

			// DOTween scales to 1.05 over 1.25 seconds, and SetLoops(-1, Yoyo) plays that back and
			// forth forever.
			scaleTweener = imageBlock.transform.DOScale(1.05f, 1.25f).SetLoops(-1, DG.Tweening.LoopType.Yoyo);
		}

		/// <summary>
		/// Reverses Activate: passive dot, no shadow, empty fill, pulse stopped.
		/// </summary>
		public void Deactivate()
		{
			shadow.gameObject.SetActive(false);
			if (progressImage != null) progressImage.fillAmount = 0f;
			dotActive.gameObject.SetActive(false);
			dotPassive.gameObject.SetActive(true);
			if (scaleTweener != null)
			{
				scaleTweener.Kill();
				scaleTweener = null;
			}

			// A killed tween leaves the scale wherever it stopped, so the scale is reset after the
			// kill.
			imageBlock.transform.localScale = Vector3.one;
		}
    }

    [SerializeField] private List<MapLocation> locations;
    [SerializeField] private RectTransform flagObject;
    [SerializeField] private Text flagLabel;

    private GameData gameData;
	/// <summary>
	/// Thickness in UI units of every progress line laid out by PrepareMap.
	/// </summary>
	[SerializeField] private	float	lineWidth = 75f;
    [SerializeField] private Color pathCompletedColor = Color.green;
	[SerializeField] private Color pathInProgressColor = Color.yellow;

    private void Awake()
    {
        gameData = GameData.Instance;
    }

    private void Start()
    {
		// Lines are laid out before the first refresh, which only sets fill and colour on them.
		PrepareMap();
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

	/// <summary>
    /// Prepare the map
	/// </summary>
	private	void	PrepareMap()
	{
		// Turns each progress line into a bar from this location's dot to the next location's dot.
		// Example: a delta of (100, 100) gives a length of about 141.4 and an angle of 45°.
		foreach ( MapLocation map in locations )
		{
			// Locations without a line, and those with no location at locationId + 1, keep their
			// line as placed in the scene.
			if ( map.progressLine == null)
				continue;

			RectTransform	fromPoint = map.dotPoint;
			RectTransform	progressLine = map.progressLine; 
			MapLocation next = locations.Find(p => p.locationId == map.locationId + 1);
			if ( null != next )
			{
				RectTransform	toPoint = next.dotPoint;
				Vector3	deltaPosition = toPoint.localPosition - fromPoint.localPosition;
				progressLine.sizeDelta = new Vector2( deltaPosition.magnitude, lineWidth);
				// A left-centre pivot makes the bar start at fromPoint and grow towards the next
				// dot when rotated.
				progressLine.pivot = new Vector2( 0f, 0.5f );
				progressLine.position = fromPoint.position;

				// Atan2 covers all four quadrants. For example, a delta of (-50, 0) gives 180°.
				float	angle = Mathf.Atan2( deltaPosition.y, deltaPosition.x ) * Mathf.Rad2Deg;
				progressLine.localRotation = Quaternion.Euler( 0, 0, angle );
			}
		}
	}

    public void HighlightLast()
    {
        int lastUnlockedWorld = gameData.GetLastUnlockedWorldId();

        // If the last unlocked world has no location in the list, nothing is highlighted.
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
    /// Sets every location's look and button state, then fills progress lines from the best
    /// distance against the unlock distance. The flag is shown only on the current world's line,
    /// and only while that world is still short of its unlock distance.
    /// </summary>
    private void RefreshForActiveWorld()
    {
        int activeId = gameData.CurrentWorldId;
        // The flag is hidden first so it stays hidden unless the loop places it for the current
        // world.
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

            // The config and map lookups for locationId + 1 decide whether a line towards a next
            // world exists at all.
            ConfigData.WorldConfigData worldConfig = ConfigData.Current.WorldsConfig.GetById(map.locationId);
            ConfigData.WorldConfigData nextWorldConfig = ConfigData.Current.WorldsConfig.GetById(map.locationId + 1);
            MapLocation nextMap = locations.Find(p => p.locationId == map.locationId + 1);
            GameData.WorldData worldData = gameData.GetUnlockedWorld(map.locationId);

            // Progress is drawn only for unlocked worlds that have a next world in both the config
            // and the map.
            if (worldConfig != null && nextWorldConfig != null && nextMap != null && gameData.IsWorldUnlocked(map.locationId))
            {
                // Reaching the unlock distance fills the whole line in the completed colour.
                if (worldData.MaxDistance >= worldConfig.UnlockDistance)
                {
                    if (map.progressImage != null)
					{
						map.progressImage.color = pathCompletedColor;
                        map.progressImage.fillAmount = 1f;
					}
                }
                else
                {
                    // The float casts avoid integer division. MaxDistance 300 with UnlockDistance
                    // 1200 gives 0.25, where integer division would give 0.
                    float progress = ((float) worldData.MaxDistance) / ((float) worldConfig.UnlockDistance);
                    if (map.progressImage != null)
                    {
						map.progressImage.color = pathInProgressColor;
                        map.progressImage.fillAmount = progress;
                    }
                    
                    RectTransform toPoint = nextMap.dotPoint;
                    Vector3 deltaPosition = toPoint.localPosition - map.dotPoint.localPosition;
                    // The flag is placed the same fraction of the way from this dot to the next.
                    // At 0.25 it sits a quarter of the way along.
                    flagObject.localPosition = map.dotPoint.localPosition + deltaPosition * progress;
                    flagLabel.text = worldData.MaxDistance.ToString();
                    // Position and label are set for every in-progress world, but the flag is
                    // shown only for the current one.
                    if (gameData.CurrentWorldId == map.locationId)
                        flagObject.gameObject.SetActive(true);
                }
            }	

            // The last configured world has no next world. When it is the active one, its fill
            // still shows progress towards its own unlock distance.
            if (worldConfig != null && nextWorldConfig == null && activeId == worldConfig.WorldId)
            {
                // Clamp01 caps the fill at 1. For example, 1500 / 1200 would otherwise give 1.25.
                float progress = Mathf.Clamp01((float) worldData.MaxDistance / (float) worldConfig.UnlockDistance);
                if (map.progressImage != null)
                {
					map.progressImage.color = pathInProgressColor;
                    map.progressImage.fillAmount = progress;
                }
            }
        }
        
        Debug.Log("MapScreenUI::Refresh acrive world finished....");
    }

    /// <summary>
    /// Switches and saves only if the world changes and SetCurrentWorld succeeds. The screen closes
    /// in every case, including a failed switch.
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
