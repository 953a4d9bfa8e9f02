/*
 * Shows the speed-up offer and, while one is running, its remaining time, reading every value from
 * SpeedUpManager.instance. Start fills the static texts and subscribes to the static
 * SpeedUpStateChange event. OnDestroy removes that handler so a destroyed panel is not called
 * back. Buying by video or by diamonds ends in ActiveSpeedUp, and the buy group stays hidden while
 * time remains.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Store;
using UnityEngine.UI;

public class SpeedUpPanel : BasePanel
{
    [UniName("加速消耗钻石数量")]
    public Text diamondCountText;
    [UniName("加速持续时间")]
    public Text durationText;
    [UniName("加速倍率")]
    public Text speedRateText;


    [UniName("加速当前剩余时间进度")]
    public Slider progress;
    [UniName("加速当前剩余时间")]
    public Text progressSeconds;
    public GameObject BuyGroup;
    // Start is called before the first frame update
    void Start()
    {
        diamondCountText.text = SpeedUpManager.instance.CostDiamond.ToString();
        durationText.text = SpeedUpManager.instance.DurationSeconds.ToString();
        speedRateText.text = SpeedUpManager.instance.speedUpRate.ToString();
        SpeedUpManager.SpeedUpStateChange += Instance_SpeedUpStateChange;
        InitUI(SpeedUpManager.instance.speedUpLeftSeconds > 0);

    }
    private void OnDestroy()
    {
        SpeedUpManager.SpeedUpStateChange -= Instance_SpeedUpStateChange;

    }

    private void Instance_SpeedUpStateChange(float sec)
    {
        InitUI(sec > 0);
    }

    void InitUI(bool stateActive)
    {
        BuyGroup.SetActive(!stateActive);
        UpdateProgress();
    }

    void UpdateProgress()
    {
        // Fraction of time left: 90 of 180 seconds gives 0.5.
        progress.value = SpeedUpManager.instance.speedUpLeftSeconds / SpeedUpManager.instance.DurationSeconds;
        progressSeconds.text = secToStr(SpeedUpManager.instance.speedUpLeftSeconds);
    }

    /// <summary>
    /// Truncates to whole minutes and zero-padded seconds, so 125.7 gives 2:05.
    /// </summary>
    private string secToStr(float sec)
    {
        var m = (int)(sec / 60);
        var s = (int)(sec % 60);
        return $"{m}:{s:00}";
    }

    void Update()
    {
        // Once the time reaches zero, refreshing stops and the bar keeps its last value until
        // InitUI runs again.
        if (SpeedUpManager.instance.speedUpLeftSeconds > 0)
        {
            UpdateProgress();
        }
    }
    public void OnVideo()
    {
        // The speed-up is granted only from the callback passed to ShowVideo; the enum member's
        // name is passed as a string.
        SDKManager.Instance.ShowVideo(() =>
         {
             SuccessCall();
         }, nameof(SDKManager.VideoLimit.FreeSpeedUp));
    }
    public void OnDiamond()
    {
        int diamondCost = SpeedUpManager.instance.CostDiamond;
        // When the balance is short nothing happens.
        if (Var.getCurrency(ItemType.DIAMOND) >= diamondCost)
        {
            Var.ReduceItemCount(ConstGameData.DIAMOND_ITEM_ID, diamondCost);
            SuccessCall();
        }
    }

    void SuccessCall()
    {
        SpeedUpManager.instance.ActiveSpeedUp();
    }

    public override void OnHide()
    {
        base.OnHide();
        UICity.instance.ShowMainMenu();
        UICity.instance.ShowBuffPanel();
    }
}
