using Xunit;

public class MenuTests
{
    [Fact]
    public void MainMenuShowsTheFirstWorldItsProgressTheNextWorldCoinsAndRecord()
    {
        GameHost.Start();
        var screen = GameHost.Screen;
        Assert.Contains("[StartScreen] World: City | NextWorld: Desert", screen);
        Assert.Contains("CoinsLabel: " + GameSettings.Instance.InitCoins, screen);
        Assert.Contains("Record: 0", screen);
        Assert.Contains("UnlockDistance: 1000", screen);
        Assert.Equal(0, UnityEngine.Debug.ErrorCount);
    }
}
