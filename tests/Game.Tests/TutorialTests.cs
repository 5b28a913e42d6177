using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The tutorial, played as a player follows it: CONTINUE on each popup, and a tap where the guide arrow points.
public class TutorialTests
{
    static void ClickAt(float x, float y) { Play.Run(string.Format(CultureInfo.InvariantCulture, "click {0} {1}", x, y)); }

    // Where the guide arrow points, taken back from its drawn, bobbing rect (64x64 texture, scale 1), a little
    // below its tip, on the thing it points at; null while it is hidden.
    static Vector2? ArrowTarget()
    {
        GUI.DrawnElement e = GUI.Drawn.LastOrDefault(d => d.texture == "guideArrowTexture");
        if (e == null || e.rect.x < -100) return null;
        float grow = e.rect.width - 64f;
        return new Vector2(e.rect.x + e.rect.width / 2, e.rect.y + 64f + grow / 48f * 30f - 16f + grow + 24f);
    }

    // Plays on until the tutorial reaches the state, noting each popup whose CONTINUE was pressed.
    static void PlayUntil(TutorialState target, List<TutorialState> popups)
    {
        for (int steps = 0; TutorialAgent.state != target; steps++)
        {
            Assert.True(steps < 100 && Engine.exceptions.Count == 0, "stuck at " + TutorialAgent.state + "\n" + Play.Screen());
            TutorialState state = TutorialAgent.state;
            if (state == TutorialState.WAIT_COMBAT_TO_END || state == TutorialState.WAIT_SECOND_COMBAT_TO_END) { Fight(); continue; }
            // A popup shows 2 seconds (wall clock) after its state is set.
            for (int i = 0; i < 30 && Play.Drawn("CONTINUE") == null && ArrowTarget() == null && !LevelUp(); i++) Play.Wait(0.1f);
            if (LevelUp()) Play.Click("OK");
            else if (Play.Drawn("CONTINUE") != null)
            {
                popups.Add(state);
                // On its top edge: in a battle the pet bar's buttons cover its lower part.
                Rect r = Play.Drawn("CONTINUE").rect;
                ClickAt(r.x + r.width / 2, r.y + 8);
            }
            else if (ArrowTarget() != null) ClickAt(ArrowTarget().Value.x, ArrowTarget().Value.y);
            Play.Frames(20);
        }
    }

    static bool LevelUp() { return GUI.Drawn.Any(e => e.text != null && e.text.StartsWith("You reached level")); }

    // The battle plays on: two pets and GO each round, until the end screen; then back to the village.
    internal static void Fight()
    {
        for (int i = 0; i < 20000 && Play.Drawn("BACK TO VILLAGE") == null; i++)
        {
            CombatFramework framework = GameObject.FindGameObjectWithTag("Framework").GetComponent<CombatFramework>();
            if (framework.displayBuyMenu && !framework.gameEnded)
            {
                Play.Run("click 265 655");
                Play.Run("click 265 655");
                if (Play.Drawn("GO") != null) Play.Click("GO");
            }
            else Play.Frames(1);
        }
        Play.Frames(5);
        Play.Click("BACK TO VILLAGE");
        Play.UntilScene("NewVillage");
    }

    [Fact]
    public void TutorialLeadsFromTheFarmThroughBothBattlesToItsEndAfterTheTutorialQuestIsCollected()
    {
        Play.Start();
        Play.UntilScene("NewVillage");
        var popups = new List<TutorialState>();
        PlayUntil(TutorialState.CONTINUE_YOUR_LIFE_POPUP, popups);

        Play.Until(LevelUp, 60, "level up");   // level 4: 6 kittens saved in the two battles
        Play.Click("OK");
        // The last popup waits until the tutorial quest is collected from the quest list.
        Play.Wait(2.5f);
        Assert.Null(Play.Drawn("CONTINUE"));
        Play.Click("GOALS");
        QuestTests.Collect("Training complete");
        PlayUntil(TutorialState.TUTORIAL_FINISHED, popups);

        Assert.Equal(new[] {
            TutorialState.TUTORIAL_START, TutorialState.FARM_SPEEDUP_POPUP, TutorialState.BUILD_CATBASKET_POPUP,
            TutorialState.CATBASKET_SPEEDUP_POPUP, TutorialState.START_COMBAT_POPUP, TutorialState.COMBAT_TIP_POPUP,
            TutorialState.BUILD_DOGHOUSE_POPUP, TutorialState.DOGHOUSE_SPEEDUP_POPUP, TutorialState.TRAIN_MORE_CATS_POPUP,
            TutorialState.SPEEDUP_TRAINING_POPUP, TutorialState.TRAIN_COMPLETE_POPUP, TutorialState.COMBAT_TIP_POPUP_FOR_SECOND,
            TutorialState.CONTINUE_YOUR_LIFE_POPUP }, popups);
        Assert.Equal(new[] { "Farm", "Cat Basket", "Dog House" }.OrderBy(n => n),
            Buildings.BuildingTable.Select(b => b.buildingName).Where(n => n is "Farm" or "Cat Basket" or "Dog House").OrderBy(n => n));
        Assert.Equal(2, Account.WorldMapPosition);
        Assert.Empty(Engine.exceptions);
    }

    // Saving is off in the tutorial's steps and on at its popups: a restart goes back to the last popup passed.
    [Fact]
    public void ARestartInTheTutorialResumesFromTheLastPopupWithWhatWasSavedThere()
    {
        Play.Start();
        Play.UntilScene("NewVillage");
        var popups = new List<TutorialState>();
        PlayUntil(TutorialState.ACTIONBAR_SPEEDUP_FOR_FARM, popups);
        Assert.False(SaveHandler.isSavingAllowed);

        Play.Start(keepSave: true);
        Play.UntilScene("NewVillage");
        Assert.Equal(TutorialState.TUTORIAL_START, TutorialAgent.state);
        Assert.Equal(2000, Account.GetResourceAmount(ResourceReward.ResourceType.Currency));
        Assert.DoesNotContain(Buildings.BuildingTable, b => b.buildingName == "Farm");

        PlayUntil(TutorialState.SELECT_MARKET_FOR_CATBASKET, popups);
        Play.Start(keepSave: true);
        Play.UntilScene("NewVillage");
        Assert.Equal(TutorialState.BUILD_CATBASKET_POPUP, TutorialAgent.state);
        Assert.Contains(Buildings.BuildingTable, b => b.buildingName == "Farm" && b.state == (byte)BuildingState.Ready);
        Assert.Equal(1, QuestComInterface.questSystem.activeQuests.Single(q => q.id == 5).goals[0].tracking);
        Assert.Empty(Engine.exceptions);
    }
}
