/*
 * Drives one upgrade card in the shop: it shows the current level, the next price, whether the
 * button can be pressed, and an attention badge for one upgrade kind. Start caches GameData, draws
 * the card once, and redraws it whenever the coin count or the current world changes. A click
 * applies the upgrade for the selected kind, clears the first-purchase flag, saves, redraws and
 * plays the car's upgrade effect. RefreshCurrentStat must run after gameData is set in Start,
 * because the observers, the click handler and the other public callers all read it.
 */
using System;
using DoozyUI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;

// ReSharper disable once CheckNamespace
public class UpgradePageUI : MonoBehaviour
{
	/// <summary>
	/// Set in the inspector; it picks the branch used both in RefreshCurrentStat and in
	/// ButtonUpgrade.
	/// </summary>
	public UpgradePageUI.TypeOfUpgrade upgradeType;

	[SerializeField] private Button upgradeButton = null;
	[SerializeField] private Text upgradePrice = null;
	[SerializeField] private Text currentStat = null;
    [SerializeField] private GameObject attentionBadge = null;
    
    
    private GameData gameData;

    public enum TypeOfUpgrade
	{
		Engine,
		Gearbox,
		Aerodynamics,
        Offline,
        NitroPower
	}
    
	private void Start ()
	{
		gameData = GameData.Instance;
        RefreshCurrentStat();

        
          // ObserveEveryValueChanged polls the value each frame. AddTo ties the subscription to
          // this GameObject, so it ends when the object is destroyed.
          gameData.ObserveEveryValueChanged(a => a.Coins)
              .Subscribe(a => {
                  RefreshCurrentStat();
              })
              .AddTo(gameObject);

          gameData.ObserveEveryValueChanged(a => a.CurrentWorld)
              .Subscribe(a => {
                  RefreshCurrentStat();
              })
              .AddTo(gameObject);
        
        // Attaches to the DoozyUI button's event when that component is present, and otherwise to
        // the plain Unity Button. Only one of the two handlers is added.
        var doozyButton = upgradeButton.GetComponent<UIButton>();
        if (doozyButton != null)
        {
        	doozyButton.OnClick.AddListener(ButtonUpgrade);
        }
        else
        {
        	upgradeButton.onClick.AddListener(ButtonUpgrade);
        }
        

        
	}


    /// <summary>
    /// Reads upgradeButton.interactable, so it must run after RefreshCurrentStat has set it. Once
    /// the first purchase flag is set, the badge stays hidden. Otherwise the badge follows whether
    /// the upgrade is affordable. The one-shot canBeUpgradedIsNeeded flag is cleared as the sound
    /// plays, so the sound does not repeat on later refreshes.
    /// </summary>
    private void UpdateAttentionBadge()
    {
        if (gameData.FirstTimePurchased)
        {
            if (attentionBadge != null)
            {
                attentionBadge.SetActive(false);
            }
        } 
        else
        {
            if (attentionBadge != null)
            {
                attentionBadge.SetActive(upgradeButton.interactable);
                if (upgradeButton.interactable && GameData.Instance.canBeUpgradedIsNeeded)
                {
                    GameData.Instance.SetCanBeUpgraded(false);
                    SoundManager.CanBeUpgraded();
                }

            }

        }
    }
	
