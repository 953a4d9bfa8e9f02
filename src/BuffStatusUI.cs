/*
 * Shows the city's income multiplier, rewritten every frame with one decimal.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuffStatusUI : BasePanel
{
    public Text buffTxt;

    void Awake()
    {
        // Keeps this panel visible when the 3D world is clicked.
        hideOnTouch3DWorld = false;
    }

    void Update()
    {
        buffTxt.text = "收益加成 x" + CityManager.Instance.cityData.GetBuildingBuffAdded().ToString("f1");
    }
}
