/*
 * Shows pending offline rewards and grants them either directly or after a rewarded video. Show
 * caches the claim list from OfflineManager, and both claim paths read that cached list, so Show
 * must have run with a non-empty result first. OnClaimClick ends by clearing the list and hiding
 * the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OfflinePanel : MonoBehaviour
{
    public UIRewardGroup rewardGroup;
    public Text CountText;
    List<ItemClaim> itemClaims;

    public void Show()
    {
        if (OfflineManager.Instance == null) return;

        itemClaims = OfflineManager.Instance.GetItemClaims();
        // With no claims the panel stays in its current active state and nothing is displayed.
        if (itemClaims == null || itemClaims.Count == 0)
        {
            return;
        }
        if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // Only the first claim's count is shown.
        CountText.text = "x" + itemClaims[0].count;
        SDKManager.Instance.AnalyticVideoEntry("OfflineDoubleReward");
    }

    public void OnClaimClick()
    {
        Var.AddClaimItems(itemClaims, Umeng.GA.BonusSource.离线收益, 1);
        for (int i = 0; i < itemClaims.Count; i++)
        {
            if (itemClaims[i].itemId==ConstGameData.COIN_ITEM_ID)
            {
                // Coin claims also trigger the fly animation with that claim's count.
                CoinsFlyManager.StartPlayFly(itemClaims[i].count);
            }
        }
        // Clearing the list means a second click without a new Show has no list to grant.
        itemClaims = null;
        gameObject.SetActive(false);
    }

    public void OnAdClaimClick()
    {
        SDKManager.Instance.ShowVideo(() =>
        {
            Var.AddClaimItems(itemClaims, Umeng.GA.BonusSource.离线收益, 1);
            Var.AddClaimItems(itemClaims, Umeng.GA.BonusSource.离线收益, 1);
            for (int i = 0; i < itemClaims.Count; i++)
            {
                if (itemClaims[i].itemId == ConstGameData.COIN_ITEM_ID)
                {
                    CoinsFlyManager.StartPlayFly(itemClaims[i].count*2);
                }
            }
            ItemConfig item = ItemManager.Instance.GetItem(itemClaims[0].itemId);
            // This tip must run before OnClaimClick, which sets itemClaims to null.
            UICity.instance.ShowTips("额外获得：" + item.itemName + "x" + itemClaims[0].count*2, false);
            OnClaimClick();
        }, "OfflineDoubleReward");
    }
}
