// Job 1: the main menu on a fresh save, and after a race.
using System.Linq;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuShowsTheFirstWorldItsProgressTheNextWorldCoinsAndRecord()
    {
        // A fresh save: world 0, no record, starting coins from GameSettings.
        GameHost.Start();
        var screen = GameHost.Screen;
        Assert.Contains("[StartScreen] World: City | NextWorld: Desert", screen);
        Assert.Contains("CoinsLabel: " + GameSettings.Instance.InitCoins, screen);
        Assert.Contains("Record: 0", screen);
        Assert.Contains("UnlockDistance: 1000", screen);
        var progress = UnityEngine.Object.FindObjectsOfType<Image>().First(i => i.name == "UnlockProgress");
        Assert.Equal(0f, progress.fillAmount);

        // after a race: the record and the unlock progress it makes
        GameHost.PlayRace();
        int distance = (int)GameHost.Car.Distance;
        GameHost.Click("Collect");
        RaceTests.RunUntil(() => GameHost.Screen.Contains("[StartScreen]"), 5);
        Assert.Contains("Record: " + distance, GameHost.Screen);
        // Progress toward the 1000 unlock: for example, 640 gives 0.64.
        Assert.Equal(distance / 1000f, progress.fillAmount, 4);

        // the last world: no next world to name until its unlock distance is reached, then the world itself
        GameHost.Data.Worlds.Add(new GameData.WorldData { id = 2 });
        GameHost.Data.CurrentWorldId = 2;
        GameHost.Run(0.1f);
        Assert.DoesNotContain("NextWorld", GameHost.Screen);
        // 3000 reaches world 2's unlock, so the next-world label names the world itself.
        GameHost.Data.CurrentWorld.MaxDistance = 3000;
        // Called directly because the distance is set outside a race and the start screen has to
        // redraw.
        GameUI.Instance.ShowStartScreen();
        Assert.Contains("[StartScreen] World: Snow | NextWorld: Snow", GameHost.Screen);
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }
}
