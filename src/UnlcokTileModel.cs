/*
 * One map expansion step: a level requirement and the items it costs. CanReachUnlockCondition
 * checks item counts only, not the level. ToString lists the cost for UICity's prompts, and both
 * methods require unlockConsumes to be non-null.
 */
using Sirenix.OdinInspector;
using System;
[Serializable]
public class UnlcokTileModel
{
    /// <summary>
    /// 通关关卡数
    /// </summary>
    [UniName("关卡要求")]
    public int unlockLevel;

    /// <summary>
    /// 消耗条件
    /// </summary>
    [UniName("消耗道具")]
    public ItemConsumeModel[] unlockConsumes;

    /// <summary>
    /// 判断是否可以解锁土地
    /// </summary>
    public bool CanReachUnlockCondition()
    {
        for (int i = 0; i < unlockConsumes.Length; i++)
        {
            // For example, needing 3 of an item while holding 2 fails immediately, without
            // checking the remaining entries.
            if (Var.getItemCount(unlockConsumes[i].itemId) < unlockConsumes[i].count)
            {
                return false;
            }
        }
        return true;
    }

    public override string ToString()
    {
        string result = string.Empty;
        for (int i = 0; i < unlockConsumes.Length; i++)
        {
            // Produces text such as "<name>x3、<name>x5".
            result += ItemManager.Instance.GetItem(unlockConsumes[i].itemId).itemName + "x" + unlockConsumes[i].count;
            if (i != unlockConsumes.Length - 1)
            {
                result += "、";
            }
        }
        return result ;
    }
}
