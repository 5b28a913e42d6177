using System.Linq;
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootLogsInLoadsTheDataAndOpensTheVillage()
    {
        Play.Start();
        Play.UntilScene("NewVillage");
        Assert.NotEmpty(QuestSystem.allQuests);
        Assert.True(ResourceBuildings.DataLoaded && UnitBuildings.DataLoaded && PlayerLevels.DataLoaded);
        Assert.NotNull(CombatConfigurations.GetCombatInfo(1));
        Assert.Equal(6, BuyableProducts.GoldProducts.Length);
        Assert.Contains(Play.Server.Log.ToArray(), l => l.StartsWith("get login"));
    }

    [Fact]
    public void WithoutTheServerLoadingShowsTheConnectionErrorAndRefreshRetries()
    {
        int port = new System.Uri(System.Environment.GetEnvironmentVariable("GAME_SERVER_URL")).Port;
        Play.Server.Stop();
        try
        {
            Play.Start();
            Play.Until(() => Play.Drawn("Refresh") != null, 300, "connection error");
            Assert.Contains(GUI.Drawn, e => e.text != null && e.text.StartsWith("Connection error!"));
            Assert.Equal(Scenes.Loading, Engine.loadedLevel);
        }
        finally { Play.Server.Start(port); }
        Play.Click("Refresh");
        Play.UntilScene("NewVillage");
    }
}
