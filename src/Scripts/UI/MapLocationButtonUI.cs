/*
 * A map button for one world, identified by WorldId. Start fills in the localized world name and
 * unlock distance and resets everything to the locked look. The three SetFor methods switch
 * colours, outline, shadow, interactivity and the distance block. A click forwards WorldId to
 * mapScreen.ClickedToWorld.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MapLocationButtonUI : MonoBehaviour
{
    [SerializeField] private GameObject outlineImage;
    [SerializeField] private GameObject shadow;
    [SerializeField] private Image bg;
    [SerializeField] private Text label;
    [SerializeField] private Text distanceLabel;
    [SerializeField] private GameObject distanceBlock;
    [SerializeField] private MapScreenUI mapScreen;
    [SerializeField] private GameObject highLightPt;

    public int WorldId;

    [SerializeField] private Color lockedWorldBgColor = Color.white;
    [SerializeField] private Color lockedWorldLabelColor = Color.gray;
    [SerializeField] private Color unlockedWorldBgColor = Color.yellow;
    [SerializeField] private Color unlockedWorldLabelColor = Color.black;

    private Button button;

    private void Awake()
    {
        // SetFor methods use this reference, so they need Awake to have run.
        button = GetComponent<Button>();
    }

    private void Start()
    {
        // Failures are logged, not rethrown, so a bad config entry leaves this button
        // half-initialized instead of stopping Start.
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
        var worlds = ConfigData.Current.WorldsConfig.WorldConfigList;

        // These locked colours overwrite any SetFor call made before Start.
        label.color = lockedWorldLabelColor;
        bg.color = lockedWorldBgColor;
        outlineImage.SetActive(false);

        var worldCfg = worlds.Find(p => p.WorldId == WorldId);
        if (worldCfg != null)
        {
            label.text = Loc.Get(worldCfg.Name);
        }
        else
        {
            Debug.LogError("Unable to name of world for WorldId: " + WorldId);
        }

        shadow.SetActive(false);

        if (WorldId > 0)
        {
            // Shows the UnlockDistance of the entry with id WorldId - 1; world 0 never gets
            // distance text.
            var worldConfigData = ConfigData.Current.WorldsConfig.GetById(WorldId-1);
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
        bg.color = unlockedWorldBgColor;
        label.color = unlockedWorldLabelColor;
        outlineImage.SetActive(true);
        shadow.SetActive(true);
        button.interactable = true;

        // World 0 never hides its distance block here.
        if (WorldId > 0)
        {
            distanceBlock.SetActive(false);
        }

        SetEnabledHighlight(false);
    }

    public void SetForUnlockedWorld()
    {
        bg.color = unlockedWorldBgColor;
        label.color = unlockedWorldLabelColor;
        outlineImage.SetActive(false);
        button.interactable = true;
        shadow.SetActive(false);

        if (WorldId > 0)
        {
            distanceBlock.SetActive(true);
        }

        SetEnabledHighlight(false);
    }

    public void SetForLockedWorld()
    {
        bg.color = lockedWorldBgColor;
        label.color = lockedWorldLabelColor;
        outlineImage.SetActive(false);
        button.interactable = false;
        shadow.SetActive(false);
        // Unlike the other states, the distance block is shown even for world 0.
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
