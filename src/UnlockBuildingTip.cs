using UnityEngine;
using UnityEngine.UI;

public class UnlockBuildingTip : MonoBehaviour
{
    public Text tipText;

    public void Show(int blueprintId)
    {
        tipText.text = "解锁新建筑：" + ItemManager.Instance.GetItem(blueprintId).itemName.Replace("图纸", "") + "，快去家园建造吧！";
        Debug.Log(tipText.text);
        gameObject.SetActive(true);
    }
}
