/*
 * Sets a tile's look from its node. RefreshTile shows the unlock object when the node is locked
 * and the normal object otherwise. Selection toggles an optional highlight object.
 */
using UnityEngine;

public class Tile : MonoBehaviour
{
    public GameObject normal;
    public GameObject unlock;
    public GameObject selectedObj;
    public Node node;
    public void OnTileUnlock()
    {
        
    }

    public void RefreshTile()
    {
        if (node != null)
        {
            unlock.SetActive(node.locked);
            normal.SetActive(!node.locked);
        }
    }

    public void OnSelected()
    {
        if(selectedObj != null)
        {
            selectedObj.SetActive(true);
        }
    }

    public void OnCancelSelected()
    {
        if(selectedObj != null)
        {
            selectedObj.SetActive(false);
        }
    }
}
