/*
 * Fills the level-complete screen. OnLevelComplete collects the coin, blueprint and tile drops,
 * grants them at once and displays them. A rewarded video then grants extra copies. The multiplier
 * cycles through rewardMultiplySequence using a static index that is shared across instances for
 * the session. isloadingad allows one video claim per completion.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Umeng.GA;

public class UILevelCompleted : MonoBehaviour
{
    public UIRewardGroup rewardGroup;
    public Text rewardMultiplyText;

    /// <summary>
    /// rewardMultiplyTextSequence must be at least as long as this array, since both are indexed
    /// modulo this array's length.
    /// </summary>
    public int[] rewardMultiplySequence = { 2, 3, 4, 5 };
    public string[] rewardMultiplyTextSequence = { "双倍领取", "三倍领取", "四倍领取", "五倍领取" };
    private static int rewardMultiplyIndex = 0;

    List<ItemClaim> itemClaims = null;

    #region UI元素
    public Image topRibbon;
    public Button nextButton;
    public Button removeAdsButton;
    public ParticleSystem confetiRain;

    public GameObject videoBtn;
    #endregion

    public void animate()
    {

        removeAdsButton.gameObject.SetActive(false);

        List<GameObject> guiElements = new List<GameObject>();
        guiElements.Add(nextButton.gameObject);

        Vector2 onScreenPos;

        onScreenPos = topRibbon.GetComponent<RectTransform>().anchoredPosition;
        // The ribbon starts at y 0 and tweens back to its laid-out position.
        topRibbon.GetComponent<RectTransform>().anchoredPosition = new Vector2(onScreenPos.x, 0);


        topRibbon.GetComponent<RectTransform>().DOAnchorPosY(onScreenPos.y, 0.75f, false).SetEase(Ease.OutElastic, 1f, 0.5f);

        confetiRain.gameObject.SetActive(true);
        confetiRain.Play();
    }

    public void OnLevelComplete()
    {

        animate();
        isloadingad = false;
        int bluePrintId = DropInGameManager.Instance.CanDropBluePrint((Var.getLevel() - 1));
        itemClaims = new List<ItemClaim>();
        int coincount = DropInGameManager.Instance.GetDropCoinCount(Var.getLevel() - 1);
        if (coincount > 0)
        {
            itemClaims.Add(new ItemClaim { itemId = ConstGameData.COIN_ITEM_ID, count = coincount });
        }
        for (var i = 0; i < GameplayController.Instance.dropItems.Length; i++)
        {
            if (GameplayController.Instance.dropItems[i] != 0)
            {
                itemClaims.Add(new ItemClaim { itemId = GameplayController.Instance.dropItems[i], count = 1 });
            }
        }

        if (bluePrintId != 0)
        {
            itemClaims.Add(new ItemClaim { itemId = bluePrintId, count = 1 });
        }

        Debug.Log($"关卡:{Var.getLevel() - 1}, 获取道具数量:{itemClaims.Count}");
        Var.AddClaimItems(itemClaims, BonusSource.关卡产出);

        rewardGroup.SetRewards(itemClaims.ToArray());
        rewardMultiplyText.text = rewardMultiplyTextSequence[(rewardMultiplyIndex % rewardMultiplySequence.Length)];

        // With no rewards, the video button is hidden and no video entry is logged.
        if (itemClaims == null || itemClaims.Count == 0)
        {
            videoBtn.SetActive(false);
        }
        else
        {
            videoBtn.SetActive(true);
            SDKManager.Instance.AnalyticVideoEntry(nameof(SDKManager.VideoLimit.LevelReward));
        }
    }

    int VideoMultiplyCount()
    {
        // With index 5, 5 % 4 is 1, which gives a multiplier of 3.
        return rewardMultiplySequence[(rewardMultiplyIndex % rewardMultiplySequence.Length)];
    }
    bool isloadingad = false;
    public void OnVideoClaimClick()
    {
        // Taps are ignored while loading or while a video claim is already pending. The flag is
        // reset only in OnLevelComplete, so a video that never calls back blocks further claims
        // until the next completion.
        if (GameplayController.Instance.loading)
        {
            return;
        }
        if (isloadingad)
        {
            return;
        }
        isloadingad = true;

        SDKManager.Instance.ShowVideo(() =>
        {
            var rewardMultiply = VideoMultiplyCount();
            string tips = "额外获得：";
            for (int i = 0; i < itemClaims.Count; i++)
            {
                ItemConfig item = ItemManager.Instance.GetItem(itemClaims[i].itemId);
                // Only the multiplier minus one is granted here, because the base amount was
                // already added in OnLevelComplete: 2 coins at x3 adds 4 more.
                tips = tips + item.itemName + "x" + (itemClaims[i].count * (rewardMultiply - 1)) + " ";
            }
            Var.AddClaimItems(itemClaims, BonusSource.关卡产出, rewardMultiply - 1);
            GameplayController.Instance.ShowTips(tips, delaySec: 0.5f, call: () =>
            {
                GameplayController.Instance.didSelectLevelCompletedNext();
            });
            // The index advances only after a watched video, so the next completion offers the
            // next multiplier in the sequence.
            rewardMultiplyIndex++;
        }, nameof(SDKManager.VideoLimit.LevelReward));
    }
    void OnEnable()
    {
        // The feed ad shows while this screen is enabled and hides when it is disabled.
        SDKManager.Instance.ShowFeed();
        Debug.Log("ShowBanner");
    }
    void OnDisable()
    {
        SDKManager.Instance.HideFeed();
        Debug.Log("HideBanner");
    }

    public void refreshRemoveAdsButton()
    {
        if (Purchaser.didPurchasedNoAds() == 1)
        {
            removeAdsButton.gameObject.SetActive(false);
        }
        else
        {
            removeAdsButton.gameObject.SetActive(true);
        }
    }
}
