/*
 * Drives the base screen through scripted clicks and waits, then checks HUD text, slot sprites and
 * the static Core state after each step. BaseTest builds on GameTest with path prefixes and two
 * readers for a slot: its background sprite and its fill bar. Each BaseTests case starts a game,
 * then either places modules straight into Core.slots with Put or builds them through the menus.
 * It advances time with "wait" lines and compares the results. Several cases set Core fields
 * directly to reach a state quickly, so their numbers depend on the starting 24000 credits and
 * 7000 components asserted in the first case.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;
using static Enums;

public abstract class BaseTest : GameTest
{
    /// <summary>
    /// G prefixes every HUD and slot path and D the detail menu; both end in a slash so a child
    /// name can be appended directly.
    /// </summary>
    protected const string G = "GameManager/", D = "GameManager/DetailMenu/";

    protected string Sprite(string path)
    {
        // Returns null instead of throwing when the Image has no sprite, so a blank slot simply
        // compares unequal to any sprite path.
        return Get<Image>(path).sprite?.name;
    }

    protected string Bg(int i)
    {
        // The tests read this sprite name to tell an empty, building, broken or finished module
        // apart.
        return Sprite(G + "btnSlots" + i + "/Bg");
    }

    protected float Bar(int i)
    {
        // The tests treat this fill amount, from 0 to 1, as the slot's efficiency bar; for
        // example, a refinery with 2 workers reads 0.5.
        return Get<Image>(G + "btnSlots" + i + "/Image1").fillAmount;
    }
}

public class BaseTests : BaseTest
{
    /// <summary>
    /// P and T are built from D, so the drone station and tech lab panel paths stay under the
    /// detail menu.
    /// </summary>
    private const string B = "GameManager/BuildMenu/", P = D + "pnlDroneStation/", T = D + "pnlTechLab/";
    /// <summary>
    /// R is the detail menu's own requirement panel, used for upgrade, maintenance and demolish; PR
    /// is the drone station's, whose Execute buys or services a drone.
    /// </summary>
    private const string R = D + "pnlRequirement/", PR = P + "pnlRequirement/";

    [Fact]
    public void NewGameContinuesAfterSaveAndExitWithDemolish()
    {
        StartGame();
        // A new game starts with component storage, shield and battery in slots 1 to 3; later
        // cases rely on slot 1 holding components and slot 3 the battery.
        Assert.Equal("Sprites/module_componentstorage", Bg(1));
        Assert.Equal("Sprites/module_shieldgenerator", Bg(2));
        Assert.Equal("Sprites/module_battery", Bg(3));
        Assert.Equal("7000", Text(G + "TxtComponent"));
        // The readout is 9900 plus the current generation, so the expected value adds
        // Core.electricityGen instead of fixing one number.
        Assert.Equal(9900 + Core.electricityGen, int.Parse(Text(G + "TxtElectricity")));
        Assert.Equal(24000f.ToString("N"), Text(G + "TxtCredit"));
        Assert.Equal(5, Core.companies.Count);
        // Builds build0 in slot 7 and build3 in slot 8 and waits 6 seconds for both. It then buys
        // the first drone at slot 8's station and demolishes slot 7, so the save holds one emptied
        // slot and one station with a drone.
        Run($"click {G}btnSlots7", $"click {B}pnlTab1/btnBuild0", $"click {G}btnSlots8", $"click {B}pnlTab1/btnBuild3", "wait 6",
            $"click {G}btnSlots8", $"click {PR}btnExecute", $"click {D}btnClose",
            $"click {G}btnSlots7", $"click {D}btnTabDemolish", $"click {R}btnExecute");
        // The chained assignment sets the tech, the objective set and the second objective state
        // to 1, so the reload can show that all three were saved.
        TechManager.techs[1] = Core.currentObjectiveSet = Core.objective2State = 1;
        // Credits and components are captured just before leaving, because building and
        // demolishing moved them away from their starting values.
        string credit = Text(G + "TxtCredit");
        int component = Core.slots[1].stored;
        // Pause, Save and Exit, then back through the menu and the loading screen: the second
        // start must load this base, not begin a new one.
        Run($"click {G}btnMenuPause", $"click {G}OptionsMenu/btnBackToMenu", "click MenuManager/btnPlay", "click LoadingManager/btnStart");
        Assert.Equal("Sprites/module_empty", Bg(7));
        Assert.Equal("Sprites/module_dronestation", Bg(8));
        Assert.Equal(credit, Text(G + "TxtCredit"));
        Assert.Equal(component.ToString(), Text(G + "TxtComponent"));
        Assert.Equal(new[] { 1, 1, 1 }, new[] { Core.currentObjectiveSet, Core.objective2State, TechManager.techs[1] });
        Run($"click {G}btnSlots8");
        // The drone bought before saving is still there, shown as a full, selected drone slot.
        Assert.Equal("Sprites/btn_drone_full_selected", Sprite(P + "btnDrones0"));
    }

    [Fact]
    public void TimeUpdatesHudMaintenanceBarsAndWorth()
    {
        StartGame();
        // Fills slots 5 to 36 with 32 batteries before time runs.
        for (int i = 5; i < 37; i++)
            Put(i, new Modules.Battery());
        // A refinery with 2 workers; after the wait its bar reads 0.5 while a battery's reads 1.
        Put(4, new Modules.Refinery()).worker = 2;
        int electricity = int.Parse(Text(G + "TxtElectricity"));
        string memory = Text(G + "TxtMemory");
        // The baselines are read before the wait; the checks afterwards test only the direction of
        // change, except where the HUD must equal Core.electricity exactly.
        int maintenance = Core.slots.Sum(x => x.maintenance);
        float worth = Core.companies[1].TotalWorth;
        Run("wait 6");
        Assert.True(int.Parse(Text(G + "TxtElectricity")) < electricity);
        Assert.Equal(Core.electricity.ToString(), Text(G + "TxtElectricity"));
        Assert.NotEqual(memory, Text(G + "TxtMemory"));
        Assert.True(Core.slots.Sum(x => x.maintenance) < maintenance);
        Assert.Equal(0.5f, Bar(4));
        Assert.Equal(1f, Bar(5));
        Assert.True(Core.companies[1].TotalWorth > worth);
    }

    [Fact]
    public void BuildMenuBuildsAndRefuses()
    {
        StartGame();
        // Clicking an empty slot opens the build menu for that slot.
        Run($"click {G}btnSlots4");
        // Buttons 0 to 8 are on pnlTab1 and 9 to 14 on pnlTab2; all 15 have titles, and button 15
        // is blank.
        for (int i = 0; i < 15; i++)
            Assert.NotEqual("", Text(B + (i < 9 ? "pnlTab1" : "pnlTab2") + "/btnBuild" + i + "/TxtTitle"));
        Assert.Equal("", Text(B + "pnlTab2/btnBuild15/TxtTitle"));
        // build0 costs 2000 credits (TxtCost3) and 500 components (TxtCost2). After building,
        // credits go 24000 − 2000 = 22000 and components 7000 − 500 = 6500.
        Assert.Equal("-2000", Text(B + "pnlTab1/btnBuild0/TxtCost3"));
        Assert.Equal("-500", Text(B + "pnlTab1/btnBuild0/TxtCost2"));
        Run($"click {B}pnlTab1/btnBuild0");
        Assert.False(Active(G + "BuildMenu"));
        Assert.Equal(22000f.ToString("N"), Text(G + "TxtCredit"));
        Assert.Equal(6500, Core.slots[1].stored);
        // The slot shows module_building until the 6-second wait turns it into the reactor.
        Assert.Equal("Sprites/module_building", Bg(4));
        Run("wait 6");
        Assert.Equal("Sprites/module_reactor", Bg(4));
        Core.credit = 100;
        // pnlTab2 is not showing yet, so the click is refused and logged as inactive instead of
        // building anything.
        Run($"click {G}btnSlots5", $"click {B}pnlTab2/btnBuild13");
        Assert.Contains("inactive: " + B + "pnlTab2/btnBuild13", log.ToString());
        // Once btnNext shows tab 2 the click reaches the button, but 100 credits is too little:
        // nothing is charged and slot 5 stays empty.
        Run($"click {B}btnNext", $"click {B}pnlTab2/btnBuild13");
        Assert.StartsWith("Not enough resources: Credits", Text(G + "TxtLog"));
        Assert.Equal(100, Core.credit);
        Assert.Equal(6500, Core.slots[1].stored);
        Assert.Equal("", Core.slots[5].id);
        Core.credit = 20000;
        // Gives slot 5 build13 and slot 6 build14 out of 20000 credits. The credit ends at 11000
        // and slot 7 stays empty, so neither click at slot 7 builds anything.
        Run($"click {B}pnlTab2/btnBuild13", $"click {G}btnSlots6", $"click {B}pnlTab2/btnBuild14",
            $"click {G}btnSlots7", $"click {B}pnlTab2/btnBuild13", $"click {B}pnlTab2/btnBuild14");
        Assert.Equal(11000, Core.credit);
        Assert.Equal("", Core.slots[7].id);
    }

    [Fact]
    public void DetailMenuWorkersUpgradeMaintainRepairDemolish()
    {
        StartGame();
        // Put skips the build time, so this is a started reactor at level 1, titled "[1] Reactor".
        var reactor = Put(4, new Modules.Reactor());
        // The hab holding 10, together with Core.worker = 10, supplies the workers that the
        // reactor draws on.
        Put(5, new Modules.Hab()).stored = 10;
        Core.worker = 10;
        Run($"click {G}btnSlots4");
        Assert.Equal("[1] Reactor", Text(D + "txtTitle"));
        Assert.Equal("No workers: add workers", Text(D + "pnlInfo/Text"));
        // Two Add clicks and one Ext click leave one worker, shown as 1/5 on the stat and 1/10 on
        // the HUD.
        Run($"click {D}pnlStat5/btnStat5Add", $"click {D}pnlStat5/btnStat5Add", $"click {D}pnlStat5/btnStat5Ext");
        Assert.Equal("1/5", Text(D + "pnlStat5/txtStatValue5"));
        Assert.Equal("1/10", Text(G + "TxtWorker"));
        Run($"click {D}btnTabUpgrade");
        Assert.Equal("-2500", Text(R + "txtReqCredit"));
        Run($"click {R}btnExecute");
        // The upgrade costs 2500: 24000 − 2500 = 21500.
        Assert.Equal(21500, Core.credit);
        // Setting timeRemain to 1 lets a 2-second wait finish the upgrade, so the title rises to
        // level 2.
        reactor.timeRemain = 1;
        Run("wait 2");
        Assert.Equal("[2] Reactor", Text(D + "txtTitle"));
        Run($"click {D}btnTabMaintenance");
        // The maintenance cost is read from the panel instead of being fixed; it is negative, so
        // 21500 + cost is the balance after paying.
        int cost = int.Parse(Text(R + "txtReqCredit"));
        // The second Execute is logged as inactive because the button hides once maintenance
        // starts, so the cost is charged only once.
        Run($"click {R}btnExecute", $"click {R}btnExecute");
        Assert.Equal(SlotState.Maintaining, reactor.state);
        Assert.Contains("inactive: " + R + "btnExecute", log.ToString());
        Assert.Equal(21500 + cost, Core.credit);
        // Cancel refunds the maintenance cost in full, back to 21500.
        Run($"click {D}pnlProgress/btnCancel");
        Assert.Equal(21500, Core.credit);
        // Setting maintenance to 1 and decreasing it once breaks the reactor at once, without
        // waiting for time to wear it down.
        reactor.maintenance = 1;
        reactor.DecreaseMaintenance();
        Assert.Equal("Sprites/module_broken", Bg(4));
        Run($"click {D}btnTabMaintenance");
        // For a broken module the maintenance tab offers a repair at 1300: 21500 → 20200.
        Assert.Equal("-1300", Text(R + "txtReqCredit"));
        Run($"click {R}btnExecute");
        Assert.Equal(20200, Core.credit);
        reactor.timeRemain = 1;
        Run("wait 2");
        Assert.Equal("Sprites/module_reactor", Bg(4));
        // Demolishing returns 2000 credits (20200 → 22200), empties the slot and closes the detail
        // menu.
        Run($"click {D}btnTabDemolish", $"click {R}btnExecute");
        Assert.Equal(22200, Core.credit);
        Assert.Equal("Sprites/module_empty", Bg(4));
        Assert.False(Active(G + "DetailMenu"));
    }

    [Fact]
    public void DroneStationBuildsMaintainsAndMines()
    {
        StartGame();
        // A station with 4 workers, plus an ore store in slot 5 to receive what the drones mine.
        var station = Put(4, new Modules.DroneControlStation());
        station.worker = 4;
        Put(5, new Modules.StoragePanOre());
        Run($"click {G}btnSlots4");
        // Drone 0 starts selected and empty.
        Assert.Equal("Sprites/btn_drone_empty_selected", Sprite(P + "btnDrones0"));
        // Selecting drone 1 moves the selection away from drone 0, and the panel offers drone 1
        // for 600 credits.
        Run($"click {P}btnDrones1");
        Assert.Equal("Sprites/btn_drone_empty", Sprite(P + "btnDrones0"));
        Assert.Equal("-600", Text(PR + "txtReqCredit"));
        Run($"click {PR}btnExecute");
        Assert.Equal(23400, Core.credit);
        Assert.Equal("Sprites/btn_drone_full_selected", Sprite(P + "btnDrones1"));
        // Halving drone 1's maintenance makes the panel offer a service; its negative cost is read
        // back after a 1-second tick.
        station.drones[1].maintenance = 50;
        Run("wait 1");
        int cost = int.Parse(Text(PR + "txtReqCredit"));
        Assert.True(cost < 0);
        Run($"click {PR}btnExecute");
        Assert.Equal(23400 + cost, Core.credit);
        // Servicing restores the drone's maintenance to 100.
        Assert.Equal(100, station.drones[1].maintenance);
        Run("wait 3");
        // After 3 more seconds the bought drone has delivered ore into slot 5.
        Assert.True(Core.slots[5].stored > 0);
    }

    [Fact]
    public void ProductionChainsAndLifeSupportFromSetThree()
    {
        StartGame();
        // At set 2 the water, food and oxygen values stay put; they start to change only once the
        // set is raised to 3.
        Core.currentObjectiveSet = 2;
        Put(4, new Modules.Refinery()).worker = 4;
        Put(5, new Modules.ComponentFactory()).worker = 5;
        Put(6, new Modules.GreenHouse()).worker = 3;
        Put(7, new Modules.OxygenGenerator()).worker = 3;
        // Both stores hold 1000, so 3 seconds of work show up exactly: slot 8 drops 30, slot 9
        // drops 5, and components rise by 10 (7000 → 7010).
        Put(8, new Modules.StoragePanOre()).stored = 1000;
        Put(9, new Modules.StoragePan()).stored = 1000;
        var water = Put(10, new Modules.WaterStorage());
        var food = Put(11, new Modules.FoodStorage());
        water.stored = food.stored = Core.panteniteOre = Core.pantenite = 1000;
        // A hab holding 15 supplies the workers, whose consumption the life-support figures
        // include.
        Put(12, new Modules.Hab()).stored = 15;
        Core.oxygen = 2000;
        Run("wait 3");
        Assert.Equal(970, Core.slots[8].stored);
        Assert.Equal(995, Core.slots[9].stored);
        Assert.Equal("7010", Text(G + "TxtComponent"));
        Assert.Equal(new[] { 1000, 1000, 2000 }, new[] { water.stored, food.stored, Core.oxygen });
        // Raising the set to 3 turns life support on, so the next 3 seconds change water, food and
        // oxygen.
        Core.currentObjectiveSet = 3;
        Run("wait 3");
        // production +15 each, workers take 15 * 0.22, 0.51 and 0.5
        Assert.Equal(new[] { 987, 1008, 2008 }, new[] { water.stored, food.stored, Core.oxygen });
    }

    [Fact]
    public void TechLabUnlocksForCredit()
    {
        StartGame();
        // A tech lab in slot 4; its panel shows a cost of 9500 for the selected tech.
        Put(4, new Modules.Techlab());
        Run($"click {G}btnSlots4");
        Assert.Equal("-9500", Text(T + "TxtCost"));
        // Selecting tech 1 moves the highlight off tech 0 and shows tech 1's description.
        Run($"click {T}BtnTech1");
        Assert.Equal("Dense Cells: +20% battery storage.", Text(T + "TxtDesc"));
        Assert.True(Active(T + "BtnTech1/ImgSelection"));
        Assert.False(Active(T + "BtnTech0/ImgSelection"));
        // With 100 credits the unlock is refused: nothing is charged and the icon stays inactive.
        Core.credit = 100;
        Run($"click {T}btnExecute");
        Assert.StartsWith("Not enough resources: Credits", Text(G + "TxtLog"));
        Assert.Equal(100, Core.credit);
        Assert.Equal("Sprites/tech1_inactive", Sprite(T + "BtnTech1/Image"));
        Core.credit = 10000;
        // With 10000 credits the unlock succeeds: 10000 − 9500 = 500, the icon turns active and
        // Execute hides.
        Run($"click {T}btnExecute");
        Assert.Equal(500, Core.credit);
        Assert.Equal("Sprites/tech1", Sprite(T + "BtnTech1/Image"));
        Assert.False(Active(T + "btnExecute"));
        // Opening the battery in slot 3 shows the raised storage limit in its stat.
        Run($"click {D}btnClose", $"click {G}btnSlots3");
        Assert.EndsWith("/ 12000", Text(D + "pnlStat6/txtStat6"));
    }

    [Fact]
    public void MaintenanceHubRaisesOtherModules()
    {
        StartGame();
        // Core.maintenanceDrop is shared static state. It is lowered to 1 so the hub's raise can
        // show above 50, and the finally block restores 7 for the tests that run after this one.
        Core.maintenanceDrop = 1;
        try
        {
            for (int i = 5; i < 37; i++)
                Put(i, new Modules.Battery());
            Put(4, new Modules.MaintenanceHub()).worker = 4;
            // Every slot starts at 50, so any slot above 50 after the wait shows a raise.
            Core.slots.ForEach(x => x.maintenance = 50);
            Run("wait 6");
            Assert.Contains(Core.slots, x => x.maintenance > 50);
        }
        finally
        {
            Core.maintenanceDrop = 7;
        }
    }
}
