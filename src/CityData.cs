/*
 * Saved state of the city: the list of building records and the time of the last save, stored as
 * JSON in PlayerPrefs. Totals and numbering skip preview records and records without a live
 * building.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CityData
{
    const string KEY = "CityData";
    public List<BuildingData> buildingDatas = new List<BuildingData>();
    public long saveTime;

    bool Counts(BuildingData d, BuildingType type)
    {
        return !d.tmpData && d.target != null && d.target.buildingConfig.buildingType == type;
    }

    public float GetBuildingCoinAdd()
    {
        float result = 0;
        foreach (var d in buildingDatas)
        {
            if (!Counts(d, BuildingType.Building)) continue;
            CurrencyComb c = d.GetCyclePerSecond();
            if (c.currencyType == ItemType.COIN) result += c.currencyNum;
        }
        return result;
    }

    public float GetBuildingBuffAdded()
    {
        // Starts at 1 and adds each buff's gain; for example, two buffs of 0.2 give 1.4.
        float result = 1;
        foreach (var d in buildingDatas)
        {
            if (Counts(d, BuildingType.Buff))
            {
                result += d.target.buildingConfig.buffGain;
            }
        }
        return result;
    }

    public void SaveData()
    {
        // Confirmed Building records are numbered 0, 1, 2 and so on in list order. Other records
        // keep their old index.
        int index = 0;
        foreach (var d in buildingDatas)
        {
            if (Counts(d, BuildingType.Building))
            {
                d.serializeIndex = index;
                index++;
            }
        }
        // Stores the local time in ticks.
        saveTime = DateTime.Now.Ticks;
        PlayerPrefs.SetString(KEY, JsonUtility.ToJson(this));
        PlayerPrefs.Save();
    }

    public static CityData Load()
    {
        string json = PlayerPrefs.GetString(KEY, "");
        // With no save yet, the city starts empty.
        return string.IsNullOrEmpty(json) ? new CityData() : JsonUtility.FromJson<CityData>(json);
    }
}
