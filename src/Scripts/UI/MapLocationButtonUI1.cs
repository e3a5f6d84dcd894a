/*
 * Map button variant that takes its background colour per EMapLocationType from a MapSettings
 * asset and changes only the background, interactivity, distance block and highlight. The button
 * is assigned in the inspector, not fetched in Awake. Start sets the locked look and the unlock
 * distance, logging any failure. Clicks forward WorldId to mapScreen.ClickedToWorld.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MapLocationButtonUI1 : MonoBehaviour
{
    [SerializeField] private Image bg;
    [SerializeField] private Text distanceLabel;
    [SerializeField] private GameObject distanceBlock;
    [SerializeField] private MapScreenUI1 mapScreen;
    [SerializeField] private GameObject highLightPt;

    [SerializeField] private Button button;
    [SerializeField] private MapSettings mapSettings;

    public int WorldId;

    private void Start()
    {
        try
        {
            InitButton();
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            Debug.LogError("Error init button: " + ex);
        }
    }

    private void InitButton()
    {
        // Locked colour on start; a SetFor call made before Start would be overwritten here.
        bg.color = mapSettings.GetMapSettings(EMapLocationType.Locked).locationBackgroundColor;

        if (WorldId > 0)
        {
            // Distance comes from the config entry with id WorldId - 1; world 0 shows none.
            var worldConfigData = ConfigData.Current.WorldsConfig.GetById(WorldId - 1);
            if (worldConfigData != null)
            {
                distanceLabel.text = worldConfigData.UnlockDistance.ToString();
            }
        }

        highLightPt.SetActive(false);
    }

    public void SetEnabledHighlight(bool flag)
    {
        highLightPt.SetActive(flag);
    }

    public void SetForCurrentWorld()
    {
        bg.color = mapSettings.GetMapSettings(EMapLocationType.Current).locationBackgroundColor;
        button.interactable = true;

        if (WorldId > 0)
        {
            distanceBlock.SetActive(false);
        }

        SetEnabledHighlight(false);
    }

    public void SetForUnlockedWorld()
    {
        bg.color = mapSettings.GetMapSettings(EMapLocationType.Unlocked).locationBackgroundColor;
        button.interactable = true;

        if (WorldId > 0)
        {
            distanceBlock.SetActive(true);
        }

        SetEnabledHighlight(false);
    }

    public void SetForLockedWorld()
    {
        bg.color = mapSettings.GetMapSettings(EMapLocationType.Locked).locationBackgroundColor;
        button.interactable = false;
        // Unconditional, so world 0 also shows its distance block when locked.
        distanceBlock.SetActive(true);

        if (WorldId > 0)
        {
            distanceBlock.SetActive(true);
        }

        SetEnabledHighlight(false);
    }

    public void ButtonClicked()
    {
        mapScreen.ClickedToWorld(WorldId);
    }
}
