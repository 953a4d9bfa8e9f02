/*
 * Assembles the gameplay scene: persistent managers and sound, the GameplayController, and a
 * canvas holding the main menu, the in-level UI and the level-completed screen, which are then
 * handed to the controller. The controller is created before the UI so that its next-level handler
 * can be bound to a button. It is wired last so that its tileContainer exists for the
 * start-position helper. Titled puts a text label on a button or other component.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class GameplayScene
{
    public static void Build()
    {
        Kit.Add<ItemManager>("ItemManager");
        var sound = Kit.Add<SoundSingleton>("SoundSingleton");
        sound.audio = sound.gameObject.AddComponent<AudioSource>();
        // Clips are loaded from Resources by name into this fixed order. A name with no matching
        // asset yields a null entry.
        sound.audioSources = new[] { "New_Background", "New_TouchButton", "New_BuildingComplete", "paint_6", "gem_reward_count" }
            .Select(n => Resources.Load<AudioClip>(n)).ToArray();
        Kit.Add<GuideManager>("GuideManager");
        Kit.Add<DropInGameManager>("DropInGameManager");
        Kit.Add<Camera>("Main Camera");
        var gc = Kit.Add<GameplayController>("GameplayController");
        var ui = Kit.Canvas().transform;

        var menu = Kit.Add<UIMenu>("UIMenu", ui);
        menu.playBtnGroup = Kit.Go("playBtnGroup", menu.transform);
        Titled(Kit.Btn("Play", menu.playBtnGroup.transform, menu.OnPlayClick), "开始游戏");
        menu.cityBtnGroup = Kit.Go("cityBtnGroup", menu.transform);
        Titled(Kit.Btn("City", menu.cityBtnGroup.transform, menu.OnCityClick), "我的家园");
        menu.pictureShow = Kit.Add<MainUIPicShow>("pictureShow", menu.transform);
        menu.unlockBuildingTip = Kit.Wire(Kit.Add<UnlockBuildingTip>("unlockBuildingTip", menu.transform, false));
        // Wire creates menu.settings, which this line and the next one use.
        Kit.Wire(menu).settings.gameObject.AddComponent<ButtonAudio>();
        Kit.Wire(Kit.Add<ToggleButtonHelper>("soundToggle", menu.settings.transform));
        var pulse = menu.playBtnGroup.AddComponent<ScaleLoopAni>();
        pulse.scaleCurveX = pulse.scaleCurveY = AnimationCurve.Linear(0, 0, 1, 1);
        Kit.Add<HoleImage>("GuideMask", Kit.Add<Hole>("GuideHole", ui).transform);

        var gp = Kit.Add<UIGameplay>("UIGameplay", ui);
        // The button is created inactive with no listener. Kit.Add gives it an Image.
        gp.skipWallButton = Titled(Kit.Add<Button>("skipWallButton", gp.transform, false), "跳过").gameObject;
        gp.backBtn = Titled(Kit.Btn("backBtn", gp.transform, gp.OnBackMenuClick), "返回").gameObject;
        gp.backBtn.SetActive(false);
        Kit.Wire(gp);

        var lc = Kit.Add<UILevelCompleted>("UILevelCompleted", ui, false);
        var rg = Kit.Add<UIRewardGroup>("rewardGroup", lc.transform);
        // The reward item template sits under its own inactive Prefabs object inside the reward
        // group.
        rg.itemPrefab = Kit.Wire(Kit.Add<UIRewardItem>("UIRewardItem", Kit.Go("Prefabs", rg.transform, false).transform));
        lc.rewardGroup = Kit.Wire(rg);
        lc.nextButton = Titled(Kit.Btn("nextButton", lc.transform, gc.didSelectLevelCompletedNext), "下一关");
        lc.videoBtn = Kit.Btn("videoBtn", lc.transform, lc.OnVideoClaimClick).gameObject;
        lc.rewardMultiplyText = Kit.Label("rewardMultiplyText", lc.videoBtn.transform);
        // Wire(lc) creates topRibbon and keeps the four fields already assigned above.
        Kit.Wire(Kit.Add<StarScript>("star", Kit.Wire(lc).topRibbon.transform));

        gc.ui_Menu = menu;
        gc.ui_Gameplay = gp;
        gc.ui_LevelCompleted = lc;
        gc.loadingPanel = Kit.Wire(Kit.Add<LoadingPanel>("LoadingPanel", ui, false));
        gc.tipText = Kit.Add<Text>("tipText", ui, false);
        // Wire creates tileContainer and painter, which onLevelStarted fills with tiles and moves.
        // The next line depends on tileContainer existing.
        Kit.Wire(gc);
        Kit.Add<StartPositionHelper>("StartPosition", gc.tileContainer).board = gc.tileContainer.gameObject;
    }

    /// <summary>
    /// Adds a child Text named Text and returns the same component, so the call can sit inline in
    /// an assignment.
    /// </summary>
    static T Titled<T>(T c, string text) where T : Component
    {
        Kit.Label("Text", c.transform, text);
        return c;
    }
}
