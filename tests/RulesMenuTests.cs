/*
 * Checks menu-side rules through the MenuPlay helpers: currency change events, blueprints
 * announced once, level drops, when a level counts as won, the video reward and the currency
 * label's abbreviations. Tests call Var and the managers directly, and use Do and Keys to play
 * levels 1 and 2.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Src = Umeng.GA.BonusSource;

public class RulesMenuTests : MenuPlay
{
    [Fact]
    public void CountChangesDispatchTypeAndNewTotal()
    {
        var seen = new List<string>();
        // Records the type and new total of each event; the listener is removed in finally so
        // later tests don't see it.
        System.Action<IEvent> f = e => { var c = (CurrencyChangeEvent)e; seen.Add(c.currencyType + "=" + c.value); };
        EventDispatcher.AddEventListener(CurrencyChangeEvent.EVENT_NAME, f);
        try
        {
            Var.addItemCount(1, 5, Src.关卡产出);
            Var.ReduceItemCount(1, 2);
            Var.addCurrency(ItemType.DIAMOND, 4, Src.关卡产出);
            // With multiplier 3, the 2 of item 201 become 6, shown as ITEM=6, and 10 coins become
            // 30 on top of 3, giving COIN=33.
            Var.AddClaimItems(new List<ItemClaim> { new ItemClaim { itemId = 201, count = 2 }, new ItemClaim { itemId = 1, count = 10 } }, Src.关卡产出, 3);
        }
        finally { EventDispatcher.RemoveEventListener(CurrencyChangeEvent.EVENT_NAME, f); }
        Assert.Equal(new[] { "COIN=5", "COIN=3", "DIAMOND=4", "ITEM=6", "COIN=33" }, seen);
        Assert.Equal(33, Var.getCurrency(ItemType.COIN));
        // Diamonds are counted as item 2.
        Assert.Equal(4, Var.getItemCount(2));
    }

    [Fact]
    public void EachOwnedBlueprintIsAnnouncedOnce()
    {
        // Returns the lowest owned blueprint not yet announced, then 0; item 201 is never
        // returned.
        Assert.Equal(0, Var.IsGetNewBluePrint());
        Var.addItemCount(201, 1, Src.关卡产出);
        Var.addItemCount(103, 1, Src.关卡产出);
        Var.addItemCount(101, 1, Src.关卡产出);
        Assert.Equal(101, Var.IsGetNewBluePrint());
        Assert.Equal(103, Var.IsGetNewBluePrint());
        // Owning more of an already announced blueprint does not announce it again.
        Var.addItemCount(101, 1, Src.关卡产出);
        Assert.Equal(0, Var.IsGetNewBluePrint());
    }

    [Fact]
    public void DropsGiveUnownedBlueprintsAndTableCoins()
    {
        var d = DropInGameManager.Instance;
        // Level 1 drops blueprint 101 only while it is unowned; levels 4 and 9 drop no blueprint,
        // and level 9 drops 250 coins.
        Assert.Equal(101, d.CanDropBluePrint(1));
        Assert.Equal(0, d.CanDropBluePrint(4));
        Assert.Equal(0, d.CanDropBluePrint(9));
        Assert.Equal(250, d.GetDropCoinCount(9));
        Var.addItemCount(101, 1, Src.关卡产出);
        Assert.Equal(0, d.CanDropBluePrint(1));
        // Winning level 1 does not add a second blueprint 101 and shows two reward items.
        WinLevel();
        Assert.Equal(1, Var.getItemCount(101));
        Assert.Equal(2, Object.FindObjectsOfType<UIRewardItem>().Length);
    }

    [Fact]
    public void WinOnlyWhenAllPaintedAndMissingTilesBlock()
    {
        Do("call UIMenu OnPlayClick");
        // L, U and D lead onto missing tiles, so the painter stays at the origin.
        Keys("LUD");
        Assert.Equal(Vector3.zero, GameplayController.Instance.painter.position);
        // RRLR paints three tiles, and while one tile is unpainted there is no win and no coins.
        Keys("RRLR");
        Assert.Equal(3, Tiles().Count(t => t.isPainted));
        Assert.Equal(1, Var.getLevel());
        Assert.Equal(0, Var.getCurrency(ItemType.COIN));
        Assert.Empty(Object.FindObjectsOfType<UILevelCompleted>());
        // With no-ads bought, the completed screen hides its remove-ads button; the flag is reset
        // in finally.
        Purchaser.noAdsPurchased = true;
        try { Keys("R"); }
        finally { Purchaser.noAdsPurchased = false; }
        Assert.Equal(2, Var.getLevel());
        Assert.False(Find<UILevelCompleted>().removeAdsButton.gameObject.activeSelf);
    }

    [Fact]
    public void VideoPaysOnceAndNotAfterNext()
    {
        WinLevel();
        var lc = Find<UILevelCompleted>();
        // The video claim pays 100 times Multiplier() once, and a second click adds nothing.
        int m = Multiplier();
        lc.OnVideoClaimClick();
        lc.OnVideoClaimClick();
        Assert.Equal(100 * m, Var.getCurrency(ItemType.COIN));
        Do("wait 1", "call UIMenu OnPlayClick");
        Keys("RRRDDLL");
        lc = Find<UILevelCompleted>();
        // Pressing next before the video claim means level 2 adds only its 150 coins.
        lc.nextButton.onClick.Invoke();
        lc.OnVideoClaimClick();
        Do("wait 1");
        Assert.Equal(100 * m + 150, Var.getCurrency(ItemType.COIN));
    }

    [Fact]
    public void CurrencyLabelAbbreviatesKAndM()
    {
        // On a first run the guide hides the city button.
        Find<UIMenu>().OnCityClick();
        Do("wait 1");
        var coin = Object.FindObjectsOfType<CurrencyBinding>().Single(b => b.type == ItemType.COIN);
        Var.addCurrency(ItemType.COIN, 100000, Src.关卡产出);
        // 100000 shows in full, 100000000 shows as 100000K, and 250000000 shows as 250M.
        Assert.Equal("100000", coin.currencyLabel.text);
        Var.addCurrency(ItemType.COIN, 99900000, Src.关卡产出);
        Assert.Equal("100000K", coin.currencyLabel.text);
        // The label catches up when it is shown again, even though the change came while it was
        // hidden.
        coin.gameObject.SetActive(false);
        Var.addCurrency(ItemType.COIN, 150000000, Src.关卡产出);
        coin.gameObject.SetActive(true);
        Assert.Equal("250M", coin.currencyLabel.text);
        Var.addCurrency(ItemType.DIAMOND, 7, Src.关卡产出);
        Assert.Equal("7", Object.FindObjectsOfType<CurrencyBinding>().Single(b => b.type == ItemType.DIAMOND).currencyLabel.text);
    }
}
