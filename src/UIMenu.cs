/*
 * Main menu controller. Awake initialises the SDK, and Start runs guide and new-blueprint checks
 * that may cancel the automatic start and begins the looping background music. A coroutine then
 * either starts a level or loads ads. Play is allowed only on picture index 0, and the city button
 * switches scenes behind the loading panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UIMenu : MonoBehaviour
{
    #region UI元素
    public Image logo;
    public Button settings;
    public GameObject playBtnGroup;
    public GameObject cityBtnGroup;
    public MainUIPicShow pictureShow;
    public UnlockBuildingTip unlockBuildingTip;
    #endregion

    private void Awake()
    {
        SDKManager.Instance.InitSDK();
    }

    void Start()
    {
        if (!Var.did_see_main_menu)
        {
            Var.did_see_main_menu = true;
            animateOnEnter();
        }

        if (GuideManager.Instance.CheckGuide(GlobalGuideIndex.点击开始游戏))
        {
            // While the start-game guide step is active, auto start is off and the city buttons
            // stay hidden.
            GameplayController.autoStartNext = false;

            cityBtnGroup.SetActive(false);
        }
        else
        {
            var newBluePrintId = Var.IsGetNewBluePrint();
            if (newBluePrintId > 0)
            {
                Debug.Log("解锁新建筑");

                unlockBuildingTip.Show(newBluePrintId);
                GameplayController.autoStartNext = false;
            }
            GuideManager.Instance.CheckGuide(GlobalGuideIndex.点击我的家园);
        }

        // Looped at 0.3 times 0.5, so the source volume is 0.15.
        SoundSingleton.Instance.playSound("New_Background", true, 0.5f);

        StartCoroutine(HandleAutoStart());
    }

    IEnumerator HandleAutoStart()
    {
        // Waiting until the end of the frame lets other Start calls in the frame run before the
        // flag is read.
        yield return new WaitForEndOfFrame();
        if (GameplayController.autoStartNext)
        {
            GameplayController.autoStartNext = false;
            // The flag is cleared before starting, so the automatic start happens once.
            GameplayController.Instance.ui_Menu.gameObject.GetComponent<UIMenu>().OnPlayClick();
        }
        else
        {
            SDKManager.Instance.ShowBanner();
            SDKManager.Instance.LoadVideo();
            SDKManager.Instance.LoadFullVideo();
        }
    }


    public void OnPlayClick()
    {
        // Only the first picture can be played; any other index logs and returns.
        if (pictureShow.currentIndex != 0)
        {
            Debug.Log("该城市尚未解锁！");
            return;
        }
        Var.AddIntoPaintCount();
        GuideManager.Instance.HideGuide();
        pictureShow.gameObject.SetActive(false);
        GameplayController.Instance.onLevelStarted();

        SDKManager.Instance.AnalyticLevel();
    }

    public void OnCityClick()
    {
        Var.AddIntoCityCount();
        GuideManager.Instance.HideGuide();
        Var.ChangeScene("CityScene", new Color(0.05f, 0.05f, 0.05f, 1f), 3.25f, () =>
        {
            GameplayController.Instance.loadingPanel.Hide();
        }, (progress) =>
        {
            GameplayController.Instance.loadingPanel.SetProgress(progress);
        });
        GameplayController.Instance.loadingPanel.Show();
    }

    public void animateOnEnter()
    {

    }
    public void animateOnExit()
    {
        logo.DOFade(0f, 0.25f);
        settings.interactable = false;
        settings.GetComponent<Image>().DOFade(0f, 0.25f);

        // The 2 second delay outlasts the 0.25 second fades. Invoke finds destroyMe by its string
        // name, so renaming the method breaks this call.
        Invoke("destroyMe", 2f);

        playBtnGroup.SetActive(false);
        cityBtnGroup.SetActive(false);
    }

    public void destroyMe()
    {
        gameObject.SetActive(false);
    }

}
