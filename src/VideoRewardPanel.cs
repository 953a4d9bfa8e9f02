/*
 * Offers coins worth one hour of the city's income for watching a video. Show computes and
 * displays the amount and logs a video entry. The button plays the video and, on completion,
 * grants the stored amount, hides the panel and starts the coin animation.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoRewardPanel : MonoBehaviour
{
    float totalReward;

    public Text rewardTxt;

    public void Show()
    {
        gameObject.SetActive(true);

        // Stored so the video callback grants the same amount that was shown.
        totalReward = CaculateReward();

        rewardTxt.text = "x" + totalReward.ToString("f2");

        SDKManager.Instance.AnalyticVideoEntry("Video2Currency");
    }

    float CaculateReward()
    {
        int count = CityManager.Instance.cityData.buildingDatas.Count;
        BuildingData buildingData = null;
        float totalReward = 0;
        for (int i = 0; i < count; i++)
        {
            buildingData = CityManager.Instance.cityData.buildingDatas[i];
            if (buildingData.target.buildingConfig.buildingType != BuildingType.Ornament
                && buildingData.target.buildingConfig.buildingType != BuildingType.Buff && !buildingData.tmpData)
            {
                // Sums per-second currency over the same buildings the upgrade list shows, and the
                // total is then scaled by 3600 seconds; for example, 0.5 per second gives 1800.
                totalReward += buildingData.GetCyclePerSecond().currencyNum;
            }
        }
        //发放每小时收益
        totalReward = totalReward * 3600;

        return totalReward;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnVideoBtnClick()
    {
        SDKManager.Instance.ShowVideo(()=> {
            //完成视频播放
            Var.addItemCount(ConstGameData.COIN_ITEM_ID, totalReward, Umeng.GA.BonusSource.视频奖励);
            Hide();
            // The animation gets the amount truncated to an int, while the granted amount keeps
            // its fraction.
            CoinsFlyManager.StartPlayFly((int)totalReward);
        }, "Video2Currency");
    }

    public void OnCloseBtnClick()
    {
        Hide();
    }
}
