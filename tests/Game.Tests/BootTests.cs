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
        Play.WithoutServer(() => Play.Start());
        Assert.Equal(Scenes.Loading, Engine.loadedLevel);
        Play.Click("Refresh");
        Play.UntilScene("NewVillage");
    }
}
