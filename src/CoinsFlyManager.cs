/*
 * Keeps the scene's pool of FlyCoin objects. StartPlayFly activates up to count idle coins, each
 * with its render object hidden.
 */
using UnityEngine;

public class CoinsFlyManager : MonoBehaviour
{
    static CoinsFlyManager instance;
    public FlyCoin[] coins;

    void Awake()
    {
        instance = this;
    }

    public static void StartPlayFly(int count)
    {
        if (instance == null) return;
        foreach (var coin in instance.coins)
        {
            // Requests beyond the idle coins are dropped. With no manager in the scene, nothing
            // happens.
            if (count <= 0) return;
            if (coin.gameObject.activeSelf) continue;
            coin.renderObj.SetActive(false);
            coin.gameObject.SetActive(true);
            count--;
        }
    }
}
