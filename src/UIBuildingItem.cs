/*
 * Renders one entry of the build list and starts a build when tapped. Init loads the icon for the
 * building, ornament or buff type. UpdateUI reruns on every currency change event while the entry
 * is enabled and sets the price or unlock hint and the button state. A tap either shows a video
 * first (free entry) or goes straight to the build group, handing over TryRebuild. After a
 * successful build, TryRebuild may roll a new free chance and open the next build right away.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

public class UIBuildingItem : MonoBehaviour
{
    public Image icon;
    public Text price;
    public Image lockImg;
    public Text nameTxt;
    public Image currencyIcon;
    public GameObject freeGroup;
    public bool isFree;
    private BuildingBuildConfig config;
    private Button thisBtn;

    private void OnEnable()
    {
        EventDispatcher.AddEventListener(CurrencyChangeEvent.EVENT_NAME, UpdateUI);
    }

    private void OnDisable()
    {
        EventDispatcher.RemoveEventListener(CurrencyChangeEvent.EVENT_NAME, UpdateUI);
    }

    public  void Clear()
    {
        config = null;
        icon.sprite = null;
        icon.overrideSprite = null;
    }

    public void Init(BuildingBuildConfig _config)
    {
        config = _config;

        thisBtn = GetComponent<Button>();
        
        if (config.buildingType == BuildingType.Building)
        {
            icon.overrideSprite = Resources.Load<Sprite>(ConstGameData.BUILDING_IMG_PATH + config.buildingId);
        }
        else if (config.buildingType == BuildingType.Ornament)
        {
            icon.overrideSprite = Resources.Load<Sprite>(ConstGameData.ORNAMENT_IMG_PATH + config.buildingId);
        }
        else if (config.buildingType == BuildingType.Buff)
        {
            currencyIcon.gameObject.SetActive(false);
            icon.overrideSprite = Resources.Load<Sprite>(ConstGameData.BUFF_IMG_PATH + config.buildingId);
        }
        UpdateUI();

        if (isFree)
        {
            SDKManager.Instance.AnalyticVideoEntry("FreeBuilding");
        }
    }

    public void UpdateUI(IEvent e = null)
    {

        bool isUnlocked =  config.Unlocked;
        bool isEnoughCurrency =  true;
        // Only buffs have a build cap; other types never count as capped.
        bool maxBuildCount = config.buildingType == BuildingType.Buff ? config.IsMaxBuildCount : false;
        // isEnoughCurrency is fixed to true, so the button depends only on the unlock state and
        // the buff cap.
        thisBtn.interactable = isUnlocked && isEnoughCurrency && !maxBuildCount;
        if (config.buildingType == BuildingType.Buff)
        {
            price.text = config.GetBuffBuildConsumeDesc(true);
        }
        else
        {
            price.text = config.CurrentPrice.ToString();
        }

        if (!isUnlocked)
        {
            int level = -1;
            // The loop keeps the last matching drop entry; with no match, level stays -1 and the
            // hint text leaves the number out.
            foreach (var item in DropInGameManager.Instance.levelDrop)
            {
                if(item.itemId == config.bluePrintId)
                {
                    level = item.levelId;
                }
            }

            price.text = "通过"+(level == -1 ? "":$"{level}" )+"关解锁";
        }

        currencyIcon.gameObject.SetActive(isUnlocked && config.buildingType == BuildingType.Building);
        nameTxt.text = config.buildingName;
        lockImg.gameObject.SetActive(!isUnlocked);
        price.gameObject.SetActive(!isFree);
        currencyIcon.gameObject.SetActive(!isFree);
        freeGroup.SetActive(isFree);
    }

    public void OnItemClick()
    {
        if (isFree)
        {
            SDKManager.Instance.ShowVideo(() =>
            {
                UICity.instance.buildGroup.OnBuildItemClick(config, true, TryRebuild);
                isFree = false;
            }, "FreeBuilding");
        }
        else
        {
            UICity.instance.buildGroup.OnBuildItemClick(config, false, TryRebuild);
        }
    }
    void TryRebuild(bool success)
    {
        // The coroutine runs on UICity, so it is tied to that object's lifetime rather than to
        // this item's.
        UICity.instance.StartCoroutine(IenuTryRebuild(success));
    }
    IEnumerator IenuTryRebuild(bool success)
    {
        //如果当前为游戏内引导情况下
        if (GuideManager.Instance.currentGuideIndex == GlobalGuideIndex.建造完成)
        {
            yield break;
        }
        if (!success) yield break;

        yield return null;
        if (config.buildingType == BuildingType.Buff ? config.IsMaxBuildCount : false) yield break;

        // Random.Range with ints returns 0 to 99, so a rate of 30 passes for 31 of the 100 values,
        // and a rate of 99 or more always passes.
        isFree = UnityEngine.Random.Range(0, 100) <= BuildingPanel.instance.continueFreeBuildingRate;
        // Reopening through OnItemClick chains builds: each success can trigger another, through a
        // video when the roll made it free.
        OnItemClick();
    }
}
