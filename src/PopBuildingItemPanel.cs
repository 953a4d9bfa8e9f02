/*
 * Pops an action menu over a chosen building: OnShow places it at the building's screen point and
 * scales it in, and the buttons pass the building to UICity. aniOver blocks every button until the
 * scale-in ends. Only then is OnHide subscribed to world clicks, so a tap on the map closes the
 * menu.
 */
using UnityEngine;
using DG.Tweening;

public class PopBuildingItemPanel : MonoBehaviour
{
    public GameObject upgradeBtn;

    private bool aniOver;
    private Tweener tweener;
    private Building target;
    public void OnShow(Building _target)
    {
        upgradeBtn.SetActive(_target.buildingConfig.buildingType == BuildingType.Building);
        aniOver = false;
        target = _target;
        Vector3 pos = CityManager.Instance.mainCam.WorldToScreenPoint(target.transform.position);
        // Screen pixels start at the bottom-left, so subtracting half the screen size gives an
        // offset from the centre: on 1920x1080, (960,540) becomes (0,0).
        transform.localPosition = new Vector3(pos.x - Screen.width * 0.5f, pos.y - Screen.height * 0.5f, 0);
        transform.localScale = Vector3.zero;
        gameObject.SetActive(true);
        if (tweener != null)
        {
            tweener.Kill();
        }
        tweener = transform.DOScale(Vector3.one, 0.3f);
        tweener.SetEase(Ease.OutBack);
        tweener.OnComplete(() =>
        {
            aniOver = true;
            MapInputManager.onClick3DWorld += OnHide;
        });

    }


    public void OnHide()
    {
        // Removing a handler that is not subscribed does nothing, so calling OnHide twice is
        // harmless.
        MapInputManager.onClick3DWorld -= OnHide;
        aniOver = false;
        tweener = transform.DOScale(Vector3.zero, 0.3f);
        tweener.SetEase(Ease.InBack);
        tweener.OnComplete(() =>
        {
            gameObject.SetActive(false);

        });

    }


    public void OnUpgradeClick()
    {
        if (!aniOver) return;
        UICity.instance.UpgradeBuilding(target);
        OnHide();
    }

    public void OnDetroyClick()
    {
        if (!aniOver) return;
        UICity.instance.RemoveBuilding(target);
    }

    public void OnRotateClick()
    {
        if (!aniOver) return;

            UICity.instance.RotateBuilding(target);

    }
    
    public void OnCloseClick()
    {
        if (!aniOver) return;
        Debug.Log("OnCloseClick");
        OnHide();
    }
}
