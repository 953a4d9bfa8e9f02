/*
 * Lists one upgrade entry per building in the city, skipping ornaments, buff buildings and
 * buildings flagged tmpData. ShowWithBuilding shows the panel and rebuilds the list, optionally
 * scrolling to a building, and Show does the same with no target. Hide tears the entries down and
 * brings back the main menu and buff panel. The items list owns the spawned entries, so each
 * rebuild and each hide clears it first.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using CoinPlayerPlugin;
using DG.Tweening;

public class UpgradePanel : BasePanel
{
    public GameObject upgradeItemPrefab;

    public Transform itemContainer;

    public ScrollRect scrollRect;
    
    List<UIUpgradeItem> items = new List<UIUpgradeItem>();

    public void ShowWithBuilding(Building building)
    {
        base.Show();
        RefreshBuildList(building);
    }

    public override void Show()
    {
        ShowWithBuilding(null);
    }

    public override void Hide()
    {
        base.Hide();
        RemoveAllListViewChild();
        UICity.instance.ShowMainMenu();
        UICity.instance.ShowBuffPanel();
    }

    void RefreshBuildList(Building building=null)
    {
        // Clearing first keeps repeated shows from stacking duplicate entries.
        RemoveAllListViewChild();
        int count = CityManager.Instance.cityData.buildingDatas.Count;
        UIUpgradeItem upgradeItem = null;
        BuildingData buildingData = null;
        for (int i = 0; i < count; i++)
        {
            buildingData = CityManager.Instance.cityData.buildingDatas[i];
            if (buildingData.target.buildingConfig.buildingType != BuildingType.Ornament 
                && buildingData.target.buildingConfig.buildingType != BuildingType.Buff && !buildingData.tmpData)
            {
                GameObject obj = GameObject.Instantiate(upgradeItemPrefab);
                obj.transform.parent = itemContainer;
                obj.transform.localScale = Vector3.one;
                upgradeItem = obj.GetComponent<UIUpgradeItem>();
                // index is the building's position in buildingDatas, not in this list, since
                // skipped buildings still advance i.
                upgradeItem.index = i;
                upgradeItem.Init(buildingData);
                items.Add(upgradeItem);
            }
        }

        if (building != null)
        {
            // Shifts the container left by one entry width plus 30 per serializeIndex. For
            // example, a width of 200 and an index of 3 give x = -690.
            itemContainer.localPosition = new Vector3(-(upgradeItemPrefab.GetComponent<RectTransform>().sizeDelta.x + 30) * building.data.serializeIndex, 
                itemContainer.localPosition.y, itemContainer.localPosition.z);
        }
    }

    void RemoveAllListViewChild()
    {
        int totalCount = items.Count;
        for (int i = 0; i < totalCount; i++)
        {
            // Always takes the head entry, because RemoveAt(0) shifts the rest down; the loop runs
            // once per entry counted at the start.
            items[0].Clear();
            Destroy(items[0].gameObject);
            items.RemoveAt(0);
        }
        items.Clear();
    }
}
