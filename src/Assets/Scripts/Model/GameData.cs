/*
 * Stores the persistent player profile: coins, option flags, offline level, skins, and one record
 * per unlocked world holding its distances and car upgrade levels. The profile is a lazily created
 * singleton, serialized to JSON with Newtonsoft and saved to PlayerPrefs under a versioned key.
 * Most mutators save immediately. Upgrades read the next level's price from ConfigData, deduct
 * coins, raise the level and save. SetDistance records a race in the current world and may unlock
 * the next world, based on the configured unlock distance.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class GameData
{
    static string version = "001";
    /// <summary>
    /// The key combines the full type name and the version string, so changing the version reads
    /// from a new key and starts a fresh profile.
    /// </summary>
    static string blockName = typeof(GameData).FullName + "_save_v" + version;

    /// <summary>
    /// Per-world progress. Each unlocked world keeps its own distance history and its own car
    /// upgrade levels.
    /// </summary>
    [Serializable]
    public class WorldData
    {
        public int id;
        public int MaxSpeed;
        public int MaxDistance;
        /// <summary>
        /// Rolling history of the last DistanceHistory results, oldest first.
        /// </summary>
        public List<int> LatestDistances;
        public const int DistanceHistory = 10;
        public CarInfo car;
        
        public WorldData()
        {
            LatestDistances = new List<int>(DistanceHistory);
            car = new CarInfo();
        }

        /// <summary>
        /// Returns true only for a strictly greater distance. With MaxDistance 300, a new 300
        /// returns false but is still added to the history. The save goes through the singleton.
        /// </summary>
        internal bool SetDistance(int newDistance)
        {
            bool isNewDistance = false;
            if (newDistance > MaxDistance)
            {
                isNewDistance = true;
                MaxDistance = newDistance;
            }

            LatestDistances.Add(newDistance);
            // On the eleventh entry the oldest one, at index 0, is dropped, keeping ten.
            if (LatestDistances.Count > DistanceHistory)
            {
                LatestDistances.RemoveAt(0);
            }

            GameData.Instance.Save();
            return isNewDistance;
        }

        public ConfigData.WorldConfigData GetConfig()
        {
            return ConfigData.Current.WorldsConfig.GetById(id);
        }
    }

    public int Coins;
    public int MaxSpeed;
    /// <summary>
    /// Both dates default to now on construction. Deserialization overwrites them with the stored
    /// values when those are present.
    /// </summary>
    public DateTime LastDailyActivity = DateTime.Now;
    public DateTime FirstActivity = DateTime.Now;
    public int CarSkinId;
    public HashSet<int> AvailableCarSkins;
    public bool isDailyUpdateNeeded = true;
    public bool tutorialIsNeeded = true;
    public bool activeTutorialNeeded = true;
    public bool tooEarlyLabelIsNeeded = true;
    public bool canBeUpgradedIsNeeded = true;
    public int OfflineLevel = 1;
    public bool SoundEnabled;
    public bool VibroEnabled;
    public bool RateUsEnabled;
    public int LastLocalNotificationId;
    public int PushTriggerCounter;
    public bool FirstTimePurchased;
    public long LastMiniGamePlay;
    public int LastMaxReward;
    public bool PremiumMode;
    public DailyReward dailyReward;
    
    
    /// <summary>
    /// Upgrade levels for one world's car, with engine, aero and nitro starting at 1 and gears at
    /// 3. The getters map each level to its ConfigData value.
    /// </summary>
    public class CarInfo
    {
        public int EngineLevel = 1;
        public int GearsLevel = 3;
        public int AeroLevel = 1;
        public int NitroLevel = 1;

        public float GetCurrentSpeed()
        {
            return ConfigData.Current.Speed.GetSpeed(AeroLevel);
        }

        public float GetCurrentEngineAcc()
        {
            return ConfigData.Current.Engine.GetAcc(EngineLevel);
        }

        public float GetCurrentNitro()
        {
            return ConfigData.Current.Nitro.GetPower(NitroLevel);
        }
        
        /// <summary>
        /// Prices for the next level are looked up at level plus one and truncated to int.
        /// </summary>
        public int GetNextEnginePrice()
        {
            return (int) ConfigData.Current.Engine.GetPrice(EngineLevel+1);
        }
        
        public int GetNextGearsPrice()
        {
            return (int) ConfigData.Current.Gears.GetPrice(GearsLevel+1);
        }
        
        public int GetNextAeroPrice()
        {
            return (int) ConfigData.Current.Speed.GetPrice(AeroLevel+1);
        }
        
        public int GetNextNitroPrice()
        {
            return (int) ConfigData.Current.Nitro.GetPrice(NitroLevel+1);
        }
        
        /// <summary>
        /// The balance is compared with the float cost, but the truncated int is deducted. The
        /// &amp;&amp; means coins are only deducted when the check passes. Level, save and
        /// analytics follow only on success.
        /// </summary>
        public bool UpgradeEngine(bool skipWithdraw = false)
        {
            int next = EngineLevel + 1;
            float cost = ConfigData.Current.Engine.GetPrice(next);

            if (GameData.Instance.Coins >= cost && GameData.Instance.DeductCoins((int) cost))
            {
                EngineLevel++;
                GameData.Instance.Save();
                Analytic.UserUpgrade("Engine", EngineLevel);
                return true;
            }
            return false;
        }

        public bool UpgradeGears(bool skipWithdraw = false)
        {
            // At the configured gear cap, returns false without touching coins.
            if (GearsLevel >= ConfigData.Current.Gears.MaxGears)
                return false;
            
            int next = GearsLevel + 1;
            float cost = ConfigData.Current.Gears.GetPrice(next);

            if (GameData.Instance.Coins >= cost && GameData.Instance.DeductCoins((int) cost))
            {
                GearsLevel++;
                GameData.Instance.Save();
                Analytic.UserUpgrade("Gears", GearsLevel);
                return true;
            }
            return false;
        }

        public bool UpgradeAero(bool skipWithdraw = false)
        {
            int next = AeroLevel + 1;
            float cost = ConfigData.Current.Speed.GetPrice(next);

            if (GameData.Instance.Coins >= cost && GameData.Instance.DeductCoins((int) cost))
            {
                AeroLevel++;
                GameData.Instance.Save();
                Analytic.UserUpgrade("Aero", AeroLevel);
                return true;
            }
            return false;
        }

        public bool UpgradeNitroLevel(bool skipWithdraw = false)
        {
            int next = NitroLevel + 1;
            float cost = ConfigData.Current.Nitro.GetPrice(next);

            if (GameData.Instance.Coins >= cost && GameData.Instance.DeductCoins((int) cost))
            {
                NitroLevel++;
                GameData.Instance.Save();
                Analytic.UserUpgrade("Nitro", NitroLevel);
                return true;
            }
            return false;
        }

    }
    
    public float GetCurrentOfflineKoeff()
    {
        return ConfigData.Current.Offline.GetKoeff(OfflineLevel);
    }
    
    public int GetNextOfflinePrice()
    {
        return (int) ConfigData.Current.Offline.GetPrice(OfflineLevel+1);
    }

    /// <summary>
    /// Same flow as the car upgrades, but for the profile-wide offline level. Coins are read
    /// through Instance while the level is changed on this object.
    /// </summary>
    public bool UpgradeOfflineLevel(bool skipWithdraw = false)
    {
        int next = OfflineLevel + 1;
        float cost = ConfigData.Current.Offline.GetPrice(next);

        if (Instance.Coins >= cost && Instance.DeductCoins((int) cost))
        {
            OfflineLevel++;
            Save();
            Analytic.UserUpgrade("Offline", OfflineLevel);
            return true;
        }

        return false;
    }

    public int CurrentWorldId;
    public List<WorldData> Worlds; 


    /// <summary>
    /// Derived from CurrentWorldId, so it is excluded from JSON. It is null when no unlocked world
    /// has that id.
    /// </summary>
    [JsonIgnore] public WorldData CurrentWorld
    {
        get
        {
            return Worlds.Find(p => p.id == CurrentWorldId);
        }
    }

    GameSettings gameSettings;

    /// <summary>
    /// Seeds a minimal profile with only skin 0 owned and captures GameSettings.Instance, whose
    /// InitCoins Init later uses.
    /// </summary>
    protected GameData()
    {
        gameSettings = GameSettings.Instance;
        Worlds = new List<WorldData>();
        AvailableCarSkins = new HashSet<int>() {0};
    }

    static GameData _instance;

    /// <summary>
    /// The first access loads the profile from PlayerPrefs or creates one.
    /// </summary>
    public static GameData Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = LoadOrCreate();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Defaults for a new profile. The single starting world keeps the WorldData default id of 0,
    /// matching CurrentWorldId.
    /// </summary>
    private void Init()
    {
        Worlds.Add(new WorldData());
        CurrentWorldId = 0;
        AvailableCarSkins = new HashSet<int>() {0};
        Coins = gameSettings.InitCoins;
        SoundEnabled = true;
        VibroEnabled = true;
        RateUsEnabled = true;
        LastDailyActivity = DateTime.Now;
        isDailyUpdateNeeded = true;
        tutorialIsNeeded = true;
        tooEarlyLabelIsNeeded = true;
        canBeUpgradedIsNeeded = true;
        OfflineLevel = 1;
        dailyReward = new DailyReward(DateTime.UtcNow);
    }

    /// <summary>
    /// Replaces the singleton with a new, saved default profile. References cached earlier, such as
    /// a field set in Start, keep pointing at the old object.
    /// </summary>
    public void Reset()
    {
        _instance = new GameData();
        _instance.Init();
        _instance.Save();
    }

    public void Save()
    {
        // Serializes all public fields and properties except CurrentWorld, overwriting the stored
        // string.
        string save = JsonConvert.SerializeObject(this);
        PlayerPrefs.SetString(blockName, save);
    }

    static void ProcessData(GameData data)
    {
    }

    /// <summary>
    /// A missing key yields null and falls through to a new profile. A JSON null creates and saves
    /// a new profile. A parse exception is logged and falls through, so the unreadable save is
    /// overwritten by defaults.
    /// </summary>
    static GameData LoadOrCreate()
    {
        string save = PlayerPrefs.GetString(blockName, null);

        if (save != null)
        {
            try
            {
                GameData data = JsonConvert.DeserializeObject<GameData>(save);

                if (data == null)
                {
                    data = new GameData();
                    data.Init();
                    data.Save();
                }

                ProcessData(data);

                return data;
            }
            catch (Exception ex)
            {
                Debug.LogException(ex);
            }
        }

        GameData newData = new GameData();
        newData.Init();

        newData.Save();

        return newData;
    }

    /// <summary>
    /// Zero and negative amounts are ignored.
    /// </summary>
    public void AddCoins(int amountToAdd)
    {
        if (amountToAdd <= 0)
            return;

        Coins += amountToAdd;
        Save();
    }

    /// <summary>
    /// Does not save; the value is written on the next Save.
    /// </summary>
    public void UpdateMaxReward(int reward)
    {
        if (reward > LastMaxReward) LastMaxReward = reward;
    }

    /// <summary>
    /// Returns false and changes nothing when the balance is short. Spending the exact balance is
    /// allowed: 100 minus 100 leaves 0.
    /// </summary>
    public bool DeductCoins(int amountToDeduct)
    {
        if (amountToDeduct > Coins)
            return false;

        Coins -= amountToDeduct;
        Save();

        return true;
    }

    public bool HasEnoughCoins(int amountToCheck)
    {
        return amountToCheck <= Coins;
    }

    /// <summary>
    /// Selecting a skin only works for one already owned. Unknown ids are ignored.
    /// </summary>
    public void SetSkinId(int newSkinId)
    {
        if (!AvailableCarSkins.Contains(newSkinId))
            return;

        CarSkinId = newSkinId;
        Save();
    }

    /// <summary>
    /// Selects the skin before the ownership check. When the skin was already owned, the selection
    /// is saved only by a later Save.
    /// </summary>
    public void UnlockSkinId(int newSkinId)
    {
        CarSkinId = newSkinId;

        if (AvailableCarSkins.Contains(newSkinId))
            return;

        AvailableCarSkins.Add(newSkinId);
        Save();
    }

    public bool IsWorldUnlocked(int worldId)
    {
        var world = Worlds.Find(p => p.id == worldId);
        return world != null;
    }

    public WorldData GetUnlockedWorld(int worldId)
    {
        var world = Worlds.Find(p => p.id == worldId);
        return world;
    }
    
    /// <summary>
    /// True only when the config has a world with id CurrentWorldId + 1, that world is not unlocked
    /// yet, and the current world's MaxDistance reaches the current world's UnlockDistance. For
    /// example, an UnlockDistance of 500 and a MaxDistance of 520 return true.
    /// </summary>
    public bool IsNextWorldAvailable()
    {
        var worldConfigList = ConfigData.Current.WorldsConfig.WorldConfigList;
        
        
        var worldConfig = ConfigData.Current.WorldsConfig.WorldConfigList.Find(a=>a.WorldId == CurrentWorld.id);
        var nextWorldConfig = worldConfigList.Find(w => w.WorldId == CurrentWorldId + 1);
        
        if (nextWorldConfig == null) 
            return false;
        
        var world = Worlds.Find(p => p.id == CurrentWorldId+1);
        if (world != null) 
            return false;

        bool available = CurrentWorld.MaxDistance >= worldConfig.UnlockDistance;

        return available;
    }
    
    /// <summary>
    /// Returns the highest unlocked id, or 0 when the list is empty.
    /// </summary>
    public int GetLastUnlockedWorldId()
    {
        int wid=0;
        Worlds.ForEach(w =>
        {
            if (w.id > wid)
                wid = w.id;
        });

        return wid;
    }

    /// <summary>
    /// Adds the next world's record and returns true when it becomes available. CurrentWorldId is
    /// left unchanged, so the player stays in the current world until SetCurrentWorld is called.
    /// </summary>
    public bool SetDistance(int newDistance)
    {
        bool worldUnlocked = false;
        CurrentWorld.SetDistance(newDistance);

        if (IsNextWorldAvailable())
        {
            var world = Worlds.Find(p => p.id == (CurrentWorldId + 1));

            if (world == null)
            {
                WorldData wd = new WorldData();
                wd.id = CurrentWorldId + 1;
                Worlds.Add(wd);
                worldUnlocked = true;
            }
        }

        Save();

        return worldUnlocked;
    }

    /// <summary>
    /// Switches only to worlds that are already unlocked. Does not save.
    /// </summary>
    public bool SetCurrentWorld(int newWorldId)
    {
        var world = Worlds.Find(p => p.id == newWorldId);

        if (world != null)
        {
            CurrentWorldId = newWorldId;
            return true;
        }

        return false;
    }

    public void SetSound(bool enable)
    {
        SoundEnabled = enable;
        Save();
    }

    public void SetVibro(bool enable)
    {
        VibroEnabled = enable;
        Save();
    }

    public void SetRateUs(bool isEnabled)
    {
        RateUsEnabled = isEnabled;
        Save();
    }

    /// <summary>
    /// Stamps the time only once until IsDailyUpdateNeeded(true) re-arms it.
    /// </summary>
    public void UpdateLastActivityTime()
    {
        if (isDailyUpdateNeeded)
        {
            LastDailyActivity = DateTime.Now;
            isDailyUpdateNeeded = false;
        
            Save();
        }
    }

    public void IsDailyUpdateNeeded(bool isNeeded)
    {
        isDailyUpdateNeeded = isNeeded;
        Save();
    }

    public void UpdateTutorialIsNeeded(bool needed)
    {
        tutorialIsNeeded = needed;
        Save();
    }

    public void IsTooEarlyNeeded(bool isNeeded)
    {
        tooEarlyLabelIsNeeded = isNeeded;
        Save();
    }
    
    public void SetCanBeUpgraded(bool isNeeded)
    {
        canBeUpgradedIsNeeded = isNeeded;
        Save();
    }

}
