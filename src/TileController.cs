/*
 * A board tile that can carry one drop item, shown as a prefab floating above the tile and
 * collected once.
 */
using UnityEngine;
using DG.Tweening;
public class TileController : MonoBehaviour
{
    public int x_pos;
    public int z_pos;
    public bool isUsed;
    public bool isPainted;
    public bool isPainterStartTile;


    private int itemId;
    private bool goted;
    private GameObject dropItemGO;
    public void SetDropItem(int _itemId)
    {

        goted = false;

        itemId = _itemId;
        // Item id 0 means no drop. Otherwise the prefab is loaded from ITEM_PATH plus the id and
        // parented to the tile, so the 1-unit lift is relative to it.
        if (itemId != 0)
        {
            ItemConfig item = ItemManager.Instance.GetItem(itemId);
            var go = Resources.Load<GameObject>(ConstGameData.ITEM_PATH + itemId);
            dropItemGO = Instantiate(go);
            dropItemGO.name = item.itemName;
            dropItemGO.transform.parent = transform;
            dropItemGO.transform.localPosition = new Vector3(0, 1f, 0);
        }
    }

    public void MoveTriggerThis()
    {
        if (goted)
        {
            return;
        }
        if (itemId != 0)
        {
            // The flag is set before the tween, so repeat triggers return early and the sound
            // plays once per item.
            goted = true;
            Debug.Log("获取道具:" + itemId);
            if (dropItemGO != null)
            {
                dropItemGO.transform.DOScale(Vector3.zero, 0.3f).SetEase(Ease.OutBounce).onComplete = delegate
                {
                    dropItemGO.SetActive(false);
                };
            }

            SoundSingleton.Instance.playSound("New_BuildingComplete");
        }
    }
}
