/*
 * Tests the start menu, level play and shared services: launch state, arrow-key painting, level
 * rewards with the video multiplier, the loading panel, the tutorial guide across menu and city,
 * sound, the event dispatcher and the Tenjin instance cache. MenuPlay adds helpers on top of Play.
 * Keys turns letters into arrow-key commands, Since keeps only the output written after a recorded
 * length, and Multiplier reads back the number behind the level-complete multiplier text.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public abstract class MenuPlay : Play
{
    protected const string Next = "call GameplayController didSelectLevelCompletedNext";

    protected void Keys(string arrows)
    {
        // R, L and U map to Right, Left and Up; any other character presses Down.
        foreach (var c in arrows) Do("key " + (c == 'R' ? "Right" : c == 'L' ? "Left" : c == 'U' ? "Up" : "Down") + "Arrow");
    }

    protected static TileController[] Tiles() => Object.FindObjectsOfType<TileController>();

    protected static string Label() => Find<UIGameplay>().levelLabel.text;

    protected string Since(int mark) => output.ToString().Substring(mark);

    protected static int Multiplier()
    {
        var lc = Find<UILevelCompleted>();
        // The two sequences run in parallel: the index of the shown text picks its number.
        return lc.rewardMultiplySequence[System.Array.IndexOf(lc.rewardMultiplyTextSequence, lc.rewardMultiplyText.text)];
    }
}

public class MenuTests : MenuPlay
{
    [Fact]
    public void MenuOpensWithGuideMusicAndAdsThenBlueprintTip()
    {
        // At launch the guide asks for the start button, the city button is hidden, background
        // music plays, and banner, video and full-video loads are logged in that order.
        Assert.Contains("引导：点击开始游戏", output.ToString());
        Assert.False(Find<UIMenu>().cityBtnGroup.activeSelf);
        Assert.True(SoundSingleton.Instance.audio.isPlaying);
        Assert.Equal("New_Background", SoundSingleton.Instance.audio.clip.name);
        Assert.Contains(string.Join(System.Environment.NewLine, "[ad] banner", "[ad] load video", "[ad] load full video"), output.ToString());
        WinLevel();
        // Next after level 1 returns to the menu without starting a level; the city button and the
        // house blueprint tip appear, and the guide moves on to the city.
        Do(Next, "wait 1");
        Assert.True(Find<UIMenu>().cityBtnGroup.activeSelf);
        Assert.True(Shown("解锁新建筑：小屋"));
        Assert.Contains("引导：点击我的家园", output.ToString());
        Assert.Empty(Tiles());
    }

    [Fact]
    public void PlayShowsLevelBackButtonAndTilesWithDrops()
    {
        var menu = Find<UIMenu>();
        // At picture index 1, Play starts nothing. At index 0 it opens level 1, whose four tiles
        // include one at x 3 carrying a visible 木材 drop.
        menu.pictureShow.currentIndex = 1;
        Do("call UIMenu OnPlayClick");
        Assert.Empty(Tiles());
        menu.pictureShow.currentIndex = 0;
        Do("call UIMenu OnPlayClick", "wait 2");
        Assert.Empty(Object.FindObjectsOfType<UIMenu>());
        Assert.Equal("关卡 1", Label());
        Assert.True(Shown("返回"));
        Assert.Equal(4, Tiles().Length);
        var last = Tiles().Single(t => t.x_pos == 3);
        Assert.Equal("木材", last.transform.GetChild(0).name);
        Assert.True(last.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void ArrowsPaintExistingTilesAndPickUpADropOnce()
    {
        // The saved level key picks level 2. From the origin, RRR reaches x 3 and DD reaches z -2,
        // then L and R step back and forth, painting seven distinct tiles. The drop at (3, -2),
        // visited twice, is taken once and scaled to zero.
        PlayerPrefs.SetInt("level", 2);
        Do("call UIMenu OnPlayClick");
        Keys("RRRDDLR");
        Assert.Equal(new Vector3(3, 0, -2), GameplayController.Instance.painter.position);
        Assert.Equal(7, Tiles().Count(t => t.isPainted));
        var drop = Tiles().Single(t => t.x_pos == 3 && t.z_pos == -2).transform.GetChild(0);
        Assert.False(drop.gameObject.activeSelf);
        Assert.Equal(Vector3.zero, drop.localScale);
        Assert.Single(Regex.Matches(output.ToString(), "获取道具:201"));
    }

    [Fact]
    public void WinningGrantsAndListsRewards()
    {
        // Winning level 1 stores level 2 and grants 100 coins, one blueprint 101 and one 木材 201,
        // listed as three reward items.
        WinLevel();
        Assert.Equal(2, Var.getLevel());
        Assert.Equal(100, Var.getCurrency(ItemType.COIN));
        Assert.Equal(1, Var.getItemCount(101));
        Assert.Equal(1, Var.getItemCount(201));
        var items = Object.FindObjectsOfType<UIRewardItem>();
        Assert.Equal(new[] { "金币 x100", "木材 x1", "小屋图纸 x1" }, items.Select(i => i.name + " " + i.count.text));
        var lc = Find<UILevelCompleted>();
        Assert.Contains(lc.rewardMultiplyText.text, lc.rewardMultiplyTextSequence);
        Assert.True(lc.videoBtn.activeSelf);
        Assert.True(lc.removeAdsButton.gameObject.activeSelf);
        Assert.True(Shown("下一关"));
    }

    [Fact]
    public void VideoAddsMultiplierMinusOneThenNextLevelAndSteps()
    {
        WinLevel();
        int m = Multiplier();
        // The video claim multiplies every reward by m, so m − 1 of each is added and logged as
        // extra.
        Do("call UILevelCompleted OnVideoClaimClick", "wait 1");
        Assert.Equal(100 * m, Var.getCurrency(ItemType.COIN));
        Assert.Equal(m, Var.getItemCount(201));
        Assert.Equal(m, Var.getItemCount(101));
        Assert.Contains($"额外获得：金币x{100 * (m - 1)} 木材x{m - 1} 小屋图纸x{m - 1}", output.ToString());
        Assert.Equal("关卡 2", Label());
        Do("call UIMenu OnPlayClick");
        // These moves paint all of level 2 and win it. The multiplier then steps up by one, with 5
        // wrapping to 2.
        Keys("RRRDDLL");
        Assert.Equal(m == 5 ? 2 : m + 1, Multiplier());
    }

    [Fact]
    public void NextStartsTheNextLevelByItself()
    {
        // From level 5, Next starts level 6 at once, with eight tiles and its back button, and
        // logs no further banner.
        PlayerPrefs.SetInt("level", 5);
        WinLevel();
        int mark = output.ToString().Length;
        Do(Next, "wait 1");
        Assert.Equal("关卡 6", Label());
        Assert.Equal(8, Tiles().Length);
        Assert.True(Shown("返回"));
        Assert.Empty(Object.FindObjectsOfType<UILevelCompleted>());
        Assert.DoesNotContain("[ad] banner", Since(mark));
    }

    [Fact]
    public void BackReturnsToTheMenu()
    {
        Do("call UIMenu OnPlayClick", "call UIGameplay OnBackMenuClick", "wait 1");
        Assert.True(Find<UIMenu>().playBtnGroup.activeSelf);
        Assert.Empty(Tiles());
        Assert.False(Shown("返回"));
        Assert.Equal(1, Var.getLevel());
    }

    [Fact]
    public void SkipWallButtonSlidesInAndOut()
    {
        var gp = Find<UIGameplay>();
        var rt = gp.skipWallButton.GetComponent<RectTransform>();
        // Shown, the button sits at x -80. Hidden, it sits at x 200 and is not interactable;
        // showing it again restores interaction.
        Do("call UIGameplay showSkipWallButton");
        Assert.True(gp.skipWallButton.activeSelf);
        Assert.Equal(-80, rt.anchoredPosition.x, 3);
        Do("call UIGameplay hideSkipWallButton");
        Assert.Equal(200, rt.anchoredPosition.x, 3);
        Assert.False(gp.skipWallButton.GetComponent<UnityEngine.UI.Button>().interactable);
        Do("call UIGameplay showSkipWallButton");
        Assert.True(gp.skipWallButton.GetComponent<UnityEngine.UI.Button>().interactable);
    }

    [Fact]
    public void CityClickShowsLoadingProgressThenOpensCity()
    {
        var panel = GameplayController.Instance.loadingPanel;
        Find<UIMenu>().OnCityClick();
        Assert.True(panel.gameObject.activeSelf);
        // Two 0.03 s steps leave the bar between 10% and 90%. One second later the city has
        // replaced the menu, and 加载中 100% was logged.
        Engine.Step(0.03f);
        Engine.Step(0.03f);
        Assert.InRange(panel.progressBar.value, 0.1f, 0.9f);
        Assert.StartsWith("加载中", panel.progressText.text);
        Do("wait 1");
        Assert.NotNull(Object.FindObjectOfType<UICity>());
        Assert.Empty(Object.FindObjectsOfType<UIMenu>());
        Assert.Contains("加载中 100%", output.ToString());
    }

    [Fact]
    public void GuideWalksThroughBothScenesRaisingCityButtons()
    {
        var g = GuideManager.Instance;
        // The container stays at height 250 through the guide steps and drops to 0 once upgrade is
        // pressed at the 强化引导 step, which moves the guide to index 6.
        float Y() => Find<MainPanel>().buttonContainer.localPosition.y;
        Do("call UIMenu OnPlayClick");
        Assert.Equal(GlobalGuideIndex.点击我的家园, g.currentGuideIndex);
        Keys("RRR");
        Do(Next, "wait 1");
        ToCity();
        Assert.Equal(GlobalGuideIndex.点击建造, g.currentGuideIndex);
        Assert.Equal(250, Y());
        Do("call MainPanel OnBuildClick");
        Assert.Equal(GlobalGuideIndex.建造完成, g.currentGuideIndex);
        Do("call UIBuildingItem OnItemClick", "call PopConfirmBuildMenu OnOkClick", "call BuildingPanel Hide");
        Assert.Equal(GlobalGuideIndex.家园开始游戏引导, g.currentGuideIndex);
        Assert.Equal(250, Y());
        Do("call MainPanel OnPaintClick", "wait 1", "call UIGameplay OnBackMenuClick", "wait 1");
        Assert.Equal(GlobalGuideIndex.强化引导, g.currentGuideIndex);
        ToCity();
        var mp = Find<MainPanel>().buttonContainer;
        Assert.Equal(250, mp.localPosition.y);
        Do("call MainPanel OnUpgradeClick");
        Assert.Equal(0, mp.localPosition.y);
        Assert.Equal(6, (int)g.currentGuideIndex);
    }

    [Fact]
    public void SoundPlaysLoopsStopsAndButtonsClick()
    {
        var s = SoundSingleton.Instance;
        // The background loops at volume 0.15. A one-off effect doesn't replace the background
        // clip, and an unknown name plays nothing, so only one play line appears.
        Assert.True(s.audio.loop);
        Assert.Equal(0.15f, s.audio.volume, 3);
        int mark = output.ToString().Length;
        s.playSound("paint_6");
        s.playSound("nope");
        Assert.Equal("New_Background", s.audio.clip.name);
        s.stopSound();
        Assert.Null(s.audio.clip);
        Assert.False(s.audio.isPlaying);
        s.setSoundEnabled(false);
        Assert.False(s.gameObject.activeSelf);
        Assert.False(s.is_soundEnabled());
        s.setSoundEnabled(true);
        Assert.True(s.gameObject.activeSelf);
        Assert.True(s.is_soundEnabled());
        Assert.Single(Regex.Matches(Since(mark), "play "));
        Assert.Contains("[audio] play paint_6", Since(mark));
        Do("call UIMenu OnPlayClick");
        Assert.Contains("[audio] play New_TouchButton", Since(mark));
        // A second SoundSingleton with another clip, once active, must leave the first one's clip
        // and playback unchanged.
        var dup = Kit.Add<SoundSingleton>("SoundSingleton", null, false);
        dup.audio = dup.gameObject.AddComponent<AudioSource>();
        dup.audio.clip = Resources.Load<AudioClip>("City_Background");
        dup.gameObject.SetActive(true);
        Assert.Equal("City_Background", s.audio.clip.name);
        Assert.True(s.audio.isPlaying);
    }

    [Fact]
    public void EventsAddRemoveDispatchAndDuplicatesRunTwice()
    {
        int n = 0;
        System.Action<IEvent> f = e => n++;
        // Dispatching with no listeners does nothing. A listener added twice runs twice, and each
        // removal takes away one copy.
        EventDispatcher.DispatchEvent("menu-test", null);
        EventDispatcher.AddEventListener("menu-test", f);
        EventDispatcher.AddEventListener("menu-test", f);
        EventDispatcher.DispatchEvent("menu-test", null);
        Assert.Equal(2, n);
        EventDispatcher.RemoveEventListener("menu-test", f);
        EventDispatcher.DispatchEvent("menu-test", null);
        Assert.Equal(3, n);
        EventDispatcher.RemoveEventListener("menu-test", f);
        EventDispatcher.DispatchEvent("menu-test", null);
        Assert.Equal(3, n);
        // A listener that removes itself during dispatch must not stop f from running after it.
        System.Action<IEvent> once = null;
        once = e => EventDispatcher.RemoveEventListener("menu-test", once);
        EventDispatcher.AddEventListener("menu-test", once);
        EventDispatcher.AddEventListener("menu-test", f);
        EventDispatcher.DispatchEvent("menu-test", null);
        Assert.Equal(4, n);
        EventDispatcher.RemoveEventListener("menu-test", f);
    }

    [Fact]
    public void TenjinCachesOneInstanceWithAndWithoutSecret()
    {
        // getInstance keeps one instance per key, separate for calls with and without a shared
        // secret; the plain instance has no secret.
        var plain = Tenjin.getInstance("menu-key");
        var secret = Tenjin.getInstance("menu-key", "s");
        Assert.Same(plain, Tenjin.getInstance("menu-key"));
        Assert.Same(secret, Tenjin.getInstance("menu-key", "s"));
        Assert.NotSame(plain, secret);
        Assert.Null(plain.sharedSecret);
        Assert.Equal("s", secret.sharedSecret);
    }
}
