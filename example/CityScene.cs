/*
 * Assembles the city scene in code: a camera, the tile map with its tile template, the city
 * managers, and a canvas holding the currency readouts, every panel of the city UI and a pool of
 * flying coins. Templates are parented under an inactive Prefabs object, so they stay dormant
 * until instantiated. Panels are created inactive, so they start hidden. Each panel is assigned
 * into a UICity field, and its buttons are wired straight to that panel's handlers. Fields that
 * hold the program's own component types are set by hand before Kit.Wire runs, because Wire only
 * fills still-empty fields of plain or engine types.
 */
using UnityEngine;
using UnityEngine.UI;

public static class CityScene
{
    public static void Build()
    {
        var cam = Kit.Add<Camera>("Main Camera");
        // Orthographic size 8 shows 16 world units vertically. The camera sits above the map at x
        // and z 3.5, and BuildingPanel rounds and clamps that position to choose where a new
        // building goes.
        cam.orthographicSize = 8;
        cam.transform.position = new Vector3(3.5f, 10, 3.5f);
        var pre = Kit.Go("Prefabs", null, false).transform;
        // selectedObj and normal are used on the next lines as the child objects that Wire
        // creates, so Wire must run first.
        var tile = Kit.Wire(Kit.Add<Tile>("Tile", pre));
        tile.selectedObj.SetActive(false);
        // RandomTileStyle gets two children of the normal object as its styles.
        tile.normal.AddComponent<RandomTileStyle>().styles = new[] { Kit.Go("grass", tile.normal.transform), Kit.Go("flowers", tile.normal.transform) };
        var map = Kit.Add<TileMapManager>("Map");
        map.tilePrefab = tile;
        var cm = Kit.Add<CityManager>("CityManager");
        cm.mainCam = cam;
        cm.mapContainer = map;
        Kit.Add<MapInputManager>("MapInputManager");
        Kit.Add<SpeedUpManager>("SpeedUpManager");
        Kit.Add<OfflineManager>("OfflineManager");

        var cv = Kit.Canvas().transform;
        var ui = cv.gameObject.AddComponent<UICity>();
        ui.uiCam = cam;
        // coin is kept because every FlyCoin built at the end of Build targets it.
        var coin = Kit.Wire(Kit.Add<CurrencyBinding>("Coin", cv));
        var dia = Kit.Add<CurrencyBinding>("Diamond", cv);
        // The type is set before Wire. The Coin binding keeps its default type.
        dia.type = ItemType.DIAMOND;
        Kit.Wire(dia);
        Kit.Wire(Kit.Add<CoinAddRateBinding>("CoinAddRate", cv));

        var pg = Kit.Add<UIBuildingProgress>("UIBuildingProgress", pre);
        pg.mainCamera = cam;
        pg.worldOffset = new Vector3(0, 0, 0.6f);
        Kit.Wire(pg);
        // The manager receives the progress template as a GameObject, and pg itself stays under
        // the inactive Prefabs object.
        Kit.Add<UIBuildingProgressManager>("UIBuildingProgressManager", cv).progressItemPrefab = pg.gameObject;

        // MainPanel is wired first because the menu buttons go into its buttonContainer, which
        // Wire creates.
        var mp = ui.mainMenu = Kit.Wire(Kit.Add<MainPanel>("MainPanel", cv, false));
        var bc = mp.buttonContainer;
        Kit.Btn("Build", bc, mp.OnBuildClick);
        Kit.Btn("Upgrade", bc, mp.OnUpgradeClick);
        Kit.Btn("SpeedUp", bc, mp.OnSpeedUpClick);
        Kit.Btn("Paint", bc, mp.OnPaintClick);
        ui.materialBtn = Kit.Btn("Material", bc, mp.OnMaterialClick).gameObject;
        Kit.Btn("BackMenu", bc, ui.OnBackMenuClick);
        ui.buffPanel = Kit.Wire(Kit.Add<BuffStatusUI>("BuffStatusUI", cv, false));

        // BuyGroup exists only after Wire, and the video and diamond buttons are parented under
        // it.
        var sp = ui.speedupPanel = Kit.Wire(Kit.Add<SpeedUpPanel>("SpeedUpPanel", cv, false));
        Kit.Btn("Video", sp.BuyGroup.transform, sp.OnVideo);
        Kit.Btn("Diamond", sp.BuyGroup.transform, sp.OnDiamond);
        Kit.Btn("Close", sp.transform, sp.Hide);

        var op = ui.offlinePanel = Kit.Add<OfflinePanel>("OfflinePanel", cv, false);
        // Order matters here. rewardGroup and its itemPrefab are assigned before Wire(rg) and
        // Wire(op), so Wire leaves them alone and only creates the fields that are still empty.
        var rg = op.rewardGroup = Kit.Add<UIRewardGroup>("rewardGroup", op.transform);
        // ri is reused below as the material panel's item template.
        var ri = rg.itemPrefab = Kit.Wire(Kit.Add<UIRewardItem>("UIRewardItem", pre));
        Kit.Wire(rg);
        Kit.Wire(op);
        Kit.Btn("Claim", op.transform, op.OnClaimClick);
        Kit.Btn("AdClaim", op.transform, op.OnAdClaimClick);

        var bi = Kit.Add<UIBuildingItem>("UIBuildingItem", pre);
        // The item template gets an Image so its Button has a graphic to receive clicks. It is
        // wired only when it is handed to the panel.
        bi.gameObject.AddComponent<Image>();
        bi.gameObject.AddComponent<Button>().onClick.AddListener(bi.OnItemClick);
        bi.gameObject.AddComponent<ButtonAudio>();
        var bp = ui.buildGroup = Kit.Add<BuildingPanel>("BuildingPanel", cv, false);
        bp.itemPrefab = Kit.Wire(bi).gameObject;
        Kit.Btn("Close", Kit.Wire(bp).transform, bp.Hide);

        var ui2 = Kit.Add<UIUpgradeItem>("UIUpgradeItem", pre);
        ui2.GetComponent<RectTransform>().sizeDelta = new Vector2(200, 300);
        var sg = ui2.starGroup = Kit.Add<UIStarQualityGroup>("starGroup", ui2.transform);
        // The star group gets three child objects as its stars, in order.
        sg.stars = new[] { Kit.Go("star1", sg.transform), Kit.Go("star2", sg.transform), Kit.Go("star3", sg.transform) };
        ui2.upgradeBtn = Kit.Btn("upgradeBtn", ui2.transform, ui2.OnUpgradeClick);
        var up = ui.upgradeGroup = Kit.Add<UpgradePanel>("UpgradePanel", cv, false);
        up.upgradeItemPrefab = Kit.Wire(ui2).gameObject;
        Kit.Btn("Close", Kit.Wire(up).transform, up.Hide);

        var pb = ui.popBuildItemMenu = Kit.Add<PopBuildingItemPanel>("PopBuildingItemPanel", cv, false);
        pb.upgradeBtn = Kit.Btn("Upgrade", pb.transform, pb.OnUpgradeClick).gameObject;
        Kit.Btn("Rotate", pb.transform, pb.OnRotateClick);
        Kit.Btn("Remove", pb.transform, pb.OnDetroyClick);
        Kit.Btn("Close", pb.transform, pb.OnCloseClick);
        var pc = ui.popConfirmBuildMenu = Kit.Add<PopConfirmBuildMenu>("PopConfirmBuildMenu", cv, false);
        Kit.Btn("OK", pc.transform, pc.OnOkClick);
        Kit.Btn("Cancel", pc.transform, pc.OnCancelClick);
        Kit.Btn("Rotate", pc.transform, pc.OnRotateClick);

        var cp = ui.confirPanel = Kit.Wire(Kit.Add<ConfirmPanel>("ConfirmPanel", cv, false));
        Kit.Btn("OK", cp.transform, cp.OnOkClick);
        Kit.Btn("Cancel", cp.transform, cp.OnCancelClick);
        var tip = ui.tipItem = Kit.Add<CityTipsItem>("CityTipsItem", cv, false);
        tip.videoBtn = Kit.Btn("Video", tip.transform, tip.OnVideoClick).gameObject;
        Kit.Wire(tip);
        var vr = ui.videoRewardPanel = Kit.Wire(Kit.Add<VideoRewardPanel>("VideoRewardPanel", cv, false));
        Kit.Btn("Video", vr.transform, vr.OnVideoBtnClick);
        Kit.Btn("Close", vr.transform, vr.OnCloseBtnClick);
        var mat = ui.materialPanel = Kit.Add<MaterialPanel>("MaterialPanel", cv, false);
        // The material panel gets these five item ids in this order.
        mat.itemIds = new[] { 201, 202, 101, 102, 103 };
        // Reuses the reward item template for material entries.
        mat.matItemPrefab = ri.gameObject;
        Kit.Btn("Close", Kit.Wire(mat).transform, mat.OnCloseBtnClick);

        var fly = Kit.Add<CoinsFlyManager>("CoinsFlyManager", cv);
        // Five coins are pooled inactive under the fly manager, so at most five can fly at once.
        // CoinsFlyManager.StartPlayFly activates them.
        fly.coins = new FlyCoin[5];
        for (int i = 0; i < fly.coins.Length; i++)
        {
            var f = fly.coins[i] = Kit.Add<FlyCoin>("FlyCoin", fly.transform, false);
            f.target = coin.gameObject;
            f.DelayRandom = 0.5f;
            // Wire creates each coin's renderObj, which starts hidden.
            Kit.Wire(f).renderObj.SetActive(false);
        }
    }
}
