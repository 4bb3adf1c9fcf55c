/*
 * Checks the command menu opened from slot 0, plus the tutorial and objective reward flow, by
 * driving the game with click and wait lines. Results are read from UI text, sprites and Animator
 * parameters. Each case starts a game, may preset static Core fields or place modules with Put,
 * then compares the screen with labels fetched through Core.GetLabel, so the checks follow the
 * loaded language.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CommandTests : GameTest
{
    private const string M = "GameManager/CommandMenu/";

    [Fact]
    public void SlotZeroOpensCommandMenuTabs()
    {
        StartGame();
        // The hab holding 10 is what the life-support tab later shows as 10/20.
        Put(5, Modules.Get("HAB"), 10);
        // The wait lets a tick refresh the panels before slot 0 opens the menu on its Mining tab.
        Run("wait 3", "click GameManager/btnSlots0");
        Assert.Equal("Mining", Text(M + "txtTitle"));
        // Tab i's title is label L80+i, so this order must match the label numbering; the clicked
        // tab's sprite switches to its _over form.
        string[] tabs = { "btnMining", "btnCommand", "btnCorporate", "btnObjective", "btnAlarm", "btnLifeSupport" };
        for (int i = 0; i < tabs.Length; i++)
        {
            Run("click " + M + tabs[i]);
            Assert.Equal(Core.GetLabel("L" + (80 + i)), Text(M + "txtTitle"));
            Assert.EndsWith("_over", Get<Image>(M + tabs[i]).sprite.name);
        }
        Assert.Equal("7000/7500", Text(M + "pnlMining/txtStorage2"));
        Assert.Equal("24000", Text(M + "pnlCommand/txtCredit"));
        // The starting ranking has NovaMine last; raising credit to 800000 lifts it to the third
        // row (items2).
        string[] ranking = { "Ibaria Global", "3N Engineering", "Sasyman", "Yusuv Industries", "NovaMine" };
        for (int i = 0; i < 5; i++)
            Assert.Equal(ranking[i], Text(M + "pnlCorporate/items" + i + "/TxtTitle"));
        for (int i = 1; i <= 4; i++)
        {
            Assert.Equal(Core.GetLabel("M0-" + i), Text(M + "pnlObjective/txtObjective" + i));
            Assert.Equal("Sprites/icon_objective0", Get<Image>(M + "pnlObjective/imgObjective" + i).sprite.name);
        }
        // At the start the electricity alarm is raised (Param 1) and the alarm panel shows A2_TIP.
        Assert.Equal(1, Get<Animator>(M + "pnlAlarm/pnlAlarmElectricity").GetInteger("Param"));
        Assert.Equal(Core.GetLabel("A2_TIP"), Text(M + "pnlAlarm/txtAlarmDesc"));
        Core.credit = 800000;
        Run("click " + M + "btnCorporate");
        Assert.Equal("NovaMine", Text(M + "pnlCorporate/items2/TxtTitle"));
        Assert.Equal("800,000.00", Text(M + "pnlCorporate/items2/TxtAmount"));
        Run("click " + M + "btnLifeSupport");
        Assert.Equal("10/20", Text(M + "pnlLifeSupport/txtStorage2"));
        Assert.True(Active(M + "pnlLifeSupport"));
        Assert.False(Active(M + "pnlAlarm"));
        Run("click " + M + "btnClose");
        Assert.False(Active("GameManager/CommandMenu"));
    }

    [Fact]
    public void TutorialFollowsGoalsAndCanBeSwitchedOff()
    {
        StartGame();
        // With the tutorial on, empty slot 4 flashes, and the build0 button's Animator sits in
        // State 1 to point the player at it.
        Assert.Equal("Sprites/module_empty_flash", Get<Image>("GameManager/btnSlots4/Bg").sprite.name);
        Run("click GameManager/btnSlots4");
        Assert.Equal(1, Get<Animator>("GameManager/BuildMenu/pnlTab1/btnBuild0").GetInteger("State"));
        Run("click GameManager/BuildMenu/pnlTab1/btnBuild0", "wait 6");
        // Finishing the first build shows tutorial message T2 and sets slot 5's Animator Param to
        // 1.
        Assert.Equal(Core.GetLabel("T2"), Text("GameManager/MessageBox/txtDesc"));
        Assert.Equal(1, Get<Animator>("GameManager/btnSlots5").GetInteger("Param"));
        Run("click GameManager/MessageBox/btnClose");
        Assert.False(Active("GameManager/MessageBox"));
        // Turns the tutorial off in the options; the next build still advances msgIndex to 4, but
        // no message box opens.
        Run("click GameManager/btnMenuPause", "click GameManager/OptionsMenu/btnTutorial", "click GameManager/OptionsMenu/btnClose");
        Run("click GameManager/btnSlots5", "click GameManager/BuildMenu/pnlTab1/btnBuild2", "wait 6");
        Assert.Equal(4, Core.msgIndex);
        Assert.False(Active("GameManager/MessageBox"));
    }

    [Fact]
    public void ClaimRewardMovesToNextSetAndPaysReward()
    {
        StartGame();
        // Presets msgIndex 7, three finished objectives, a drone station and 1000 components;
        // after a 2-second tick the objective button receives a Flash trigger.
        Core.msgIndex = 7;
        Core.objective1State = Core.objective2State = Core.objective3State = 1;
        Put(6, Modules.Get("DRONESTATION"));
        Core.slots[1].stored = 1000;
        Run("wait 2");
        Assert.Contains("Flash", Get<Animator>("GameManager/btnMenuObjective").triggers);
        Run("click GameManager/MessageBox/btnClose", "click GameManager/btnMenuObjective");
        float credit = Core.credit;
        // Claiming moves to set 1, clears all four objective states, and stores both the index and
        // the state through Stats.
        Run("click " + M + "pnlObjective/btnReward");
        Assert.Equal(1, Core.currentObjectiveSet);
        Assert.Equal(1, Stats.GetInt("OBJECTIVE_INDEX"));
        Assert.Equal(0, Core.objective1State + Core.objective2State + Core.objective3State + Core.objective4State);
        Assert.Equal(0, Stats.GetInt("OBJECTIVE_STATE4"));
        Assert.False(Active(M + "pnlObjective/btnReward"));
        Assert.True(Active("GameManager/RevealAnim"));
        string reward = Text("GameManager/RevealAnim/Text");
        // The reward is one of two kinds, +N Credits or +N Components, so the balance check
        // branches on the text.
        Assert.Matches(@"^\+\d+ (Credits|Components)$", reward);
        int amount = int.Parse(reward.Split(' ')[0]);
        if (reward.EndsWith("Credits"))
            Assert.Equal(credit + amount, Core.credit);
        else
            Assert.Equal(1000 + amount, Core.slots[1].stored);
        Run("click GameManager/RevealAnim/BtnClose");
        Assert.False(Active("GameManager/RevealAnim"));
    }
}
