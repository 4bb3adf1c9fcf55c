/*
 * Exercises Core rules directly: how storage spreads across modules, all-or-nothing resource
 * costs, efficiency and breakage, and refunds on cancel. Most checks call Core methods on modules
 * created in the test instead of clicking. They then read Core fields, or slot bars through the
 * BaseTest helpers.
 */
using System.Collections.Generic;
using Xunit;
using static Enums;

public class CoreRuleTests : BaseTest
{
    [Fact]
    public void StorageModsOverflowIntoNextDrainAcrossAndRaiseAlarm()
    {
        StartGame();
        // Two level-1 pans; the first fill shows that each holds at most 2000.
        var a = new Modules.StoragePan { state = SlotState.Started, level = 1 };
        var b = new Modules.StoragePan { state = SlotState.Started, level = 1 };
        var mods = new List<Module> { a, b };
        // 2500 fills a to 2000 and spills the other 500 into b.
        Core.UpdateStorageMods(2500, mods);
        Assert.Equal(new[] { 2000, 500 }, new[] { a.stored, b.stored });
        // 500 + 1600 would pass b's 2000, so b stops at 2000 and the alarm list stays empty.
        Core.UpdateStorageMods(1600, mods);
        Assert.Equal(2000, b.stored);
        Assert.Empty(Core.storageAlarms);
        // With both pans full, even 10 more raises the Pantenite alarm.
        Core.UpdateStorageMods(10, mods);
        Assert.Equal(new[] { ResourceType.Pantenite }, Core.storageAlarms);
        // Draining 2500 empties a first, then takes the remaining 500 from b: 2000 → 1500.
        Core.UpdateStorageMods(-2500, mods);
        Assert.Equal(new[] { 0, 1500 }, new[] { a.stored, b.stored });
        // New stock goes into a first, and the alarm clears.
        Core.UpdateStorageMods(10, mods);
        Assert.Equal(10, a.stored);
        Assert.Empty(Core.storageAlarms);
        // Taking more than is held floors both pans at 0.
        Core.UpdateStorageMods(-5000, mods);
        Assert.Equal(new[] { 0, 0 }, new[] { a.stored, b.stored });
    }

    /// <summary>
    /// Memory 100 is refused while 4 is accepted; credits of 30000 and components of 8000 exceed
    /// the starting 24000 and 7000; the last row is affordable.
    /// </summary>
    [Theory]
    [InlineData(100f, 0f, 0, "Memory")]
    [InlineData(0f, -30000f, 0, "Credits")]
    [InlineData(0f, 0f, -8000, "Components")]
    [InlineData(4f, -2000f, -500, null)]
    public void CheckResourceCostTakesAllOrNothing(float memory, float credit, int component, string shortOf)
    {
        StartGame();
        float memory0 = Core.memory, credit0 = Core.credit;
        int component0 = Core.slots[1].stored;
        // Positive memory is added, and negative credit and component values are charged; on
        // refusal the log names the resource that is short.
        string result = Core.CheckResourceCost(memory, credit, component);
        if (shortOf == null)
        {
            Assert.Equal("", result);
            Assert.Equal(new[] { memory0 + memory, credit0 + credit, component0 + component }, new[] { Core.memory, Core.credit, Core.slots[1].stored });
            return;
        }
        Assert.StartsWith("Not enough resources: " + shortOf, Text(G + "TxtLog"));
        Assert.Equal(new[] { memory0, credit0, component0 }, new[] { Core.memory, Core.credit, Core.slots[1].stored });
    }

    [Fact]
    public void EfficiencyFollowsWorkersAndMaintenanceAndBreaksAtZero()
    {
        StartGame();
        var refinery = Put(4, new Modules.Refinery());
        Put(5, new Modules.Hab()).stored = 10;
        Core.worker = 10;
        // Two workers give the refinery a bar of 0.5, and a battery at maintenance 25 also reads
        // 0.5.
        refinery.AddWorker();
        refinery.AddWorker();
        Core.slots[3].maintenance = 25;
        Run("wait 3");
        Assert.Equal(0.5f, Bar(4));
        Assert.Equal(0.5f, Bar(3));
        // At maintenance 25 the refinery's bar is halved again: 0.5 × 0.5 = 0.25.
        refinery.maintenance = 25;
        Run("wait 3");
        Assert.Equal(0.25f, Bar(4));
        refinery.maintenance = 1;
        refinery.DecreaseMaintenance();
        // Breaking releases the refinery's workers: both its count and Core.workerBusy drop to 0.
        Assert.Equal(SlotState.Broken, refinery.state);
        Assert.Equal(new[] { 0, 0 }, new[] { refinery.worker, Core.workerBusy });
        Assert.Equal("Sprites/module_broken", Bg(4));
    }

    [Fact]
    public void CancelRefundsBuildingAndUpgrading()
    {
        StartGame();
        float memory = Core.memory;
        // Clicking slot 4 again while it builds opens the detail menu with its progress panel
        // instead of the build menu.
        Run($"click {G}btnSlots4", $"click {G}BuildMenu/pnlTab1/btnBuild0", $"click {G}btnSlots4");
        Assert.Equal(22000, Core.credit);
        Run($"click {D}pnlProgress/btnCancel");
        // Cancelling the build returns the 2000 credits, the 500 components and the memory.
        Assert.Equal(new[] { memory, 24000, 7000 }, new[] { Core.memory, Core.credit, Core.slots[1].stored });
        Assert.Equal("Sprites/module_empty", Bg(4));
        Put(5, new Modules.Reactor());
        Run($"click {G}btnSlots5", $"click {D}btnTabUpgrade", $"click {D}pnlRequirement/btnExecute");
        Assert.Equal(21500, Core.credit);
        // Cancelling an upgrade keeps the module Started and refunds its credits; memory is
        // compared to three decimals to allow for float rounding.
        Run($"click {D}pnlProgress/btnCancel");
        Assert.Equal(SlotState.Started, Core.slots[5].state);
        Assert.Equal(new[] { 24000f, 7000 }, new[] { Core.credit, Core.slots[1].stored });
        Assert.Equal(memory, Core.memory, 3);
    }
}
