/*
 * Timed tip banner. Show sets the text, toggles the video button and schedules hiding showTime
 * seconds later. Update carries out the hiding while the banner is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class CityTipsItem : MonoBehaviour
{
    public Text tipTxt;
    public GameObject videoBtn;
    public float showTime = 3f;
    float hideTime;

    public void Show(string desc, bool showVideoReward)
    {
        Debug.Log(desc);
        tipTxt.text = desc;
        videoBtn.SetActive(showVideoReward);
        gameObject.SetActive(true);
        hideTime = Time.time + showTime;
    }

    void Update()
    {
        if (Time.time >= hideTime) gameObject.SetActive(false);
    }

    public void OnVideoClick()
    {
        // Hides the banner before opening the video reward panel.
        gameObject.SetActive(false);
        UICity.instance.ShowVideoRewardPanel();
    }
}
