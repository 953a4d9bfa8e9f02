/*
 * Holds the city's building data tables and the lookups and price math that use them.
 * BuildingConfig.LoadConfig reads four XML text assets into arrays of BuildingBuildConfig and
 * BuildingUpgradeConfig. It then finds the highest upgrade level per building id and writes it
 * into the matching buildConfigs entries as maxLevel. BuildingBuildConfig counts how many copies
 * have been built (buildedNum); that count compounds the next price and caps further building.
 * BuildingUpgradeConfig derives its effective cycle time and output at read time from
 * SpeedUpManager and the city's buff multiplier, so those values change as those systems change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

/// <summary>
/// One row of a build table; the same shape is used for regular buildings, ornaments and buff
/// buildings.
/// </summary>
[Serializable]
public class BuildingBuildConfig
{
    [UniName("建筑物编号")]
    public int buildingId;
    [UniName("建筑名")]
    public string buildingName;
    [UniName("旋转背面")]
    public int renderReverse;
    [UniName("类型")]
    public BuildingType buildingType;
    [UniName("对应图纸编号")]
    public int bluePrintId;
    [UniName("货币类型")]
    public ItemType currencyType;
    [UniName("基础建造价格")]
    public float price;
    [UniName("建造下一个的涨幅")]
    public float nextGain;
    /// <summary>
    /// Item cost list; when it is non-empty it replaces the currency price in GetBuildConsumeDesc.
    /// </summary>
    public List<ItemConsumeModel> buildConsume;
    [UniName("建筑收益增幅")]
    public float buffGain;
    [UniName("最大建造数")]
    public int maxBuildCount;
    [NonSerialized]
    public int maxLevel;//从升级表中读取最大等级来修改这里的值
    /// <summary>
    /// Copies built so far: raised by NewBuilding and lowered by UICity.RemoveBuilding. It drives
    /// both CurrentPrice and IsMaxBuildCount.
    /// </summary>
    public int buildedNum;

    [UniName("横向占地格数")]
    public int hSize = 1;
    [UniName("纵向占地格数")]
    public int vSize = 1;

    /// <summary>
    /// 新建建筑物后建造下一个的建造价格变化计算
    /// </summary>
    public void NewBuilding()
    {
        // Only the count changes here; the higher price is derived on each read of CurrentPrice.
        buildedNum++;
    }

    /// <summary>
    /// Compounds the base price once per built copy: price * (1 + nextGain)^buildedNum. For
    /// example, price 100, nextGain 0.1 and buildedNum 2 give 100 * 1.1 * 1.1 = 121. A zero or
    /// negative count leaves the base price.
    /// </summary>
    public float CurrentPrice
    {
        get
        {
            float currentPrice = price;
            for (int i = 0; i < buildedNum; i++)
            {
                currentPrice *= (1 + nextGain);
            }
            return currentPrice;
        }
    }

    public bool Unlocked
    {
        // Types other than Building and Buff are always unlocked; those two need at least one of
        // their blueprint item in the inventory.
        get { return (buildingType != BuildingType.Building && buildingType != BuildingType.Buff) || Var.getItemCount(bluePrintId) > 0 ? true : false; }
    }
    public bool IsMaxBuildCount
    {
        // True once buildedNum reaches maxBuildCount, so a maxBuildCount of 0 is capped from the
        // start.
        get { return buildedNum >= maxBuildCount ? true : false; }
    }


    /// <summary>
    /// Buff types always list their item costs. Other types list item costs when buildConsume is
    /// non-empty, and otherwise show the currency name with CurrentPrice, e.g. "&lt;coin
    /// name&gt;x121".
    /// </summary>
    public string GetBuildConsumeDesc()
    {
        if (buildingType == BuildingType.Buff)
        {
            return GetBuffBuildConsumeDesc();
        }
        else
        {
            if (buildConsume != null && buildConsume.Count > 0)
            {
                return GetBuffBuildConsumeDesc();
            }
            else
            {
                // If currencyType is neither COIN nor DIAMOND, the item lookup below uses id 0.
                int itemId = 0;
                if (currencyType == ItemType.COIN)
                {
                    itemId = ConstGameData.COIN_ITEM_ID;
                }
                else if (currencyType == ItemType.DIAMOND)
                {
                    itemId = ConstGameData.DIAMOND_ITEM_ID;
                }
                return ItemManager.Instance.GetItem(itemId).itemName + "x" + CurrentPrice;
            }
        }
    }

    /// <summary>
    /// Joins entries as "namexcount", separated by "、", or by CRLF when newLine is set; two entries
    /// give "Ax2、Bx5". A null list logs an error and returns empty; an empty list returns empty
    /// with no log.
    /// </summary>
    public string GetBuffBuildConsumeDesc(bool newLine = false)
    {
        if (buildConsume == null)
        {
            Debug.LogError("增益建筑建造消耗为空！");
            return string.Empty;
        }
        string result = string.Empty;
        for (int i = 0; i < buildConsume.Count; i++)
        {
            result += ItemManager.Instance.GetItem(buildConsume[i].itemId).itemName + "x" + buildConsume[i].count;
            if (i != buildConsume.Count - 1)
            {
                result += newLine ? "\r\n" : "、";
            }
        }
        return result;
    }
}
/// <summary>
/// The four tables filled by LoadConfig; the lookups below scan them linearly.
/// </summary>
[Serializable]
public class BuildingConfig
{
    [UniName("建筑物建造表")]
    public BuildingBuildConfig[] buildConfigs;
    [UniName("建筑物升级表")]
    public BuildingUpgradeConfig[] upgradeConfigs;

    [UniName("装饰物建造表")]
    public BuildingBuildConfig[] ornamentConfigs;

    [UniName("增益建筑建造表")]
    public BuildingBuildConfig[] buffConfigs;

    /// <summary>
    /// 提供一个检索函数，建筑编号作为参数，输出BuildingBuildConfig类型的数据；
    /// </summary>
    public BuildingBuildConfig GetBuffConfigById(int index)
    {
        for (int i = 0; i < buffConfigs.Length; i++)
        {
            if (buffConfigs[i].buildingId == index)
                return buffConfigs[i];
        }
        return null;
    }

    /// <summary>
    /// Same first-match linear scan as the buff lookup, over the ornament table.
    /// </summary>
    public BuildingBuildConfig GetOrnamentConfigById(int index)
    {
        for (int i = 0; i < ornamentConfigs.Length; i++)
        {
            if (ornamentConfigs[i].buildingId == index)
                return ornamentConfigs[i];
        }
        return null;
    }
    /// <summary>
    /// 提供一个检索函数，建筑编号作为参数，输出BuildingBuildConfig类型的数据；
    /// </summary>
    public BuildingBuildConfig GetBuildingConfigById(int index)
    {
        for (int i = 0; i < buildConfigs.Length; i++)
        {
            if (buildConfigs[i].buildingId == index)
                return buildConfigs[i];
        }
        return null;
    }

    /// <summary>
    /// Only the first matching entry is updated; an id with no entry in buildConfigs is skipped
    /// without notice.
    /// </summary>
    private void SetBuildingMaxLevel(int index, int maxLevel)
    {
        for (int i = 0; i < buildConfigs.Length; i++)
        {
            if (buildConfigs[i].buildingId == index)
            {
                buildConfigs[i].maxLevel = maxLevel;
                return;
            }
        }
    }

    /// <summary>
    /// Collects every row for the id, then returns the one with the exact level. If no level
    /// matches, it falls back to the last collected row in table order, which is not necessarily
    /// the highest level. For example, rows for id 5 at levels 1, 3, 2 and a request for level 4
    /// return the level 2 row. An unknown id logs an error and returns null.
    /// </summary>
    public BuildingUpgradeConfig GetUpgradeConfigByIdAndLevel(int index, int level)
    {
        List<BuildingUpgradeConfig> temps = new List<BuildingUpgradeConfig>();
        for (int i = 0; i < upgradeConfigs.Length; i++)
        {
            if (upgradeConfigs[i].id == index)
            {
                temps.Add(upgradeConfigs[i]);
            }
        }
        for (int i = 0; i < temps.Count; i++)
        {
            if (temps[i].level == level)
            {
                return temps[i];
            }
        }
        if (temps.Count == 0)
        {
            Debug.LogError(string.Format("升级表中没有id为{0}的任何数据！", index));
            return null;
        }
        Debug.Log(string.Format("升级表中没有id为{0},level为{1}的数据,返回该id最后一个level:{2}", index, level, temps[temps.Count - 1].level));
        return temps[temps.Count - 1];
    }

    /// <summary>
    /// The tables are loaded first because the max-level pass below writes into buildConfigs. For
    /// example, upgrade rows (5,1), (5,3), (5,2) leave maxLevels[5] = 3, which is then set on
    /// building 5.
    /// </summary>
    public void LoadConfig()
    {
        TextAsset ta = Resources.Load<TextAsset>("data/CityBuildingConfig");
        string xmlResult = ta.text;
        buildConfigs = FileUtils.DeSerialXML<BuildingBuildConfig[]>(xmlResult);
        ta = Resources.Load<TextAsset>("data/CityUpgradeConfig");
        xmlResult = ta.text;
        upgradeConfigs = FileUtils.DeSerialXML<BuildingUpgradeConfig[]>(xmlResult);
        ta = Resources.Load<TextAsset>("data/CityOrnamentConfig");
        xmlResult = ta.text;
        ornamentConfigs = FileUtils.DeSerialXML<BuildingBuildConfig[]>(xmlResult);
        ta = Resources.Load<TextAsset>("data/CityBuffConfig");
        xmlResult = ta.text;
        buffConfigs = FileUtils.DeSerialXML<BuildingBuildConfig[]>(xmlResult);
        if (upgradeConfigs != null)
        {
            Dictionary<int, int> maxLevels = new Dictionary<int, int>();
            for (int i = 0,length = upgradeConfigs.Length;i < length; i++)
            {
                if (!maxLevels.ContainsKey(upgradeConfigs[i].id))
                {
                    maxLevels.Add(upgradeConfigs[i].id, upgradeConfigs[i].level);
                }
                else
                {
                    if(maxLevels[upgradeConfigs[i].id] < upgradeConfigs[i].level)
                    {
                        maxLevels[upgradeConfigs[i].id] = upgradeConfigs[i].level;
                    }
                }
            }
            List<int> keys = new List<int>(maxLevels.Keys);
            for (int i = 0; i < keys.Count; i++)
            {
                SetBuildingMaxLevel(keys[i], maxLevels[keys[i]]);

            }
        }
    }
}



/// <summary>
/// An item id and count pair, used as a cost by building construction and by tile unlocks.
/// </summary>
[Serializable]
public class ItemConsumeModel
{
    [UniName("道具编号")]
    public int itemId;
    [UniName("数量")]
    public int count;
}

/// <summary>
/// One level of one building: what the upgrade costs and what the building produces per cycle at
/// that level.
/// </summary>
[Serializable]
public class BuildingUpgradeConfig
{
    [UniName("建筑编号")]
    public int id;
    [UniName("建筑等级")]
    public int level;
    [UniName("建筑星级")]
    public int quality;
    [UniName("消耗类型")]
    public ItemType costType;
    [UniName("消耗数量")]
    public float costPrice;
    //任务生产周期
    [UniName("生产周期(秒)")]
    public float cycleTime;
    [UniName("产出的类型")]
    public ItemType cycleType;
    [UniName("每次周期生产数量")]
    public float cycleCount;

    [UniName("生产周期(秒)")]
    public float realCycleTime
    {
        get { return cycleTime / SpeedUpManager.instance.speedUpRateValue; }
    }

    /// <summary>
    /// Scales per-cycle output by the city's building buff factor; for example, 4 with a factor of
    /// 1.5 gives 6.
    /// </summary>
    public float FinalCycle
    {
        get
        {
            return cycleCount * CityManager.Instance.cityData.GetBuildingBuffAdded();
        }
    }
}

/// <summary>
/// 常量配置
/// </summary>
public class ConstGameData
{
    /*******Configuration***************/
    public const int COIN_ITEM_ID = 1;
    /// <summary>
    /// Item ids of the two currencies; ItemConfig.itemType and GetBuildConsumeDesc compare against
    /// them.
    /// </summary>
    public const int DIAMOND_ITEM_ID = 2;

    #region AssetsPath
    /// <summary>
    /// Asset path prefixes; these are static fields rather than const, so they can be reassigned at
    /// runtime.
    /// </summary>
    public static string BUILDING_PATH = "city/Buildings/Building_";
    public static string BUILDING_IMG_PATH = "city/Buildings/Images/Building_sp_";
    public static string ORNAMENT_PATH = "city/Ornaments/Ornament_";
    public static string ORNAMENT_IMG_PATH = "city/Ornaments/Images/Ornament_sp_";
    public static string BUFF_PATH = "city/Buffs/Buff_";
    public static string BUFF_IMG_PATH = "city/Buffs/Images/Buff_sp_";
    public static string ITEM_PATH = "items/Item_";
    public static string ITEM_IMG_PATH = "items/Images/Item_sp_";
    public static string GUIDE_ITEM_PATH = "tutorial/Guide_";


    #endregion AssetsPath
}
