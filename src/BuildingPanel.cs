/*
 * The build menu. Show fills it with one item per building, ornament and buff config.
 * OnBuildItemClick places a preview of the chosen building near the camera and asks the player to
 * confirm. Only one preview can be pending at a time. Payment is checked on click and again at
 * confirmation, and it is taken only once confirmed; a cancelled preview is removed from the map.
 */
using System;
using UnityEngine;

public class BuildingPanel : BasePanel
{
    public static BuildingPanel instance;
    public int continueFreeBuildingRate = 30;
    public GameObject itemPrefab;
    public Transform itemContainer;
    Building pending;

    void Awake()
    {
        instance = this;
    }

    public override void Show()
    {
        base.Show();
        // Children are removed from the back. Destroy takes effect at the end of the frame.
        for (int i = itemContainer.childCount - 1; i >= 0; i--)
        {
            Destroy(itemContainer.GetChild(i).gameObject);
        }
        BuildingConfig c = CityManager.Instance.buildingConfig;
        // Items are listed in order: buildings, then ornaments, then buffs.
        foreach (var list in new[] { c.buildConfigs, c.ornamentConfigs, c.buffConfigs })
        {
            foreach (var config in list)
            {
                Instantiate(itemPrefab, itemContainer).GetComponent<UIBuildingItem>().Init(config);
            }
        }
    }

    public override void OnHide()
    {
        UICity.instance.ShowMainMenu();
        UICity.instance.ShowBuffPanel();
    }

    bool UsesItems(BuildingBuildConfig c)
    {
        // When a config lists consumed items, they replace the currency price entirely.
        return c.buildConsume != null && c.buildConsume.Count > 0;
    }

    bool CanPay(BuildingBuildConfig c)
    {
        if (UsesItems(c))
        {
            // Every listed item must be held in at least its required count.
            for (int i = 0; i < c.buildConsume.Count; i++)
            {
                if (Var.getItemCount(c.buildConsume[i].itemId) < c.buildConsume[i].count)
                {
                    return false;
                }
            }
            return true;
        }
        return Var.getCurrency(c.currencyType) >= c.CurrentPrice;
    }

    public void OnBuildItemClick(BuildingBuildConfig config, bool free, Action<bool> callback)
    {
        // Ignores clicks while a preview is waiting for confirmation.
        if (pending != null) return;
        if (!free && !CanPay(config))
        {
            UICity.instance.ShowTips("建造需要 " + config.GetBuildConsumeDesc(), !UsesItems(config));
            return;
        }
        CityManager cm = CityManager.Instance;
        TileMapManager map = cm.mapContainer;
        Vector3 p = cm.mainCam.transform.position;
        // The camera's x and z, rounded and clamped onto the map, pick the search centre. An x of
        // 3.5 rounds to 4, because halves round to even.
        int h = Mathf.Clamp(Mathf.RoundToInt(p.x), 0, map.width - 1);
        int v = Mathf.Clamp(Mathf.RoundToInt(p.z), 0, map.height - 1);
        Node center = map.nodes[h, v];
        Node node = map.GetSuitableNodeAroundTargetNode(center, config.hSize, config.vSize, null);
        if (node == null)
        {
            UICity.instance.ShowTips("没有足够的空地，请先扩建！");
            return;
        }
        BuildingData d = new BuildingData();
        d.buildingId = config.buildingId;
        d.hSize = config.hSize;
        d.vSize = config.vSize;
        d.renderReverse = config.renderReverse == 1;
        // Marked tmpData so the preview neither produces nor counts in city totals. CityManager
        // drops it on the next load if it was never confirmed.
        d.tmpData = true;
        d.SetNode(node);
        cm.cityData.buildingDatas.Add(d);
        Building b = cm.CreateBuilding(config, d);
        pending = b;
        // The footprint is marked used right away, so later searches skip the preview's nodes.
        map.SetNodeAndNeighborUsed(node, d.hSize, d.vSize, true);
        UICity.instance.ShowPopConfirmBuildPanel(b, ok =>
        {
            pending = null;
            // Payment is checked again because holdings may change while the confirm menu is open.
            if (!ok || (!free && !CanPay(config)))
            {
                map.RemoveBuilding(b);
                if (callback != null) callback(false);
                return;
            }
            // The price is read before NewBuilding is called, so the charge uses the value from
            // before that call.
            float price = config.CurrentPrice;
            config.NewBuilding();
            if (!free)
            {
                if (UsesItems(config))
                {
                    foreach (var m in config.buildConsume)
                    {
                        Var.ReduceItemCount(m.itemId, m.count);
                    }
                }
                else
                {
                    Var.ReduceCurrency(config.currencyType, price);
                }
            }
            // Cleared before SaveData, so the building is counted and numbered in the save.
            d.tmpData = false;
            map.SetNodeAndNeighborUsed(d.startNode, d.hSize, d.vSize, true);
            if (config.buildingType == BuildingType.Building)
            {
                UIBuildingProgressManager.Instace.AddProgressWidget(b);
            }
            cm.cityData.SaveData();
            UICity.instance.DispantchBuildingConstruct(true);
            UICity.instance.ShowTips(config.buildingName + " 建造完成！");
            if (callback != null) callback(true);
            if (GuideManager.Instance.currentGuideIndex == GlobalGuideIndex.建造完成)
            {
                GuideManager.Instance.HideGuide();
            }
        });
    }
}
