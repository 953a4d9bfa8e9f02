/*
 * Main menu panel whose button row is raised 250 units while certain guide steps are active and
 * returned to its saved position on any button press. Start records the position and subscribes to
 * the static guide-complete event, and OnDestroy unsubscribes. Each click handler resets the row
 * and forwards to UICity.
 */
using UnityEngine;

public class MainPanel : BasePanel
{
    public Transform buttonContainer;
    Vector3 localPos;
    private void Start()
    {
        // Saved before any raise, so ResetBtnPos always returns to the unraised position.
        localPos = buttonContainer.localPosition;
        GuideManager.GuidCompleteEvent += GuideManager_GuidCompleteEvent;
        if (GuideManager.Instance.CheckGuide(GlobalGuideIndex.点击建造) || GuideManager.Instance.CheckGuide(GlobalGuideIndex.建造完成) || GuideManager.Instance.CheckGuide(GlobalGuideIndex.家园开始游戏引导)||GuideManager.Instance.CheckGuide(GlobalGuideIndex.强化引导))
        {
            // The offset is added, not set, so a later raise from the completion handler stacks on
            // this one.
            buttonContainer.localPosition += Vector3.up * 250;
        }
    }
    private void OnDestroy()
    {
        // The event is static, so without this a destroyed panel would still be invoked.
        GuideManager.GuidCompleteEvent -= GuideManager_GuidCompleteEvent;
    }
    private void GuideManager_GuidCompleteEvent()
    {
        // The result of this check is discarded.
        GuideManager.Instance.CheckGuide(GlobalGuideIndex.建造完成);
        if (GuideManager.Instance.CheckGuide(GlobalGuideIndex.家园开始游戏引导))
        {
            // Runs on every guide completion while this check is true, each time adding another
            // 250.
            buttonContainer.localPosition += Vector3.up * 250;
        }
    }
    private void Awake()
    {
        hideOnTouch3DWorld = false;
    }

    void ResetBtnPos()
    {
        buttonContainer.localPosition = localPos;
    }
    public void OnBuildClick()
    {
        ResetBtnPos();
        GuideManager.Instance.HideGuide();
        UICity.instance.OnBuildClick();
    }
    public void OnUpgradeClick()
    {
        ResetBtnPos();
        GuideManager.Instance.HideGuide();
        UICity.instance.UpgradeBuilding(null);
    }
    public void OnSpeedUpClick()
    {
        ResetBtnPos();
        GuideManager.Instance.HideGuide();
        UICity.instance.OnSpeedUpClick();
    }
    public void OnPaintClick()
    {
        ResetBtnPos();
        GuideManager.Instance.HideGuide();
        UICity.instance.OnPaintClick();
    }
    /// <summary>
    /// Unlike the other handlers, this one leaves the guide showing.
    /// </summary>
    public void OnMaterialClick()
    {
        ResetBtnPos();
        UICity.instance.OnMateriaBtnClick();
    }
}
