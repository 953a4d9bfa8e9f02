/*
 * Shows the first quality stars and hides the rest; for example, quality 3 with five stars lights
 * stars 0 to 2.
 */
using UnityEngine;
using System;

[Serializable]
public class UIStarQualityGroup : MonoBehaviour
{
    [UniName("星星")]
    public GameObject[] stars;

    public void SetQuality(int quality)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            if(i < quality)
            {
                stars[i].SetActive(true);
            }else
            {
                stars[i].SetActive(false);
            }
        }
    }
}
