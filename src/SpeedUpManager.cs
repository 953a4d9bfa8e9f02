/*
 * Runs a timed coin boost. ActiveSpeedUp raises the rate, starts a countdown and saves the end
 * time in PlayerPrefs, and Update calls DeactiveSpeedUp when the countdown runs out. LeaveSpeedUp
 * saves the time the player left. TryResumeSpeedUp later pays coins for boosted time spent away
 * and restores any remaining countdown. SpeedUpStateChange reports the seconds left when the boost
 * starts, ends, or resumes with time left.
 */
using System;
using UnityEngine;

public class SpeedUpManager : MonoBehaviour
{
    [UniName("加速消耗钻石数量")]
    public int CostDiamond = 5;
    [UniName("加速持续时间")]
    public float DurationSeconds = 60;
    [UniName("加速倍率")]
    public float speedUpRate = 10;
    public static SpeedUpManager instance;
    public static event System.Action<float> SpeedUpStateChange;//当加速状态改变时

    public float speedUpRateValue { get; private set; }
    private static DateTime leaveFromTime
    {
        get
        {
            // Times are saved as DateTime strings, and a missing key reads as one day before now.
            return DateTime.Parse(PlayerPrefs.GetString("leaveSpeedFromTime", DateTime.Now.AddDays(-1).ToString()));
        }
        set
        {
            PlayerPrefs.SetString("leaveSpeedFromTime", value.ToString());
        }
    }
    private static DateTime speedEndTime
    {
        get
        {
            return DateTime.Parse(PlayerPrefs.GetString("speedEndTime", DateTime.Now.AddDays(-1).ToString()));
        }
        set
        {
            PlayerPrefs.SetString("speedEndTime", value.ToString());
        }
    }
    private void Awake()
    {
        speedUpRateValue = 1;
        instance = this;
    }

    public void LeaveSpeedUp()
    {
        leaveFromTime = DateTime.Now;
    }

    public void TryResumeSpeedUp()
    {//回来后，判断是否补偿收益
        // There is no payout if the boost had already ended when the player left.
        if ((leaveFromTime - speedEndTime).TotalSeconds > 0)
        {
            return;
        }
        // Boosted time away runs from leaving until the end time or now, whichever is earlier. For
        // example, leaving 30 s before the end and returning 100 s later gives 30 s.
        float reward_second = (float)((DateTime.Now > speedEndTime ? speedEndTime : DateTime.Now) - leaveFromTime).TotalSeconds;
        // Coins are the seconds times the building coin rate times speedUpRate.
        Var.addCurrency(ItemType.COIN, reward_second * CityManager.Instance.cityData.GetBuildingCoinAdd() * speedUpRate, Umeng.GA.BonusSource.建筑收益);
        float leftseconds = (float)(speedEndTime - DateTime.Now).TotalSeconds;
        if (leftseconds > 0)
        {//加速还没结束
            speedUpRateValue = speedUpRate;
            speedUpLeftSeconds = leftseconds;
            if (SpeedUpStateChange != null)
            {
                SpeedUpStateChange.Invoke(speedUpLeftSeconds);
            }
        }
        else
        {
            speedUpRateValue = 1;
            speedUpLeftSeconds = 0;
        }
    }
    public void ActiveSpeedUp()
    {
        speedUpRateValue = speedUpRate;
        speedUpLeftSeconds = DurationSeconds;
        speedEndTime = DateTime.Now.AddSeconds(DurationSeconds);
        if (SpeedUpStateChange != null)
        {
            SpeedUpStateChange.Invoke(speedUpLeftSeconds);
        }

    }

    public void DeactiveSpeedUp()
    {
        speedUpRateValue = 1;
        speedUpLeftSeconds = 0;
        if (SpeedUpStateChange != null)
        {
            SpeedUpStateChange.Invoke(speedUpLeftSeconds);
        }
    }

    public float speedUpLeftSeconds { get; private set; }//加速剩余时间

    /// <summary>
    /// Counts down by frame time. If the step would reach zero, it deactivates instead, so the
    /// event fires with 0.
    /// </summary>
    void Update()
    {
        if (speedUpLeftSeconds > 0)
        {
            var left =  speedUpLeftSeconds - Time.deltaTime;
            if (left <= 0)
            {
                DeactiveSpeedUp();
            }
            else
            {
                speedUpLeftSeconds = left;
            }
        }
    }
}
