/*
 * Runs one placed building's production. Upgrade loads the upgrade config for the current level,
 * and Update pays out the yield each cycle and reports progress to the progress widgets.
 */
using UnityEngine;

public class Building : MonoBehaviour
{
    public BuildingBuildConfig buildingConfig;
    public BuildingUpgradeConfig upgradeConfig;
    public BuildingData data;
    public Transform modelContainer;
    float timer;

    public void Upgrade()
    {
        // Only Building types get an upgrade config. Ornaments and buffs keep null, so Update does
        // nothing for them.
        if (buildingConfig.buildingType == BuildingType.Building)
            upgradeConfig = CityManager.Instance.buildingConfig.GetUpgradeConfigByIdAndLevel(data.buildingId, data.level);
    }

    void Update()
    {
        // Previews marked tmpData never produce.
        if (upgradeConfig == null || data.tmpData) return;
        float cycle = upgradeConfig.realCycleTime;
        timer += Time.deltaTime;
        if (timer >= cycle)
        {
            // The timer resets to 0 rather than dropping by one cycle, so any time past the cycle
            // is lost.
            timer = 0;
            float count = upgradeConfig.FinalCycle;
            Var.addCurrency(upgradeConfig.cycleType, count, Umeng.GA.BonusSource.建筑收益);
            UIBuildingProgressManager.Instace.ProductComplete(this, count);
        }
        // Reports the fraction of the cycle; for example, 2.5 s into a 5 s cycle reports 0.5.
        UIBuildingProgressManager.Instace.UpdateWidgetProgress(this, timer / cycle);
    }
}
