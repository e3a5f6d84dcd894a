/*
 * Exposes one shared set of debug actions, the attribute types that describe option properties,
 * and a PropertyChanged event raised by name. The actions work directly on GameData.Instance and
 * the scene manager: they grant coins, reset the save, load fixed scenes by name and move the
 * current world's distance past its unlock point.
 */
using System;
using System.ComponentModel;
using UnityEngine;

public class SROptions {
    #region Attributes
    /// <summary>
    /// The attribute types only carry data, read through reflection: a numeric range, a step size,
    /// a sort priority and a display name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max) {
            Min = min;
            Max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute {
        public readonly double Increment;

        public IncrementAttribute(double increment) {
            Increment = increment;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class SortAttribute : Attribute {
        public readonly int SortPriority;

        public SortAttribute(int priority) {
            SortPriority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DisplayNameAttribute : Attribute {
        public readonly string Name;

        public DisplayNameAttribute(string name) {
            Name = name;
        }
    }
    #endregion //End Attributes

    /// <summary>
    /// A single instance is created when the type initialises and is returned by Current.
    /// </summary>
    private static readonly SROptions _current = new SROptions();
    public static SROptions Current {
        get { return _current; }
    }

    public event SROptionsPropertyChanged PropertyChanged;

    public void OnPropertyChanged(string propertyName) {
        // The null check skips raising the event when nothing is subscribed.
        if (PropertyChanged != null)
            PropertyChanged(this, propertyName);
    }

    public void AddTonsOfCash() {
        GameData.Instance.AddCoins(1000000);
    }

    public void ResetSave() {
        GameData.Instance.Reset();
    }

    /// <summary>
    /// Scenes are loaded by name, so each must be in the build settings under that exact name.
    /// </summary>
    public void LoadWorld001() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("World001Compose");
    }

    public void LoadBakeTest1() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("TestWorld001Bake1");
    }

    public void LoadBakeTest2() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("TestWorld001Bake2");
    }

    public void LoadMainScene() {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene");
    }

    [Category("Unlock")]
    public void UnlockNextWorld() {
        var gamedata = GameData.Instance;
        var trg = ConfigData.Current.WorldsConfig.WorldConfigList.Find(w => w.WorldId == gamedata.CurrentWorldId);
        // Sets the distance 200 past the current world's UnlockDistance, so 5000 becomes 5200, and
        // logs whether SetDistance accepted it.
        bool ret = gamedata.SetDistance(trg.UnlockDistance + 200);
        Debug.Log("Result of set: " + ret);
    }
}
