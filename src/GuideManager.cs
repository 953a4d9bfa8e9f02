/*
 * Drives a one-way tutorial whose current step is saved in PlayerPrefs as an int under
 * "guide_index", starting at the first GlobalGuideIndex value. CheckGuide answers whether a step
 * is current and spawns that step's guide prefab once, as a child. HideGuide removes the prefab,
 * advances the saved step and raises GuidCompleteEvent. Later duplicate instances destroy
 * themselves in Awake.
 */
using System;
using UnityEngine;

public class GuideManager : MonoBehaviour
{
    public static GuideManager Instance;
    public static event Action GuidCompleteEvent;

    GameObject guideItem;

    public GlobalGuideIndex currentGuideIndex
    {
        get { return (GlobalGuideIndex)PlayerPrefs.GetInt("guide_index", 0); }
        set { PlayerPrefs.SetInt("guide_index", (int)value); }
    }

    void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public bool CheckGuide(GlobalGuideIndex step)
    {
        if (step != currentGuideIndex) return false;
        if (guideItem == null)
        {
            guideItem = Instantiate(Resources.Load<GameObject>(ConstGameData.GUIDE_ITEM_PATH + (int)step), transform);
            Debug.Log("引导：" + step);
        }
        return true;
    }

    public void HideGuide()
    {
        if (guideItem == null) return;
        Destroy(guideItem);
        guideItem = null;
        Debug.Log("引导完成：" + currentGuideIndex);
        // Past the last step the stored int leaves the enum's range, so CheckGuide never matches
        // again.
        currentGuideIndex++;
        if (GuidCompleteEvent != null) GuidCompleteEvent();
    }
}
