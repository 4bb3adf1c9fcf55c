/*
 * Checks alarms and the emergency branches of the game loop. It covers alarms rising and clearing,
 * storage alarms across a restart, the paid battery refill, a broken shield ending the run, and
 * the game-over check per objective set. AlarmButton reads the alarm button's Animator Param,
 * which the cases expect to be 1 while an alarm is active and 0 once it clears.
 */
using System;
using UnityEngine;
using Xunit;

public class EmergencyTests : GameTest
{
    private const string W = "GameManager/WarningBox/";

    private int AlarmButton()
    {
        return Get<Animator>("GameManager/btnMenuAlarm").GetInteger("Param");
    }

    [Fact]
    public void AlarmsRiseAndClearWithTheBase()
    {
        StartGame();
        // A reactor with 5 workers and the battery at 500 raise the battery alarm, not the
        // electricity one.
        Put(4, Modules.Get("REACTOR")).worker = 5;
        Core.slots[3].stored = 500;
        Run("wait 3");
        Assert.Equal(1, AlarmButton());
        // player.Show reports the same Animator value as text.
        Assert.Contains(" anim=Param:1", player.Show("GameManager/btnMenuAlarm"));
        Run("click GameManager/btnMenuAlarm");
        Assert.Equal(1, Get<Animator>("GameManager/CommandMenu/pnlAlarm/pnlAlarmBattery").GetInteger("Param"));
        Assert.Equal(0, Get<Animator>("GameManager/CommandMenu/pnlAlarm/pnlAlarmElectricity").GetInteger("Param"));
        Assert.Equal(Core.GetLabel("A10_TIP"), Text("GameManager/CommandMenu/pnlAlarm/txtAlarmDesc"));
        Run("click GameManager/CommandMenu/btnClose");
        // Refilling the battery to 9000 clears the alarm on the next tick.
        Core.slots[3].stored = 9000;
        Run("wait 3");
        Assert.Equal(0, AlarmButton());
        // Replacing slot 0's storage with a single 10 raises the memory alarm, and after that
        // electricity generation falls.
        Core.slots[0].storage = new[] { 10 };
        Run("wait 3");
        Assert.Equal(1, AlarmManager.alarmMemory);
        Assert.Equal(1, AlarmButton());
        int gen = int.Parse(Text("GameManager/TxtElectricityGen"));
        Run("wait 3");
        Assert.True(int.Parse(Text("GameManager/TxtElectricityGen")) < gen);
    }

    [Fact]
    public void SlideToRestartClearsStorageAlarms()
    {
        StartGame();
        Module food = Put(5, Modules.Get("FOODSTORAGE"));
        // Filling the food store to its capacity and adding 10 more raises its storage alarm.
        food.stored = food.Storage;
        Core.UpdateStorageMods(10, new System.Collections.Generic.List<Module> { food });
        Run("wait 3");
        Assert.Equal(1, AlarmManager.alarmFoodStorage);
        // The restart slider at 1 ends the run; the new game's food alarm reads 0, so restarting
        // clears the static storage alarms.
        Run("click GameManager/btnMenuPause", "slide GameManager/OptionsMenu/sliderRestart 1");
        StartGame();
        Run("wait 3", "click GameManager/btnMenuAlarm");
        Assert.Equal(0, Get<Animator>("GameManager/CommandMenu/pnlAlarm/pnlAlarmFoodStorage").GetInteger("Param"));
    }

    [Fact]
    public void EmptyBatteryIsRefilledAndBrokenShieldStartsAnew()
    {
        StartGame();
        // An empty battery is refilled to 10000 for 12000 credits, and E1 names the price.
        Core.slots[3].stored = 0;
        Run("wait 3");
        Assert.Equal(Core.GetLabel("E1", "12000"), Text(W + "txtDesc"));
        Assert.Equal(12000, Core.credit);
        Assert.Equal(10000, Core.slots[3].stored);
        Run("click " + W + "btnClose");
        Assert.False(Active("GameManager/WarningBox"));
        // A broken slot 2 (the shield generator) shows E2, and closing it returns to the main
        // menu; the next game starts over at 24000 credits with tutorial message T0.
        Core.slots[2].state = Enums.SlotState.Broken;
        Run("wait 3");
        Assert.Equal(Core.GetLabel("E2"), Text(W + "txtDesc"));
        Run("click " + W + "btnClose");
        Assert.NotNull(player.Find("MenuManager"));
        Run("click MenuManager/btnPlay", "click LoadingManager/btnStart");
        Assert.Equal(24000, Core.credit);
        Assert.Equal(Core.GetLabel("T0"), Text("GameManager/MessageBox/txtDesc"));
    }

    /// <summary>
    /// An empty battery is fatal at set 0 (E0); empty water at set 3 raises no warning; at set 4,
    /// empty water, oxygen or food each give their own label.
    /// </summary>
    [Theory]
    [InlineData("battery", 0, "E0")]
    [InlineData("water", 3, null)]
    [InlineData("water", 4, "E3")]
    [InlineData("oxygen", 4, "E4")]
    [InlineData("food", 4, "E5")]
    public void GameOverCheckBranches(string lack, int set, string label)
    {
        StartGame();
        Core.currentObjectiveSet = set;
        Module water = Put(5, Modules.Get("WATERSTORAGE"), lack == "water" ? 0 : 500);
        Module food = Put(6, Modules.Get("FOODSTORAGE"), lack == "food" ? 0 : 500);
        Core.oxygen = lack == "oxygen" ? 0 : 3000;
        // ClearSlot removes the battery module itself instead of only emptying it.
        if (lack == "battery")
            GameManager.instance.ClearSlot(3);
        Run("wait 3");
        // GetLabel is passed 12000 for every label, so labels without a parameter go through the
        // same call.
        Assert.Equal(label == null ? null : Core.GetLabel(label, "12000"), Active("GameManager/WarningBox") ? Text(W + "txtDesc") : null);
        Assert.Equal(label == "E0", Core.isGameOver);
        if (label == "E0")
            return;
        // A warning short of game over costs 12000 credits and leaves water, food and oxygen above
        // 0; no warning leaves the empty resource at 0.
        Assert.Equal(label == null ? 24000 : 12000, Core.credit);
        Assert.Equal(label == null, Math.Min(Math.Min(water.stored, food.stored), Core.oxygen) == 0);
    }
}