	public void RefreshCurrentStat()
	{
		var coins = gameData.Coins;

		var config = gameData.CurrentWorld.GetConfig();

		switch (upgradeType)
		{
			case TypeOfUpgrade.Engine:
				currentStat.text = "x" + gameData.CurrentWorld.car.EngineLevel;
				// A MaxEngine of 0 or less means no cap is shown, so the text reads "x3" rather
				// than "x3/10".
				if(config.MaxEngine > 0)
					currentStat.text += $"/{config.MaxEngine}";

                var upgradePriceCurrentVal = gameData.CurrentWorld.car.GetNextEnginePrice();
				upgradeButton.interactable = (config.MaxEngine != gameData.CurrentWorld.car.EngineLevel) && (upgradePriceCurrentVal <= coins);
				upgradePrice.text = upgradePriceCurrentVal.ToString();
			    upgradeButton.gameObject.SetActive(config.MaxEngine != gameData.CurrentWorld.car.EngineLevel);
			    UpdateAttentionBadge();

                break;
		    case TypeOfUpgrade.Gearbox:
		        var upgradeGearsPriceCurrentVal = gameData.CurrentWorld.car.GetNextGearsPrice();
                currentStat.text = gameData.CurrentWorld.car.GearsLevel + "/" + config.MaxGears.ToString();
                upgradePrice.text = upgradeGearsPriceCurrentVal.ToString();

				// The gearbox has two caps, the world config's MaxGears and the global ConfigData
				// limit. Both must allow another level before the button can be pressed or shown.
				upgradeButton.interactable = config.MaxGears != gameData.CurrentWorld.car.GearsLevel && gameData.CurrentWorld.car.GearsLevel < ConfigData.Current.Gears.MaxGears && (upgradeGearsPriceCurrentVal <= coins);

			    upgradeButton.gameObject.SetActive(config.MaxGears != gameData.CurrentWorld.car.GearsLevel && gameData.CurrentWorld.car.GearsLevel < ConfigData.Current.Gears.MaxGears);
			    UpdateAttentionBadge();
                break;
		    case TypeOfUpgrade.Aerodynamics:
		        currentStat.text = "x" + gameData.CurrentWorld.car.AeroLevel;
		        var upgradeAeroPriceCurrentVal = gameData.CurrentWorld.car.GetNextAeroPrice();
		        // Aerodynamics has no level cap here; the button is never hidden, only disabled
		        // when coins fall short of the price.
		        upgradeButton.interactable = upgradeAeroPriceCurrentVal <= coins;
                upgradePrice.text = upgradeAeroPriceCurrentVal.ToString();
			    UpdateAttentionBadge();
                break;
            // The offline level belongs to GameData itself rather than to the current world's car.
            case TypeOfUpgrade.Offline:
                currentStat.text = "x" + gameData.OfflineLevel;
                var upgradeOfflinePriceCurrentVal = gameData.GetNextOfflinePrice();
                upgradeButton.interactable = upgradeOfflinePriceCurrentVal <= coins;
                upgradePrice.text = upgradeOfflinePriceCurrentVal.ToString();
                UpdateAttentionBadge();
                break;
            case TypeOfUpgrade.NitroPower:
                currentStat.text = "x" + gameData.CurrentWorld.car.NitroLevel;
                if(config.MaxNitro > 0)
					currentStat.text += $"/{config.MaxNitro}";			

                var upgradeNitroPriceCurrentVal  = gameData.CurrentWorld.car.GetNextNitroPrice();
                upgradePrice.text = upgradeNitroPriceCurrentVal .ToString();
				// Same rule as the engine branch: an exact match with MaxNitro disables and hides
				// the button.
				upgradeButton.interactable = config.MaxNitro != gameData.CurrentWorld.car.NitroLevel && (upgradeNitroPriceCurrentVal <= coins);
			    upgradeButton.gameObject.SetActive(config.MaxNitro != gameData.CurrentWorld.car.NitroLevel);
			   
				UpdateAttentionBadge();

                break;
		}
	}
	

    
	/// <summary>
	/// Each Upgrade call receives false for every kind.
	/// </summary>
	public void ButtonUpgrade()
	{
		switch (upgradeType)
		{
		    case TypeOfUpgrade.Engine:
		        gameData.CurrentWorld.car.UpgradeEngine(false);
		        break;
		    case TypeOfUpgrade.Gearbox:
		        gameData.CurrentWorld.car.UpgradeGears(false);
                break;
		    case TypeOfUpgrade.Aerodynamics:
		        gameData.CurrentWorld.car.UpgradeAero(false);
                break;
            case TypeOfUpgrade.Offline:
                gameData.UpgradeOfflineLevel(false);
                break;
            case TypeOfUpgrade.NitroPower:
                gameData.CurrentWorld.car.UpgradeNitroLevel(false);
                break;
        }

        // After this, UpdateAttentionBadge no longer hides the badge outright; it shows the badge
        // whenever the upgrade is affordable.
        gameData.FirstTimePurchased = false;
        gameData.Save();
        // Redraws at once instead of waiting for the coin observer to notice the change on a later
        // frame.
        RefreshCurrentStat();
		GameController.Instance.carEffects.PlayUpgradeEffect();
    }

}
