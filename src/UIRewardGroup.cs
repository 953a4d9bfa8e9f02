/*
 * Rebuilds the reward row: clears every child of container, then adds one itemPrefab per claim in
 * array order.
 */
using UnityEngine;

public class UIRewardGroup : MonoBehaviour
{
    public UIRewardItem itemPrefab;
    public Transform container;

    public void SetRewards(ItemClaim[] claims)
    {
        foreach (Transform child in container)
            Destroy(child.gameObject);
        foreach (var claim in claims)
            Instantiate(itemPrefab, container).SetData(claim);
    }
}
