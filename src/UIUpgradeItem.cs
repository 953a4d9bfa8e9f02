/*
 * Shows one building's upgrade row and performs the upgrade. Init fills the name, stars and icon
 * from the BuildingData. UpdateUI reruns on currency change events and shows the output per
 * second, the level and a button chosen by upgradeState. A paid upgrade goes through data.Upgrade,
 * a free one through a video and a direct level increase. Both end in DoUpgrade, which counts
 * upgrades and arms the free offer after freeUpgradeClickCount of them.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIUpgradeItem : MonoBehaviour
{
    public int index;
    [UniName("建筑Icon")]
    public Image icon;
    [UniName("升级消耗")]
    public Text price;
    [UniName("建筑名")]
    public Text buildingName;
    [UniName("建筑等级")]
    public Text level;
    [UniName("产量")]
    public Text cycleCount;
    [UniName("星级品质")]
    public UIStarQualityGroup starGroup;
    [UniName("升级进度")]
    public Image upgradeProgress;
    [UniName("升级按钮")]
    public Button upgradeBtn;
    public Button disableUpgradeBtn;
    [UniName("免费升级提示")]
    public GameObject freeUpgradeGroup;

    [UniName("升级x次后免费升级")]
    public int freeUpgradeClickCount = 10;

    /// <summary>
    /// These are fields of this component, so a fresh instance starts with no free offer and a
    /// count of zero.
    /// </summary>
    bool isFree;
    int upgradeNum;

    BuildingData data;
    public void Clear()
    {
        icon.sprite = null;
        icon.overrideSprite = null;
        data = null;
    }

    private void OnEnable()
    {
        EventDispatcher.AddEventListener(CurrencyChangeEvent.EVENT_NAME, UpdateUI);
    }

    private void OnDisable()
    {
        EventDispatcher.RemoveEventListener(CurrencyChangeEvent.EVENT_NAME, UpdateUI);
    }

    public void Init(BuildingData _data)
    {
        data = _data;
        buildingName.text = data.target.buildingConfig.buildingName;
        starGroup.SetQuality(data.target.upgradeConfig.quality);
        icon.overrideSprite = Resources.Load<Sprite>(ConstGameData.BUILDING_IMG_PATH + data.buildingId);
        level.text = "";
        cycleCount.text = "";
        UpdateUI();
    }

    void SetUpgradeFree()
    {
        upgradeNum = 0;
        isFree = true;
        SDKManager.Instance.AnalyticVideoEntry("FreeUpgrade");
    }
    public void OnUpgradeClick()
    {
        if (isFree)
        {
            SDKManager.Instance.ShowVideo(() =>
            {
                // The free path raises the level directly and announces the upgrade itself instead
                // of calling data.Upgrade.
                data.level +=1;
                UICity.instance.DispantchBuildingUpgrade();
                isFree = false;
                DoUpgrade();
            }, "FreeUpgrade");
        }
        else
        {
            // A false result from data.Upgrade is reported to the player as a lack of gold.
            if (data.Upgrade())
            {
                DoUpgrade();
            }
            else
            {
                Debug.Log("货币不足，升级失败！");
                UICity.instance.ShowTips("金币不足!", true);
            }
        }
       
    }

     void DoUpgrade()
    {
        data.target.Upgrade();
        CityManager.Instance.MoveCameraToTargetPos(data.target.transform.position);
        if(SoundSingleton.Instance != null)
        SoundSingleton.Instance.playSound("gem_reward_count", false, 10f);
        upgradeNum++;
        // SetUpgradeFree resets the count to 0, and the free upgrade's own DoUpgrade then makes it
        // 1. With the default of 10, the next offer comes after 9 paid upgrades.
        if (upgradeNum >= freeUpgradeClickCount)
        {
            SetUpgradeFree();
        }
        UpdateUI();
    }

    public void UpdateUI(IEvent e=null)
    {
        CurrencyComb cycle = data.GetCyclePerSecond();
        // Output per second is shown with two decimals; for example, 1.5 shows as 1.50.
        cycleCount.text = cycle.currencyNum.ToString("f2") + "/秒";
        level.text = "等级:" + data.level;
        switch (data.upgradeState)
        {
            case BuildingUpgradeSate.OK:
                upgradeBtn.gameObject.SetActive(true);
                disableUpgradeBtn.gameObject.SetActive(false);
                price.text = data.GetUpgradeCost().currencyNum.ToString();
                freeUpgradeGroup.SetActive(isFree);
                break;
            case BuildingUpgradeSate.MAX_LEVLE:
                upgradeBtn.gameObject.SetActive(false);
                disableUpgradeBtn.gameObject.SetActive(true);
                freeUpgradeGroup.SetActive(false);
                // At max level any pending free offer is dropped.
                isFree = false;
                price.text = "已满级";
                break;
            case BuildingUpgradeSate.CURRENCY_NOT_ENOUGH:
                upgradeBtn.gameObject.SetActive(false);
                disableUpgradeBtn.gameObject.SetActive(true);
                price.text = data.GetUpgradeCost().currencyNum.ToString();
                break;
        }
    }
}
