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
        sound.audioSources = new[] { "New_Background", "New_TouchButton", "New_BuildingComplete", "paint_6", "gem_reward_count" }
            .Select(n => Resources.Load<AudioClip>(n)).ToArray();
        Kit.Add<GuideManager>("GuideManager");
        Kit.Add<DropInGameManager>("DropInGameManager");
        Kit.Add<Camera>("Main Camera");
        var gc = Kit.Add<GameplayController>("GameplayController");
        var ui = Kit.Canvas().transform;

        var menu = Kit.Add<UIMenu>("UIMenu", ui);
        menu.playBtnGroup = Kit.Go("playBtnGroup", menu.transform);
        Click(Kit.Btn("Play", menu.playBtnGroup.transform, menu.OnPlayClick), "开始游戏");
        menu.cityBtnGroup = Kit.Go("cityBtnGroup", menu.transform);
        Click(Kit.Btn("City", menu.cityBtnGroup.transform, menu.OnCityClick), "我的家园");
        menu.pictureShow = Kit.Add<MainUIPicShow>("pictureShow", menu.transform);
        menu.unlockBuildingTip = Kit.Wire(Kit.Add<UnlockBuildingTip>("unlockBuildingTip", menu.transform, false));
        Click(Kit.Wire(menu).settings);

        var gp = Kit.Add<UIGameplay>("UIGameplay", ui);
        gp.skipWallButton = Kit.Add<Button>("skipWallButton", gp.transform, false).gameObject;
        gp.backBtn = Click(Kit.Btn("backBtn", gp.transform, gp.OnBackMenuClick), "返回").gameObject;
        gp.backBtn.SetActive(false);
        Kit.Wire(gp);

        var lc = Kit.Add<UILevelCompleted>("UILevelCompleted", ui, false);
        var rg = Kit.Add<UIRewardGroup>("rewardGroup", lc.transform);
        rg.itemPrefab = Kit.Wire(Kit.Add<UIRewardItem>("UIRewardItem", Kit.Go("Prefabs", rg.transform, false).transform));
        lc.rewardGroup = Kit.Wire(rg);
        lc.nextButton = Click(Kit.Btn("nextButton", lc.transform, gc.didSelectLevelCompletedNext), "下一关");
        lc.videoBtn = Click(Kit.Btn("videoBtn", lc.transform, lc.OnVideoClaimClick)).gameObject;
        lc.rewardMultiplyText = Kit.Label("rewardMultiplyText", lc.videoBtn.transform);
        Kit.Wire(lc);

        gc.ui_Menu = menu;
        gc.ui_Gameplay = gp;
        gc.ui_LevelCompleted = lc;
        gc.loadingPanel = Kit.Wire(Kit.Add<LoadingPanel>("LoadingPanel", ui, false));
        gc.tipText = Kit.Add<Text>("tipText", ui, false);
        Kit.Wire(gc);
    }

    static T Click<T>(T c, string text = null) where T : Component
    {
        c.gameObject.AddComponent<ButtonAudio>();
        if (text != null) Kit.Label("Text", c.transform, text);
        return c;
    }
}
