using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class VillageTests
{
    static void StartVillage(bool keepSave = false)
    {
        Play.Start(keepSave);
        Play.UntilScene("NewVillage");
    }

    // The editor's admin menu: opens it and clicks one of its buttons.
    static void Admin(string button)
    {
        if (Play.Drawn(button) == null) { Play.Click("Admin Menu"); Play.Frames(30); }
        Play.Click(button);
        Play.Frames(30);
    }

    [Fact]
    public void NewPlayerGetsTheStartingVillageGoldDiamondsAndTheTutorial()
    {
        StartVillage();
        Play.Wait(2.5f);

        Assert.NotNull(Play.Drawn("2000"));
        Assert.NotNull(Play.Drawn("5"));
        Assert.NotNull(Play.Drawn("CONTINUE"));
        Assert.Equal(TutorialState.TUTORIAL_START, TutorialAgent.state);
        string[] names = GameObject.FindGameObjectsWithTag("VillageBuilding").Select(g => g.GetComponent<HouseScript>().name).ToArray();
        Assert.Single(names, "Mill");
        Assert.Equal(9, names.Count(n => n == "Road"));
        Assert.Contains("Tree", names);
        string save = Application.persistentDataPath;
        foreach (string file in new[] { "accountInformation", "serverBuildingTable", "armyInformation", "tutorialSave" })
        {
            Assert.False(File.Exists(Path.Combine(save, file + ".xml")));
            Assert.DoesNotContain("Mill", File.ReadAllText(Path.Combine(save, file + ".xml.enc")));
        }
        Assert.Empty(Engine.exceptions);
    }

    [Fact]
    public void RestartKeepsGoldBuildingsAndTutorialStep()
    {
        StartVillage();
        Admin("Skip tutorial");
        Admin("Add coins 1k");
        var before = Buildings.BuildingTable.Select(b => (b.buildingName, b.locationx, b.locationy)).ToList();

        StartVillage(keepSave: true);

        Assert.Equal(3000, Account.GetResourceAmount(ResourceReward.ResourceType.Currency));
        Assert.Equal(TutorialState.TUTORIAL_FINISHED, TutorialAgent.state);
        Assert.Equal(before, Buildings.BuildingTable.Select(b => (b.buildingName, b.locationx, b.locationy)).ToList());
        Assert.Equal(before.Count, GameObject.FindGameObjectsWithTag("VillageBuilding").Length);
        Assert.Empty(Engine.exceptions);
    }
}
