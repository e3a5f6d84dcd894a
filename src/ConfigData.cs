/*
 * Holds the game's tunable configuration as a tree of plain classes filled from JSON; the static
 * Current instance is replaced whenever a config is loaded. Upgrade sections turn a level into a
 * value through UpgradeFormula. Their price getters scale the result by the current world's
 * PriceMultiplier, and the nitro, gears and engine getters also add that world's flat extra price.
 * Those getters read GameData.Instance.CurrentWorld, so they need a current world with a matching
 * config entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigData {
    public static ConfigData Current = new ConfigData();
    public CarSkinsConfigData CarSkinsConfig;
    public GearsConfigDataList GearsConfig;
    public EngineConfigData Engine;
    public SpeedConfigData Speed;
    public NitroConfigData Nitro;
    public GearsUpgradeData Gears;
    public DistancePriceData DistancePrice;
    public OfflineData Offline;
    public WorldConfigDataList WorldsConfig;

    /// <summary>
    /// Builds the sections a fresh instance starts with; CarSkinsConfig and DistancePrice stay null
    /// until data supplies them, and the lists inside the sections also start null.
    /// </summary>
    public ConfigData() {
        GearsConfig = new GearsConfigDataList();
        Engine = new EngineConfigData();
        Speed = new SpeedConfigData();
        Nitro = new NitroConfigData();
        Gears = new GearsUpgradeData();
        Offline = new OfflineData();
        WorldsConfig = new WorldConfigDataList();
    }

    public class CarSkinsConfigData {
        public List<CarSkin> CarSkinsList;
    }
    public class CarSkin {
        public int SkinId;
        public int SkinPrice;
    }

    public class GearsConfigDataList {
        public List<GearsConfigData> GearsConfigList;
    }

    public class WorldConfigDataList {
        public List<WorldConfigData> WorldConfigList;
        /// <summary>
        /// List.Find returns null when no world has that id.
        /// </summary>
        public WorldConfigData GetById(int id) {
            return WorldConfigList.Find(w => w.WorldId == id);
        }
    }
    public class WorldConfigData {
        public int WorldId;
        public string Name;
        public int UnlockDistance;
        public int MaxGears;
        public int MaxEngine;
        public int MaxNitro;
        public string ResourceName;
        public float ExtraGearsPrice;
        public float ExtraEnginePrice;
        public float ExtraNitroPrice;
        public float PriceMultiplier;
        public float DistanceMultiplier;
    }

    public class OfflineData {
        public float StartCoins;
        public float StartPrice;
        public UpgradeFormula Price;
        public UpgradeFormula Koeff;

        /// <summary>
        /// Offline values use the raw formula, with no world multiplier or extra; GetKoeff uses
        /// StartCoins as its base.
        /// </summary>
        public float GetPrice(float level) {
            return Price.Calculate(StartPrice, level);
        }
        public float GetKoeff(float level) {
            return Koeff.Calculate(StartCoins, level);
        }
    }

    public class GearsConfigData {
        public int Gear;
        public float TotalTime;
        public float GoodTime;
        public float PerfectTime;
        public float TimePower;
        public float GoodKoeff;
        public float PerfectKoeff;
        public float[] BadKoeff;
        public float NitroTime;
        public float StartAmount;
    }

    public class NitroConfigData {
        public float StartPower;
        public float StartPrice;
        public UpgradeFormula Power;
        public UpgradeFormula Price;

        public float GetPrice(float level) {
            var gd = GameData.Instance;
            var extra = gd.CurrentWorld.GetConfig().ExtraNitroPrice;
            var calculated = Price.Calculate(StartPrice, level);
            // The world multiplier applies first and the extra is added after it, so the extra is
            // never scaled: 100 with multiplier 2 and extra 5 gives 205.
            return PriceForLevel(calculated) + extra;
        }

        public float GetPower(float level) {
            return Power.Calculate(StartPower, level);
        }
    }

    public class GearsUpgradeData {
        public int MaxGears;
        public float StartPrice;
        public UpgradeFormula Price;

        public float GetPrice(float level) {
            var gdInstance = GameData.Instance;
            var extra = gdInstance.CurrentWorld.GetConfig().ExtraGearsPrice;
            var calculated = Price.Calculate(StartPrice, level);
            return PriceForLevel(calculated) + extra;
        }
    }

    public class SpeedConfigData {
        public float StartMax;          // Начальный максимум
        public float StartPrice;        // Начальная цена
        public UpgradeFormula MaxSpeed;
        public UpgradeFormula Price;

        /// <summary>
        /// Unlike the other upgrade prices, speed adds no world extra price.
        /// </summary>
        public float GetPrice(float level) {
            var calculated = Price.Calculate(StartPrice, level);
            return PriceForLevel(calculated);
        }

        public float GetSpeed(float level) {
            return MaxSpeed.Calculate(StartMax, level);
        }
    }

    public class EngineConfigData {
        public float StartAcc;          // Начальная скорость
        public float StartPrice;        // Начальная цена
        public UpgradeFormula Acc;
        public UpgradeFormula Price;

        public float GetPrice(float level) {
            var gdInstance = GameData.Instance;
            var extra = gdInstance.CurrentWorld.GetConfig().ExtraEnginePrice;
            var calculated = Price.Calculate(StartPrice, level);
            return PriceForLevel(calculated) + extra;
        }

        public float GetAcc(float level) {
            return Acc.Calculate(StartAcc, level);
        }
    }

    public class UpgradeFormula {
        public float A;
        public float B;
        public float C;
        public float D;
        public float E;
        public float F; // linear multiplier
        public float G;
        /// <summary>
        /// Computes (baseValue^A + B*k) * (k^C * D + E) + F * k^G. For example, baseValue 10, A 1,
        /// B 0, C 1, D 0.5, E 1, F 0 and k 2 give extent 10, multiplier 2 and result 20. At k 0,
        /// k^C is 0 for positive C but 1 for C 0, so the level zero multiplier is E or D+E.
        /// </summary>
        public float Calculate(float baseValue, float kTimes) {
            // calculate extent
            float extent = Mathf.Pow(baseValue, A) + B * kTimes;
            // calculate multiplier
            float multiplier = Mathf.Pow(kTimes, C) * D + E;
            // calculate linear
            float result = extent * multiplier + F * Mathf.Pow(kTimes, G);
            return result;
        }
    }

    public class DistancePriceData {
        public float Constant;
        public float Distance;
        public UpgradeFormula Koeff;

        /// <summary>
        /// The distance is the formula base and step its level; the scaled price is cast to int,
        /// dropping the fraction.
        /// </summary>
        public int GetPrice(float distance, float step = 1) {
            var calculated = Koeff.Calculate(distance, step);
            return (int)PriceForDistance(calculated);
        }
    }

    /// <summary>
    /// A PriceMultiplier of zero or below means no scaling: 100 with multiplier 1.5 gives 150, and
    /// with 0 stays 100.
    /// </summary>
    public static float PriceForLevel(float p) {
        var cwc = GameData.Instance.CurrentWorld.GetConfig();
        if(cwc.PriceMultiplier <= 0) return p;
        return p * cwc.PriceMultiplier; 
    }

    /// <summary>
    /// Same rule as PriceForLevel, using the world's DistanceMultiplier instead.
    /// </summary>
    public static float PriceForDistance(float p) {
        var cwc = GameData.Instance.CurrentWorld.GetConfig();
        if(cwc.DistanceMultiplier <= 0) return p;
        return p * cwc.DistanceMultiplier;
    }
}
