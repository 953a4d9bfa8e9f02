/*
 * Shows the city's coin income per second in a Text, with two decimals inserted into format. It
 * refreshes on Start, on UICity's construct and upgrade events, and on speed-up changes. Each
 * refresh waits until end of frame, so the rate is read after that frame's changes have been
 * applied. Handlers are attached in Awake and detached in OnDestroy, because the events are static
 * and would otherwise keep calling into a destroyed object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class CoinAddRateBinding : MonoBehaviour
{
    public string format = "{0}/秒";
    public Text coinAddRateText;

    private void Awake()
    {
        UICity.BuildingConstructEvent += UICity_BuildingConstructEvent;
        UICity.BuildingUpdateEvent += UICity_BuildingUpdateEvent;
        SpeedUpManager.SpeedUpStateChange += SpeedUpManager_SpeedUpStateChange;
    }

    /// <summary>
    /// An inactive GameObject cannot start coroutines, so in that case the refresh runs immediately
    /// instead.
    /// </summary>
    private void SpeedUpManager_SpeedUpStateChange(float obj)
    {
        if (gameObject.activeInHierarchy)
            StartCoroutine(UpdateRate());
        else
            Refresh();
    }

    void Start()
    {
        StartCoroutine(UpdateRate());
    }

    /// <summary>
    /// Started on UICity, so the rate still follows a build or upgrade while this object is
    /// inactive.
    /// </summary>
    private void UICity_BuildingUpdateEvent()
    {
        UICity.instance.StartCoroutine(UpdateRate());
    }

    private void UICity_BuildingConstructEvent(bool obj)
    {
        UICity.instance.StartCoroutine(UpdateRate());
    }
    /// <summary>
    /// Delays the read to end of frame, then refreshes.
    /// </summary>
    IEnumerator UpdateRate()
    {
        yield return new WaitForEndOfFrame();
        Refresh();
    }

    private void Refresh()
    {
        // A rate of 12.345 with the default format shows "12.35/秒".
        coinAddRateText.text = string.Format(format, CityManager.Instance.cityData.GetBuildingCoinAdd().ToString("f2"));

    }

    private void OnDestroy()
    {
        UICity.BuildingConstructEvent -= UICity_BuildingConstructEvent;
        UICity.BuildingUpdateEvent -= UICity_BuildingUpdateEvent;
        SpeedUpManager.SpeedUpStateChange -= SpeedUpManager_SpeedUpStateChange;
    }
}
