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
        Assert.True(ResourceBuildings.DataLoaded);
        Assert.Equal(6, BuyableProducts.GoldProducts.Length);
        Assert.Contains(Play.Server.Log.ToArray(), l => l.StartsWith("get login"));
    }
}
