/*
 * Shows a tip naming the building that a blueprint unlocks, looking the id up in buildConfigs and
 * then buffConfigs, and activates itself. The config is static, so it loads once and is shared by
 * every instance and scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockBuildingTip : MonoBehaviour
{
    public Text tipText;

    // Loaded on the first show: the tip shows in GameplayScene, where CityManager does not exist.
    static BuildingConfig config;

    public void Show(int blueprintId)
    {
        if (config == null)
        {
            config = new BuildingConfig();
            config.LoadConfig();
        }
        BuildingBuildConfig building = GetConfigByBluePrint(config.buildConfigs, blueprintId);
        if (building == null)
        {
            building = GetConfigByBluePrint(config.buffConfigs, blueprintId);
        }
        // Precondition: the id exists in one of the two arrays, since building is dereferenced
        // here.
        tipText.text = "解锁新建筑：" + building.buildingName + "，快去家园建造吧！";
        Debug.Log(tipText.text);
        gameObject.SetActive(true);
    }

    static BuildingBuildConfig GetConfigByBluePrint(BuildingBuildConfig[] configs, int bluePrintId)
    {
        for (int i = 0; i < configs.Length; i++)
        {
            if (configs[i].bluePrintId == bluePrintId)
            {
                return configs[i];
            }
        }
        return null;
    }
}
