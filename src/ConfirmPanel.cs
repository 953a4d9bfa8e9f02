/*
 * Yes/no dialog. Show stores the callback, OK hides the panel and then runs the callback, and
 * Cancel only hides.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ConfirmPanel : MonoBehaviour
{
    public Text descTxt;
    Action onOk;

    public void Show(string text, Action _onOk)
    {
        descTxt.text = text;
        onOk = _onOk;
        gameObject.SetActive(true);
    }

    public void OnOkClick()
    {
        // The panel is hidden before the callback runs, so the callback may Show it again.
        gameObject.SetActive(false);
        if (onOk != null) onOk();
    }

    public void OnCancelClick()
    {
        gameObject.SetActive(false);
    }
}
