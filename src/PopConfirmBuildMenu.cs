/*
 * Asks the player to confirm placing a building. Show stores the building and a result callback,
 * then scales the menu in; once the animation ends, Update pins the menu over the building every
 * frame. OK and Cancel report true or false through the callback at most once, then scale the menu
 * out. OnDisable clears aniOver, so tracking and rotation stop while the menu is hidden.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class PopConfirmBuildMenu : MonoBehaviour
{

    private bool aniOver;
    private Tweener tweener;
    private Building target;
    private Action<bool> resultCallback;
    public void Show(Building _target, Action<bool> callback)
    {

        aniOver = false;
        target = _target;
        resultCallback = callback;
        Vector3 pos = CityManager.Instance.mainCam.WorldToScreenPoint(target.transform.position);
        transform.localPosition = new Vector3(pos.x - Screen.width * 0.5f, pos.y - Screen.height * 0.5f, 0);
        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        if(tweener != null)
        {
            tweener.Kill();
        }
        tweener = transform.DOScale(Vector3.one, 0.3f);
        tweener.SetEase(Ease.OutBack);
        tweener.OnComplete(() =>
        {
            aniOver = true;
        });

    }

    private void OnDisable()
    {
        aniOver = false;
    }

    private void Update()
    {
        if (!aniOver) return;
        if(target == null)
        {
            return;
        }
        Vector3 pos = CityManager.Instance.mainCam.WorldToScreenPoint(target.transform.position);
        transform.localPosition = new Vector3(pos.x - Screen.width *0.5f , pos.y - Screen.height* 0.5f , 0);
    }
    public void OnRotateClick()
    {
        if (!aniOver) return;
        UICity.instance.RotateBuilding(target);
    }

    public void OnOkClick()
    {
        
        if(resultCallback != null)
        {
            resultCallback.Invoke(true);
            // Clearing the callback means a second OK or Cancel click, which aniOver does not
            // block, reports nothing.
            resultCallback = null;
        }
        OnHide();
    }

    public void OnCancelClick()
    {
        if (resultCallback != null)
        {
            resultCallback.Invoke(false);
            resultCallback = null;
        }
        OnHide();
    }

    public void OnHide()
    {
        aniOver = false;
        // DOKill stops every tween on this transform, including an unfinished scale-in, before the
        // scale-out starts.
        transform.DOKill();
        tweener = transform.DOScale(Vector3.zero, 0.3f);
        tweener.SetEase(Ease.InBack);
        tweener.OnComplete(() =>
        {
            gameObject.SetActive(false);

        });

    }
}
