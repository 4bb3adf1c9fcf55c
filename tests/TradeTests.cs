/*
 * Plays trades end to end: storage modules are placed with stock, the trade timer runs until the
 * trader ship arrives, the trade menu's sliders set amounts, and execution is checked against
 * credit and stock. Each test calls StartSet3 first to put the game in objective set 3.
 */
using UnityEngine;
using Xunit;

public class TradeTests : GameTest
{
    private const string T = "GameManager/TradeMenu/";

    // Set 3 with its goals met: water and food count, and the tutorial stays quiet.
    private void StartSet3()
    {
        StartGame();
        Core.currentObjectiveSet = 3;
        Core.msgIndex = 20;
        Core.objective1State = Core.objective2State = Core.objective3State = Core.objective4State = 1;
    }

    [Fact]
    public void TraderShipComesAndTradeGoesThrough()
    {
        StartSet3();
        Module ore = Put(4, Modules.Get("PANORESTORAGE"), 1500);
        Module water = Put(5, Modules.Get("WATERSTORAGE"), 1000);
        Module food = Put(6, Modules.Get("FOODSTORAGE"), 750);
        Module hab = Put(7, Modules.Get("HAB"));
        Core.tradeTimeRemain = 17;
        Run("wait 3");
        Assert.StartsWith("00:1", Text("GameManager/txtTradeTime"));
        Assert.Equal(1, Get<Animator>("GameManager/imgShip").GetInteger("Param"));
        // Waiting 16 more seconds runs the 17-second timer out before the trade button is clicked.
        Run("wait 16", "click GameManager/btnTrade");
        Assert.True(Active("GameManager/TradeMenu"));
        Assert.Equal(10, hab.stored);
        Assert.Equal("+10", Text(T + "txtTotalWorker"));
        Assert.Equal(Core.GetLabel("W7", "10"), Text(T + "txtDesc"));
        // The totals fit amount = (0.5 - value) x 2 x stored: water at 0.25 of 1000 sells 500, and
        // food at 0.75 of 750 buys 375.
        Run("slide " + T + "slider2 0.25", "slide " + T + "slider3 0.75");
        Assert.Equal("1500 x 4.45 = 6675.00", Text(T + "txtTotal0"));
        Assert.Equal("500 x 1.35 = 675.00", Text(T + "txtTotal2"));
        Assert.Equal("-375 x 2.05 = -768.75", Text(T + "txtTotal3"));
        // 6675 + 675 - 768.75 = 6581.25, shown rounded; added to a starting 24000 it gives the
        // 30581.25 checked below.
        Assert.Equal("+6581", Text(T + "txtTotal"));
        Run("click " + T + "btnExecute");
        Assert.False(Active("GameManager/TradeMenu"));
        Assert.InRange(Core.credit, 30581f, 30582f);
        Assert.Equal(new[] { 0, 500, 1125 }, new[] { ore.stored, water.stored, food.stored });
        Run("wait 1");
        // After the trade the timer restarts, reading about two minutes one second later.
        Assert.StartsWith("01:5", Text("GameManager/txtTradeTime"));
    }

    /// <summary>
    /// By the same mapping, slider2 or slider3 at 0 sells all the water or food, and slider3 at 1
    /// with zero credit buys 750 food that cannot be paid for; each is refused with its warning,
    /// leaving the menu, credit and stock unchanged.
    /// </summary>
    [Theory]
    [InlineData("slider2", 0, 24000, "A12")]
    [InlineData("slider3", 0, 24000, "A13")]
    [InlineData("slider3", 1, 0, "W1")]
    public void ExecuteRefusesSellingAllWaterOrFoodAndTradesBeyondCredit(string slider, float value, float credit, string warning)
    {
        StartSet3();
        Put(4, Modules.Get("PANORESTORAGE"));
        Module water = Put(5, Modules.Get("WATERSTORAGE"), 1000);
        Module food = Put(6, Modules.Get("FOODSTORAGE"), 750);
        Run("wait 3", "click GameManager/btnTrade");
        Core.credit = credit;
        Run("slide " + T + slider + " " + value, "click " + T + "btnExecute");
        Assert.StartsWith(Core.GetLabel(warning), Text("GameManager/TxtLog"));
        Assert.True(Active("GameManager/TradeMenu"));
        Assert.Equal(credit, Core.credit);
        Assert.Equal(new[] { 1000, 750 }, new[] { water.stored, food.stored });
    }
}
