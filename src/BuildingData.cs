/*
 * Saved record of one placed building: its id, level, grid anchor and footprint, plus links to its
 * live Building and start node that are rebuilt after loading. The cost, income and upgrade checks
 * read the live building's upgrade config, so target must be set first.
 */
using System;

[Serializable]
public class BuildingData
{
    public int buildingId;
    public int level = 1;
    public bool tmpData;
    public int serializeIndex;
    public int h;
    public int v;
    public int hSize = 1;
    public int vSize = 1;
    public bool rotated;
    public bool renderReverse;
    /// <summary>
    /// Not saved. CityManager.CreateBuilding sets it again after load.
    /// </summary>
    [NonSerialized]
    public Building target;
    [NonSerialized]
    public Node startNode;

    public void SetNode(Node node)
    {
        // Copies h and v from the node so the anchor survives saving.
        startNode = node;
        h = node.h;
        v = node.v;
    }

    public void Rotate()
    {
        // Swaps the footprint, so a 2 by 1 building becomes 1 by 2.
        int t = hSize;
        hSize = vSize;
        vSize = t;
        rotated = !rotated;
    }

    /// <summary>
    /// The model's yaw: 0 or 180 when unrotated and -90 or 90 when rotated, depending on
    /// renderReverse.
    /// </summary>
    public int Yaw
    {
        get { return rotated ? (renderReverse ? 90 : -90) : (renderReverse ? 180 : 0); }
    }

    public CurrencyComb GetCyclePerSecond()
    {
        BuildingUpgradeConfig u = target.upgradeConfig;
        // Yield per second; for example, 10 coins per 5 s cycle gives 2.
        return new CurrencyComb { currencyType = u.cycleType, currencyNum = u.FinalCycle / u.realCycleTime };
    }

    public CurrencyComb GetUpgradeCost()
    {
        BuildingUpgradeConfig u = target.upgradeConfig;
        return new CurrencyComb { currencyType = u.costType, currencyNum = u.costPrice };
    }

    public BuildingUpgradeSate upgradeState
    {
        get
        {
            // The level check comes first, so at max level the cost is never read.
            if (level >= target.buildingConfig.maxLevel) return BuildingUpgradeSate.MAX_LEVLE;
            CurrencyComb cost = GetUpgradeCost();
            return Var.getCurrency(cost.currencyType) < cost.currencyNum ? BuildingUpgradeSate.CURRENCY_NOT_ENOUGH : BuildingUpgradeSate.OK;
        }
    }

    public bool Upgrade()
    {
        // The cost is deducted only when upgradeState is OK, and the level is raised after that.
        if (upgradeState != BuildingUpgradeSate.OK) return false;
        CurrencyComb cost = GetUpgradeCost();
        Var.ReduceCurrency(cost.currencyType, cost.currencyNum);
        level++;
        UICity.instance.DispantchBuildingUpgrade();
        return true;
    }
}
