/*
 * Checks city rules through the CityPlay helpers: upgrade state and refused upgrades, where
 * building footprints fit on the tile map and how rotation moves them, coins paid for sped-up time
 * spent away, and a buff building that uses up materials. Each test starts with City() and
 * House(), then edits data or PlayerPrefs directly and checks coins, nodes and texts.
 */
using System;
using Xunit;

public class RulesCityTests : CityPlay
{
    [Fact]
    public void UpgradeStateIsMaxBeforeCostAndUpgradeRefusesBoth()
    {
        City(); House();
        var d = Built().data;
        Assert.Equal(BuildingUpgradeSate.OK, d.upgradeState);
        // Item 1 is coins, and giving minus the balance leaves zero, so at level 12 both the level
        // cap and the cost could apply; the state must report MAX_LEVLE first.
        Give(1, -Coins);
        d.level = 12;
        Assert.Equal(BuildingUpgradeSate.MAX_LEVLE, d.upgradeState);
        Give(1, 1000);
        // Even with 1000 coins the upgrade is refused, and none of them are spent.
        Assert.False(d.Upgrade());
        Assert.Equal(1000, Coins);
    }

    [Fact]
    public void FootprintsKeepToOpenFreeNodesAndRotationSwapsThem()
    {
        City(); House();
        var map = TileMapManager.Instance;
        var house = Built();
        // The house's own node counts as free when that house is the one asked about, so N(4,4)
        // comes back; with null the search moves on to N(3,4).
        Assert.Equal(N(4, 4), map.GetSuitableNodeAroundTargetNode(N(4, 4), 1, 1, house));
        Assert.Equal(N(3, 4), map.GetSuitableNodeAroundTargetNode(N(4, 4), 1, 1, null));
        // A footprint 2 wide asked for at N(5,5) starts at N(4,5), and one 5 wide fits nowhere
        // open, which gives null.
        Assert.Equal(N(4, 5), map.GetSuitableNodeAroundTargetNode(N(5, 5), 2, 1, null));
        Assert.Null(map.GetSuitableNodeAroundTargetNode(N(4, 4), 5, 1, null));
        Give(102, 1); Give(1, 150);
        Do("call UIBuildingItem#1 OnItemClick", "call PopConfirmBuildMenu OnOkClick");
        var bakery = Built(1);
        Assert.True(N(4, 3).targetBuilding == bakery && N(5, 3).targetBuilding == bakery);
        // Rotating swaps the size to 1 by 2 and moves the start to N(3,3), which frees N(4,3) and
        // N(5,3).
        Ui.RotateBuilding(bakery);
        Assert.Equal(N(3, 3), bakery.data.startNode);
        Assert.Equal((1, 2, true), (bakery.data.hSize, bakery.data.vSize, bakery.data.rotated));
        Assert.True(N(3, 4).targetBuilding == bakery && !N(4, 3).used && !N(5, 3).used);
        // After two more map unlocks and RefreshTile, a 2 by 2 footprint asked for at N(7,7) fits
        // starting at N(6,6).
        Var.AddMapUnlockCount(); Var.AddMapUnlockCount();
        map.RefreshTile();
        Assert.Equal(N(6, 6), map.GetSuitableNodeAroundTargetNode(N(7, 7), 2, 2, null));
    }

    [Fact]
    public void OfflineAndResumedSpeedUpPayCoinRateTimesSeconds()
    {
        City();
        Assert.Null(OfflineManager.Instance.GetItemClaims());
        House();
        var sm = SpeedUpManager.instance;
        var now = DateTime.Now;
        // Saves both times as text relative to now; negative seconds lie in the past.
        void Times(int leave, int end)
        {
            now = DateTime.Now;
            UnityEngine.PlayerPrefs.SetString("leaveSpeedFromTime", now.AddSeconds(leave).ToString());
            UnityEngine.PlayerPrefs.SetString("speedEndTime", now.AddSeconds(end).ToString());
        }
        // Both times are past, so 100 − 40 = 60 s at ten times a third of a coin pays 200 coins,
        // and the rate goes back to 1.
        Times(-100, -40);
        var c = Coins;
        sm.TryResumeSpeedUp();
        Assert.InRange(Coins - c, 199.9f, 200.1f);
        Assert.Equal(1, Rate);
        Times(-100, 125);
        c = Coins;
        sm.TryResumeSpeedUp();
        // 100 s away (101 with the saved text's whole seconds) at ten times a third of a coin.
        Assert.InRange(Coins - c, 333, (101 + (DateTime.Now - now).TotalSeconds) * 10 / 3);
        Assert.Equal(10, Rate);
        Do("call BuildingPanel Hide", "call MainPanel OnSpeedUpClick");
        Assert.Matches(@"^[12]:[0-5]\d$", Ui.speedupPanel.progressSeconds.text);
        // When the leave time is after the end time, nothing is paid.
        Times(130, 125);
        c = Coins;
        sm.TryResumeSpeedUp();
        Assert.Equal(c, Coins);
    }

    [Fact]
    public void BuffBuildingTakesMaterialsOnceAndRaisesIncome()
    {
        City(); House();
        const string mill = "call UIBuildingItem#3 OnItemClick";
        Give(103, 1);
        Do(mill);
        // Without materials, the tip lists what the building needs and shows no video button.
        Assert.True(Shown("建造需要 木材x2、石材x1") && !Ui.tipItem.videoBtn.activeSelf);
        Give(201, 3); Give(202, 2);
        Do(mill, "call PopConfirmBuildMenu OnOkClick");
        // Building takes 2 of item 201 and 1 of item 202, leaving 1 + 2 = 3 of the 5 given.
        Assert.Equal(3, Var.getItemCount(201) + Var.getItemCount(202));
        Do(mill);
        // A second click builds no duplicate.
        Assert.Equal(2, Data.buildingDatas.Count);
        // The mill raises income to 1.5 times, which is a coin add of 0.5.
        Assert.Equal(1.5f, Data.GetBuildingBuffAdded(), 3);
        Assert.Equal(0.5f, Data.GetBuildingCoinAdd(), 3);
        Do("call BuildingPanel Hide");
        Assert.True(Shown("收益加成 x1.5"));
    }
}
