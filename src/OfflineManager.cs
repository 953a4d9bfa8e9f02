/*
 * Turns time away into a coin reward: the seconds from saveTime (read as DateTime ticks) to now,
 * times GetBuildingCoinAdd, truncated. For example, 3600 s at 0.5 gives 1800 coins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OfflineManager : MonoBehaviour
{
    public static OfflineManager Instance;

    void Awake()
    {
        Instance = this;
    }

    public List<ItemClaim> GetItemClaims()
    {
        CityData data = CityManager.Instance.cityData;
        // With no save yet, or nothing earned, the result is null rather than an empty list.
        if (data.saveTime <= 0) return null;
        int count = (int)((DateTime.Now - new DateTime(data.saveTime)).TotalSeconds * data.GetBuildingCoinAdd());
        if (count <= 0) return null;
        return new List<ItemClaim> { new ItemClaim { itemId = ConstGameData.COIN_ITEM_ID, count = count } };
    }
}
