/*
 * Fills one reward cell from a claim: the icon comes from ITEM_IMG_PATH plus the item id, the text
 * is "x" plus the count, and the GameObject is renamed to the item's itemName.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIRewardItem : MonoBehaviour
{
    public Image icon;
    public Text count;

    public void SetData(ItemClaim claim)
    {
        icon.overrideSprite = Resources.Load<Sprite>(ConstGameData.ITEM_IMG_PATH + claim.itemId);
        count.text = "x" + claim.count;
        name = ItemManager.Instance.GetItem(claim.itemId).itemName;
        Debug.Log(name + " x" + claim.count);
    }
}
