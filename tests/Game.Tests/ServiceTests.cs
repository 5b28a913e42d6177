using System;
using UnityEngine;
using Xunit;

public class ServiceTests
{
    [Fact]
    public void BootKeepsFlurrysLoginBookkeepingInPlayerPrefs()
    {
        Play.Start();
        Play.UntilScene("NewVillage");
        Assert.Equal(DateTime.Today.ToShortDateString(), PlayerPrefs.GetString("firstLogin"));
        Assert.Equal(DateTime.Today.ToShortDateString(), PlayerPrefs.GetString("lastLogin"));
        Assert.Equal(1, PlayerPrefs.GetInt("lastLoginsArray"));
        Assert.Equal(Account.PlayerLevel, PlayerPrefs.GetInt(FlurryAgent.TAG_PLAYERLEVEL));
    }

    [Fact]
    public void FlurryCountsTheLongestWinAndLossStreaks()
    {
        Play.Start();
        Play.UntilScene("NewVillage");
        foreach (bool victory in new[] { true, true, true, false, false })
            FlurryAgent.Instance.logBattleOutcome(victory, 1);
        Assert.Equal(2, PlayerPrefs.GetInt(FlurryAgent.TAG_WINSTREAK));
        Assert.Equal(1, PlayerPrefs.GetInt(FlurryAgent.TAG_LOSSSTREAK));
        Assert.Equal(-1, PlayerPrefs.GetInt("LastBattleOutcome"));
    }
}
