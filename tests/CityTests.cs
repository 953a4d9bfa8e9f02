/*
 * Drives the city-building scene end to end: each test wins level 1, enters the city and then
 * sends command strings to Do (handler calls, screen taps, waits, keys, quit), checking saved
 * CityData, tile nodes, currencies and on-screen texts. CityPlay gathers the shared helpers: City
 * and House set up the starting state, Tap turns a world point into a tap command through the city
 * camera, and LeftAgo rewrites the saved time so that the next entry sees that long away. The last
 * two tests check config tables and small widgets, mostly outside the city flow.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Level 1 won, Next, then the city: 100 coins, blueprint 101, one 木材; builds stay paid (no free rebuild).
public abstract class CityPlay : Play
{
    protected static CityData Data => CityManager.Instance.cityData;
    protected static UICity Ui => UICity.instance;
    protected static float Coins => Var.getCurrency(ItemType.COIN);
    protected static float Rate => SpeedUpManager.instance.speedUpRateValue;
    /// <summary>
    /// Reads the first CoinAddRateBinding found, which shows coins per second with two decimals,
    /// such as 0.33/秒.
    /// </summary>
    protected static string RateText => Find<CoinAddRateBinding>().coinAddRateText.text;
    protected static Node N(int h, int v) => TileMapManager.Instance.nodes[h, v];
    /// <summary>
    /// The building object behind the i-th saved entry; with no argument, the first one, which in
    /// these tests is the house on node (4, 4).
    /// </summary>
    protected static Building Built(int i = 0) => Data.buildingDatas[i].target;
    /// <summary>
    /// A negative n removes items. The tests use id 1 for coins, 2 for diamonds, 101 for the house
    /// blueprint, and 201 and 202 for 木材 and 石材.
    /// </summary>
    protected static void Give(int id, float n) => Var.addItemCount(id, n, default);

    /// <summary>
    /// Ends on the city's main screen with the 100 coins from the level 1 reward. The rate is set
    /// only after ToCity, once Ui is the city's UI; a value of 100, as in the build test, makes the
    /// next build offer the free-building video instead.
    /// </summary>
    protected void City()
    {
        WinLevel();
        Do("call GameplayController didSelectLevelCompletedNext");
        ToCity();
        Ui.buildGroup.continueFreeBuildingRate = -1;
    }

    /// <summary>
    /// Builds the first catalog item, house 1001, on node (4, 4) for 50 coins. This leaves 50 coins
    /// and an income of 0.33 a second, the numbers most expectations start from.
    /// </summary>
    protected void House() => Do("call MainPanel OnBuildClick", "call UIBuildingItem OnItemClick", "call PopConfirmBuildMenu OnOkClick");

    protected static string Tap(Vector3 world)
    {
        // The screen point is truncated to whole pixels for the tap command.
        var p = CityManager.Instance.mainCam.WorldToScreenPoint(world);
        return $"tap {(int)p.x} {(int)p.y}";
    }

    /// <summary>
    /// The tap opens the building's pop-up menu. Its rotate button flips the saved rotated flag
    /// each time, so two calls restore the old orientation.
    /// </summary>
    protected void Rotate() => Do(Tap(Built().transform.position), "call PopBuildingItemPanel OnRotateClick");

    // The city as saved the given seconds ago, set right before the entry that reads it.
    protected static void LeftAgo(int seconds)
    {
        // saveTime holds local-time ticks. LeftAgo(0) makes the time away zero, so the reentry
        // shows no offline panel, while LeftAgo(300) yields about 100 coins for one house.
        var d = CityData.Load();
        d.saveTime = DateTime.Now.AddSeconds(-seconds).Ticks;
        PlayerPrefs.SetString("CityData", JsonUtility.ToJson(d));
    }
}

public class CityTests : CityPlay
{
    [Fact]
    public void CityReopensWithBuildingsTilesMenusAndSpeedUp()
    {
        City(); House();
        // Five diamonds pay for one speed-up, which raises the rate from 1 to 10; the rate must
        // survive leaving and reentering the city.
        Give(2, 5);
        // The wait lets the return to the menu finish, which saves the city before LeftAgo reads
        // it.
        Do("call BuildingPanel Hide", "call MainPanel OnSpeedUpClick", "call SpeedUpPanel OnDiamond", "call SpeedUpPanel Hide", "call UICity OnBackMenuClick", "wait 1");
        LeftAgo(0);
        ToCity();
        Assert.Equal(1001, Built().data.buildingId);
        Assert.Equal(1, CityManager.Instance.GetConfig(1001).buildedNum);
        Assert.True(N(4, 4).used && N(4, 4).targetBuilding == Built());
        // The locked corner (0, 0) shows its unlock marker, while (2, 5) already lies in the open
        // starting area.
        Assert.True(N(0, 0).locked && N(0, 0).tile.unlock.activeSelf && !N(2, 5).locked);
        Assert.False(Ui.offlinePanel.gameObject.activeSelf);
        Assert.True(Ui.mainMenu.gameObject.activeSelf && Ui.buffPanel.gameObject.activeSelf);
        Assert.Equal(10, Rate);
    }

    [Fact]
    public void BuildListsPaysRotatesCancelsAndOffersTheNext()
    {
        City();
        Do("call MainPanel OnBuildClick");
        Assert.False(Ui.mainMenu.gameObject.activeSelf);
        var items = Object.FindObjectsOfType<UIBuildingItem>();
        // Buildable items show their price: 50 for the house and 20 for the ornament. The other
        // two show the level that unlocks them, and the second one also shows its lock icon.
        Assert.Equal(new[] { "50", "通过2关解锁", "20", "通过3关解锁" }, items.Select(i => i.price.text));
        Assert.True(items[1].lockImg.gameObject.activeSelf);
        // Choosing an item places a temporary entry, flagged tmpData, on node (4, 4) with its
        // selection marker. Rotating changes only that entry.
        Do("call UIBuildingItem OnItemClick", "call PopConfirmBuildMenu OnRotateClick");
        Assert.True(Data.buildingDatas[0].tmpData && Data.buildingDatas[0].rotated && N(4, 4).tile.selectedObj.activeSelf);
        // Cancelling removes the temporary entry and frees the node; the rotate press that follows
        // must not bring it back.
        Ui.popConfirmBuildMenu.OnCancelClick();
        Do("call PopConfirmBuildMenu OnRotateClick");
        Assert.Empty(Data.buildingDatas);
        Assert.False(N(4, 4).used || N(4, 4).tile.selectedObj.activeSelf);
        Do("call UIBuildingItem OnItemClick");
        // OK is pressed twice, directly and then through Do, yet only one house may be built and
        // only 50 coins spent.
        Ui.popConfirmBuildMenu.OnOkClick();
        Do("call PopConfirmBuildMenu OnOkClick");
        Assert.Single(Data.buildingDatas);
        Assert.Equal(50, Coins);
        // Each house built raises the price by a quarter: 50 × 1.25 = 62.5.
        Assert.Equal("62.5", items[0].price.text);
        Assert.Equal("0.33/秒", RateText);
        Do("call UIBuildingItem OnItemClick");
        // With 50 coins the 62.5 house can't be paid for, so a tip names the cost and offers a
        // video.
        Assert.True(Shown("建造需要 金币x62.5") && Ui.tipItem.videoBtn.activeSelf);
        Give(1, 100);
        // With the free-building rate at 100, the first OK leaves a temporary entry at index 2.
        // The second OK confirms it through the FreeBuilding video without spending coins.
        BuildingPanel.instance.continueFreeBuildingRate = 100;
        Do("call UIBuildingItem OnItemClick", "call PopConfirmBuildMenu OnOkClick");
        Assert.True(Data.buildingDatas[2].tmpData);
        var c = Coins;
        Do("call PopConfirmBuildMenu OnOkClick");
        Assert.False(Data.buildingDatas[2].tmpData);
        Assert.True(Coins >= c);
        Assert.Contains("[ad] video FreeBuilding", output.ToString());
    }

    [Fact]
    public void HouseEarnsACoinEachCycle()
    {
        City(); House();
        // The house yields one coin per three-second cycle (the 0.33 a second shown). Three
        // seconds therefore lift 50 coins to 51, pop a +1 text and leave the bar partway into the
        // next cycle.
        Do("wait 3");
        Assert.Equal(51, Coins);
        Assert.True(Shown("+1"));
        Assert.InRange(Find<UIBuildingProgress>().slider.value, 0.1f, 0.3f);
    }

    [Fact]
    public void UpgradePaysRaisesLevelGoesFreeAndMaxes()
    {
        City(); House();
        Do("call BuildingPanel Hide", "call MainPanel OnUpgradeClick");
        var u = Find<UIUpgradeItem>();
        // At level 1 the first of three stars is lit, the upgrade costs 30 and the rate is 0.33 a
        // second.
        Assert.Equal(new[] { "等级:1", "30", "0.33/秒" }, new[] { u.level.text, u.price.text, u.cycleCount.text });
        Assert.Equal(new[] { true, false, false }, u.starGroup.stars.Select(s => s.activeSelf));
        // Taking 30 coins leaves 20, short of 30. The upgrade button hides, and a direct press
        // still reaches the handler, which refuses with a tip and a video offer and keeps level 1.
        Give(1, -30);
        Assert.False(u.upgradeBtn.gameObject.activeSelf);
        u.OnUpgradeClick();
        Assert.True(Shown("金币不足!") && Ui.tipItem.videoBtn.activeSelf);
        Assert.Equal(1, Built().data.level);
        // 20 + 30 = 50 coins; one upgrade spends 30, leaving 20, and reaches level 2.
        Give(1, 30);
        Do("call UIUpgradeItem OnUpgradeClick");
        Assert.Equal(2, Built().data.level);
        Assert.Equal(20, Coins);
        // 7230 covers the nine paid upgrades from level 2 to 11, and at least 2700 must remain
        // when level 11 turns on the free-upgrade offer. The step to level 12 then goes through
        // the FreeUpgrade video without spending coins, and the price reads 已满级.
        Give(1, 7230 + 2700);
        for (int i = 0; i < 9; i++) Do("call UIUpgradeItem OnUpgradeClick");
        Assert.Equal(11, Built().data.level);
        Assert.True(u.freeUpgradeGroup.activeSelf && Coins >= 2700);
        var c = Coins;
        Do("call UIUpgradeItem OnUpgradeClick");
        Assert.Contains("[ad] video FreeUpgrade", output.ToString());
        Assert.Equal(12, Built().data.level);
        Assert.True(Coins >= c);
        Assert.Equal("已满级", u.price.text);
    }

    [Fact]
    public void TappedBuildingOffersUpgradeRotateAndRemove()
    {
        City(); House();
        var b = Built();
        // A tap on the building's screen point opens its pop-up menu; the close button hides it
        // again.
        Do("call BuildingPanel Hide", Tap(b.transform.position), "call PopBuildingItemPanel OnCloseClick");
        Assert.False(Ui.popBuildItemMenu.gameObject.activeSelf);
        Do(Tap(b.transform.position), "call PopBuildingItemPanel OnUpgradeClick");
        Assert.True(Ui.upgradeGroup.gameObject.activeSelf);
        Rotate();
        Assert.True(b.data.rotated);
        Assert.False(Ui.popBuildItemMenu.gameObject.activeSelf);
        Do(Tap(b.transform.position));
        // Destroy is pressed directly and then through Do. Afterwards the house is gone, the node
        // is free, and the build count and price are back at 0 and 50.
        Ui.popBuildItemMenu.OnDetroyClick();
        Do("call PopBuildingItemPanel OnDetroyClick");
        Assert.Empty(Data.buildingDatas);
        Assert.False(N(4, 4).used);
        Assert.Equal(50, CityManager.Instance.GetConfig(1001).CurrentPrice);
        Assert.Equal(0, CityManager.Instance.GetConfig(1001).buildedNum);
    }

    [Fact]
    public void LandUnlocksRingByRingAfterMaxLevelAndConsumeChecks()
    {
        City();
        var corner = Tap(N(0, 0).GetNodePosition());
        Do(corner);
        // The first ring costs the single 木材 from the level 1 reward. It opens (1, 1) but not the
        // corner, which lies in the next ring.
        Assert.True(Shown("是否消耗 木材x1 解锁一块新区域？"));
        Do("call ConfirmPanel OnOkClick");
        Assert.Equal(0, Var.getItemCount(201));
        Assert.Equal(1, Var.GetMapUnlockCount());
        Assert.True(!N(1, 1).locked && N(0, 0).locked && Shown("成功解锁新区域！"));
        // The next ring first needs level 3 passed. After Var.LevelUp it asks for two 石材, and
        // calling UnlockNewTiles directly without them unlocks nothing.
        Do(corner);
        Assert.True(Shown("解锁新区域需要通过关卡3"));
        Var.LevelUp();
        Do(corner);
        Assert.True(Shown("解锁该区域需要 石材x2！"));
        TileMapManager.Instance.UnlockNewTiles();
        Assert.Equal(1, Var.GetMapUnlockCount());
        // With two 石材 the confirm opens the corner and spends them. No ring is left after that, so
        // the unlock button reports the map as fully expanded.
        Give(202, 2);
        Do(corner, "call ConfirmPanel OnOkClick");
        Assert.True(!N(0, 0).locked && Var.getItemCount(202) == 0);
        Do("call UICity OnUnlockTileClick");
        Assert.True(Shown("已经扩建到最大啦！"));
    }

    [Fact]
    public void SpeedUpByDiamondsCountsDownMinSecAndEnds()
    {
        City(); House();
        var sp = Ui.speedupPanel;
        // With no diamonds, the diamond button only opens the buy group and the rate stays at 1.
        Do("call BuildingPanel Hide", "call MainPanel OnSpeedUpClick", "call SpeedUpPanel OnDiamond");
        Assert.True(sp.BuyGroup.activeSelf && Rate == 1);
        // Five diamonds buy one minute of tenfold income: the countdown shows 0:59 and the rate
        // goes from 0.33 to 3.33 a second.
        Give(2, 5);
        Do("call SpeedUpPanel OnDiamond");
        Assert.Equal(0, Var.getCurrency(ItemType.DIAMOND));
        Assert.False(sp.BuyGroup.activeSelf);
        Assert.Equal("0:59", sp.progressSeconds.text);
        Assert.Equal("3.33/秒", RateText);
        // After 52 s the countdown reads 0:07 (59 − 52); 8 s more end the boost and restore rate
        // 1.
        Do("wait 52");
        Assert.Equal("0:07", sp.progressSeconds.text);
        Do("wait 8");
        Assert.True(sp.BuyGroup.activeSelf && Rate == 1);
        Assert.Equal("0.33/秒", RateText);
        // A video starts the same tenfold rate without diamonds.
        Do("call SpeedUpPanel OnVideo");
        Assert.Equal(10, Rate);
    }

    [Fact]
    public void OfflineEarningsClaimedByVideoPayThreefold()
    {
        City(); House();
        Do("call BuildingPanel Hide", "call UICity OnBackMenuClick", "wait 1");
        LeftAgo(300);
        ToCity();
        var op = Ui.offlinePanel;
        // 300 s at a third of a coin a second, and what a stalled machine adds.
        int n = int.Parse(op.CountText.text.Substring(1));
        Assert.InRange(n, 100, 110);
        var c = Coins;
        Do("call OfflinePanel OnAdClaimClick");
        // The video claim pays n plus 2n extra, with up to one more coin earned during the step.
        // It then announces the extra, closes the panel and launches five flying coins.
        Assert.InRange(Coins - c, 3 * n, 3 * n + 1);
        Assert.True(Shown("额外获得：金币x" + 2 * n) && !op.gameObject.activeSelf);
        Assert.Equal(5, Object.FindObjectsOfType<FlyCoin>().Length);
    }

    [Fact]
    public void TipVideoGrantsAnHourOfIncome()
    {
        City(); House();
        Do("call UIBuildingItem OnItemClick", "call CityTipsItem OnVideoClick");
        var vr = Ui.videoRewardPanel;
        // One hour of the current income: 3600 s × 1/3 coin = 1200, shown with two decimals.
        Assert.Equal("x1200.00", vr.rewardTxt.text);
        var c = Coins;
        Do("call VideoRewardPanel OnVideoBtnClick");
        Assert.InRange(Coins - c, 1200, 1201);
        Assert.False(vr.gameObject.activeSelf);
    }

    [Fact]
    public void MaterialPanelListsCountsAndGivesTheButtonBack()
    {
        City();
        Give(202, 3);
        Do("call MainPanel OnMaterialClick");
        // While open, the material panel hides its button and lists every material and blueprint,
        // including those held at zero; closing it brings the button back and removes the items.
        Assert.False(Ui.materialBtn.activeSelf);
        Assert.Equal(new[] { "木材 x1", "石材 x3", "小屋图纸 x1", "面包店图纸 x0", "风车图纸 x0" },
            Object.FindObjectsOfType<UIRewardItem>().Select(i => i.name + " " + i.count.text));
        Do("call MaterialPanel OnCloseBtnClick");
        Assert.True(Ui.materialBtn.activeSelf);
        Assert.Empty(Object.FindObjectsOfType<UIRewardItem>());
    }

    [Fact]
    public void CoinRateLabelFollowsUpgradeAndRemove()
    {
        City();
        Assert.Equal("0.00/秒", RateText);
        House();
        var label = Find<CoinAddRateBinding>();
        // The label is hidden during the upgrade and must refresh once shown again; a level 2
        // house earns 0.67 a second, twice the level 1 rate.
        label.gameObject.SetActive(false);
        Do("call BuildingPanel Hide", "call MainPanel OnUpgradeClick", "call UIUpgradeItem OnUpgradeClick");
        label.gameObject.SetActive(true);
        Assert.Equal("0.67/秒", RateText);
        Ui.RemoveBuilding(Built());
        // After RemoveBuilding, the label reaches 0.00 only once this wait has run.
        Do("wait 0.1");
        Assert.Equal("0.00/秒", RateText);
    }

    [Fact]
    public void CityIsSavedBySKeyBackMenuPaintAndQuit()
    {
        City(); House();
        Do("call BuildingPanel Hide");
        Rotate();
        // Key S saves at once. The second rotation is then saved by the back button, and a third
        // by Paint, which also opens level 2.
        Do("key S");
        Assert.True(CityData.Load().buildingDatas[0].rotated);
        Rotate();
        Do("call UICity OnBackMenuClick", "wait 1");
        Assert.False(CityData.Load().buildingDatas[0].rotated);
        Assert.True(Find<UIMenu>().cityBtnGroup.activeSelf);
        ToCity();
        Rotate();
        Do("call MainPanel OnPaintClick", "wait 1");
        Assert.True(CityData.Load().buildingDatas[0].rotated);
        Assert.True(Shown("关卡 2"));
        // Even with five minutes backdated, entering through the menu's city button after playing
        // must show no offline panel.
        LeftAgo(300);
        GameplayController.Instance.ui_Menu.OnCityClick();
        Do("wait 1");
        Assert.False(Ui.offlinePanel.gameObject.activeSelf);
        Do("call MainPanel OnPaintClick", "wait 1", "call UIGameplay OnBackMenuClick", "wait 1");
        Assert.True(Find<UIMenu>().playBtnGroup.activeSelf);
        ToCity();
        Rotate();
        Give(1, 100);
        // Quitting while a new build is only chosen saves the latest rotation but not the
        // temporary building, so after Program.Start the city holds one building.
        Do("call MainPanel OnBuildClick", "call UIBuildingItem OnItemClick", "quit");
        Assert.False(CityData.Load().buildingDatas[0].rotated);
        Program.Start();
        ToCity();
        Assert.Single(Data.buildingDatas);
    }

    [Fact]
    public void TablesGiveItemsLevelsRowsPricesAndTexts()
    {
        Assert.Equal("石材", ItemManager.Instance.GetItem(202).itemName);
        Assert.Null(ItemManager.Instance.GetItem(999));
        var c = new BuildingConfig();
        c.LoadConfig();
        // Building 1002 has three levels and its level 2 upgrade costs 250. Asking for level 9
        // returns the level 3 row.
        Assert.Equal(3, c.GetBuildingConfigById(1002).maxLevel);
        Assert.Equal(250, c.GetUpgradeConfigByIdAndLevel(1002, 2).costPrice);
        Assert.Equal(3, c.GetUpgradeConfigByIdAndLevel(1002, 9).level);
        // 3001 is a buff building with no upgrade rows, so the lookup gives null.
        Assert.Null(c.GetUpgradeConfigByIdAndLevel(3001, 1));
        var house = c.GetBuildingConfigById(1001);
        house.buildedNum = 2;
        // Price after two houses built: 50 × 1.25 × 1.25 = 78.125.
        Assert.Equal(78.125f, house.CurrentPrice);
        Assert.Equal("金币x20", c.GetOrnamentConfigById(2001).GetBuildConsumeDesc());
        var mill = c.GetBuffConfigById(3001);
        Assert.Equal("木材x2、石材x1", mill.GetBuildConsumeDesc());
        // Cost texts pair name and count with x. They are joined by 、 on one line, or by CRLF when
        // true is passed.
        Assert.Equal("木材x2\r\n石材x1", mill.GetBuffBuildConsumeDesc(true));
        Assert.Equal(new[] { 1, 2 }, FileUtils.DeSerialXML<int[]>("<!DOCTYPE x><ArrayOfInt><int>1</int><int>2</int></ArrayOfInt>"));
    }

    [Fact]
    public void WidgetsSwitchStatesScaleFlyAndCutTheHole()
    {
        var toggle = Find<ToggleButtonHelper>();
        toggle.setActiveState(false);
        Assert.True(toggle.inactiveToggle.activeSelf && !toggle.activeToggle.activeSelf);
        var pulse = Find<ScaleLoopAni>();
        (pulse.scaleCurveX, pulse.scaleCurveY) = (new AnimationCurve(new Keyframe(0, 1)), new AnimationCurve());
        Engine.Step();
        Assert.Equal(new Vector3(1.2f, 1, 1), pulse.transform.localScale);
        Assert.Equal(Vector3.zero, Find<StartPositionHelper>().transform.localPosition);
        var m = Find<HoleImage>().GetModifiedMaterial(new Material());
        // The hole's material draws only where the stencil value differs from 1.
        Assert.True(m.stencilID == 1 && m.compareFunction == UnityEngine.Rendering.CompareFunction.NotEqual);
        var hole = Find<Hole>();
        hole.rectTransform.sizeDelta = new Vector2(100, 100);
        // The hole rejects the raycast at (540, 960) and accepts one at the origin; once disabled,
        // it accepts every point.
        Assert.False(hole.IsRaycastLocationValid(new Vector2(540, 960), null));
        Assert.True(hole.IsRaycastLocationValid(Vector2.zero, null));
        hole.enabled = false;
        Assert.True(hole.IsRaycastLocationValid(new Vector2(540, 960), null));
        WinLevel();
        var star = Find<StarScript>();
        star.refreshState(false);
        Assert.True(star.inactiveState.activeSelf && !star.activeState.activeSelf);
        Do("call GameplayController didSelectLevelCompletedNext");
        ToCity();
        Assert.Single(N(4, 4).tile.normal.GetComponent<RandomTileStyle>().styles, g => g.activeSelf);
        // With no random delay on the first coin, both requested coins show within half a second,
        // and all are destroyed three seconds later.
        Find<CoinsFlyManager>().coins[0].DelayRandom = 0;
        CoinsFlyManager.StartPlayFly(2);
        Do("wait 0.5");
        Assert.Equal(2, Object.FindObjectsOfType<FlyCoin>().Count(f => f.renderObj.activeSelf));
        Do("wait 3");
        Assert.Empty(Object.FindObjectsOfType<FlyCoin>());
    }
}
