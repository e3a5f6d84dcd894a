/*
 * Shows an upgrade badge for each shop item the player can currently afford, recomputed whenever
 * the coin balance changes. badgesList must hold at least five entries, in the order engine,
 * gearbox, aero, offline, nitro.
 */
using UnityEngine;
using UniRx;

public class BadgesUI : MonoBehaviour
{
    GameData gameData;

    [SerializeField]
    Transform[] badgesList;

    Transform engineBadge;
    Transform gearsboxBadge;
    Transform aeroBadge;
    Transform offlineBadge;
    Transform nitroBadge;

    void Start()
    {
        gameData = GameData.Instance;
        engineBadge = badgesList[0];
        gearsboxBadge = badgesList[1];
        aeroBadge = badgesList[2];
        offlineBadge = badgesList[3];
        nitroBadge = badgesList[4];

        gameData.ObserveEveryValueChanged(a => a.Coins)
            .Subscribe(a => UpdateBadgesIcon())
            .AddTo(gameObject);
    }

    public void UpdateBadgesIcon()
    {
        // Once FirstTimePurchased is set, the badges stay as they were last set.
        if (gameData.FirstTimePurchased)
            return;

        var coins = GameData.Instance.Coins;
        var currWorldCfg = gameData.CurrentWorld.GetConfig();

        var engP = gameData.CurrentWorld.car.GetNextEnginePrice();
        // The engine badge needs a level below the world's maximum and a price within coins. With
        // 500 coins, a next price of 400 and level 3 of 5, it shows; at level 5 it hides at any
        // balance.
        var canBeUpgr = (gameData.CurrentWorld.GetConfig().MaxEngine > gameData.CurrentWorld.car.EngineLevel);
        engineBadge.gameObject.SetActive(canBeUpgr && engP <= coins);

        var geaP = gameData.CurrentWorld.car.GetNextGearsPrice();
        // Gears must be below both the world cap and the global gearbox cap.
        var canBeUpgrGear = (currWorldCfg.MaxGears > gameData.CurrentWorld.car.GearsLevel)
            && (ConfigData.Current.Gears.MaxGears > gameData.CurrentWorld.car.GearsLevel);
        gearsboxBadge.gameObject.SetActive(canBeUpgrGear && geaP <= coins);

        var aerP = gameData.CurrentWorld.car.GetNextAeroPrice();
        // Aero and offline have no level cap here; only the price is compared.
        aeroBadge.gameObject.SetActive(aerP <= coins);

        var offP = gameData.GetNextOfflinePrice();
        offlineBadge.gameObject.SetActive(offP <= coins);

        var nitP = gameData.CurrentWorld.car.GetNextNitroPrice();
        var canBeUpgrNitro = gameData.CurrentWorld.GetConfig().MaxNitro > gameData.CurrentWorld.car.NitroLevel;
        nitroBadge.gameObject.SetActive(canBeUpgrNitro && nitP <= coins);
    }
}
