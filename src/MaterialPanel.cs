/*
 * Fills a container with one reward item per configured id each time the panel is enabled and
 * destroys them all when it is disabled. Each item is given its id and the player's current count,
 * so the list reflects counts at the moment of opening.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialPanel : BasePanel
{
    public GameObject matItemPrefab;
    public Transform itemContainer;
    public int[] itemIds;

    void OnEnable()
    {
        Debug.Log("Item count panle onenable");    
        SetRewards();
    }
    void OnDisable()
    {
        Debug.Log("Item count panle OnDisable");
        Clear();
    }
    void Clear()
    {
        // Iterating from the last child keeps the remaining indices valid.
        for (int i = itemContainer.childCount - 1; i >= 0; i--)
        {
            Destroy(itemContainer.GetChild(i).gameObject);
        }
    }
    void Update()
    {
    }

    public void SetRewards()
    {
        UIRewardItem itemScript = null;
        for (int i = 0; i < itemIds.Length; i++)
        {
            // Each item is rebuilt on every enable, which depends on Clear having emptied the
            // container on the previous disable.
            GameObject go = GameObject.Instantiate(matItemPrefab, itemContainer);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = new Vector3(0, 0.5f, 0);
            itemScript = go.GetComponent<UIRewardItem>();
            // A prefab without UIRewardItem still gets instantiated but shows no data.
            if (itemScript!=null)
            {
                ItemClaim claim = new ItemClaim();
                int itemId = itemIds[i];
                claim.itemId = itemId;
                claim.count = (int)Var.getItemCount(itemId, 0);
                itemScript.SetData(claim);
            }
        }
    }

    public void OnCloseBtnClick()
    {
        Hide();
    }

    public override void OnHide()
    {
        // Brings back the UICity material button when this panel hides.
        UICity.instance.materialBtn.SetActive(true);
    }
}
