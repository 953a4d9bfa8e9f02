using System;
using UnityEngine;
using UnityEngine.UI;

public class UnlockBuildingTip : MonoBehaviour
{
    public Text tipText;

    public void Show(int blueprintId)
    {
        var config = new BuildingConfig();
        config.LoadConfig();
        var building = Array.Find(config.buildConfigs, c => c.bluePrintId == blueprintId) ?? Array.Find(config.buffConfigs, c => c.bluePrintId == blueprintId);
        tipText.text = "解锁新建筑：" + building.buildingName + "，快去家园建造吧！";
        Debug.Log(tipText.text);
        gameObject.SetActive(true);
    }
}
