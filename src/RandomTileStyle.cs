/*
 * On Awake, shows one randomly picked style object and hides all the others.
 */
using UnityEngine;

public class RandomTileStyle : MonoBehaviour
{

    public GameObject[] styles;
    private void Awake()
    {
        int index = Random.Range(0, styles.Length);
        for (int i = 0; i < styles.Length; ++i)
        {
            styles[i].SetActive(i == index);
        }
    }
}
