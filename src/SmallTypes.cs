/*
 * Small shared types: the event contract, item and building enums, and two [Serializable] records
 * for a currency amount and an item reward.
 */
using System;

public interface IEvent
{
    string type { get; }
    UnityEngine.Object sender { get; set; }
}

public enum ItemType { COIN, DIAMOND, ITEM }

public enum BuildingType { Building, Ornament, Buff }

public enum BuildingUpgradeSate { OK, MAX_LEVLE, CURRENCY_NOT_ENOUGH }

[Serializable]
public class CurrencyComb
{
    public ItemType currencyType;
    public float currencyNum;
}

[Serializable]
public class ItemClaim
{
    public int itemId;
    public int count;
}

/// <summary>
/// Order matters: GuideManager saves the step as this enum's int, so reordering shifts saved
/// progress.
/// </summary>
public enum GlobalGuideIndex { 点击开始游戏, 点击我的家园, 点击建造, 建造完成, 家园开始游戏引导, 强化引导 }
