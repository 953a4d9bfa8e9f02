/*
 * Floats a progress bar above a building and plays rising "+amount" texts when it produces.
 * LateUpdate converts the building's world position plus worldOffset to canvas coordinates every
 * frame. ProdectComplete reuses hidden copies of the addAniTxt template from a small pool and
 * clones a new one only when all copies are busy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class UIBuildingProgress : MonoBehaviour
{
    public Slider slider;
    public Vector3 worldOffset;
    public Camera mainCamera;

    public Text addAniTxt;

    List<Text> tempAniText = new List<Text>();

    private RectTransform _rect;
    public Building target;

    private Vector2 _uiOffset;
    private RectTransform _canvasRect;

    Color orininalColor;

    Color targetColor;
    /// <summary>
    /// OnEnable resets the pool to only the template, so clones made during earlier enables are no
    /// longer reused.
    /// </summary>
    private void OnEnable()
    {
        Canvas myCanvas = GetComponentInParent<Canvas>();
        _canvasRect = myCanvas.GetComponent<RectTransform>();

        orininalColor = addAniTxt.color;
        targetColor = new Color(addAniTxt.color.r, addAniTxt.color.g, addAniTxt.color.b, 0);
        addAniTxt.gameObject.SetActive(false);
        tempAniText.Clear();
        tempAniText.Add(addAniTxt);
    }

    public void Init(Building _target)
    {
        target = _target;
    }

    public void Clear()
    {
        slider = null;
        mainCamera = null;
        target = null;
        _rect = null;
        _canvasRect = null;
    }

    public void ProdectComplete(float price)
    {

        Text aniText = null;

        foreach (var item in tempAniText)
        {
            if (!item.gameObject.activeInHierarchy)
            {
                aniText = item;
                break;
            }
        }

        if(aniText == null)
        {
            aniText = Instantiate(addAniTxt, addAniTxt.transform.parent, true);
            tempAniText.Add(aniText);
        }

        aniText.text = "+" +  price.ToString();
        // Only y is reset to 0, so each text starts from the same height before rising.
        aniText.transform.localPosition = new Vector3(aniText.transform.localPosition.x ,0, aniText.transform.localPosition.z);
        aniText.color = orininalColor;
        aniText.gameObject.SetActive(true);
        aniText.transform.DOLocalMoveY(50,1.5f);
        // The fade to alpha 0 takes 1 second after a 0.5 second delay, ending together with the
        // 1.5 second rise. Its completion hides the text so the pool can reuse it.
        var aniTween = aniText.DOColor(targetColor, 1);
        aniTween.onComplete = delegate 
        {
            aniText.gameObject.SetActive(false);
        };
        aniTween.SetDelay(0.5f);
        aniTween.Play();
    }

    public void SetProgress(float value)
    {
        slider.value = value;
    }
    protected void LateUpdate()
    {
        if (target == null) return;
        if (_rect == null)
        {
            _rect = GetComponent<RectTransform>();
        }
        _uiOffset = new Vector2(_canvasRect.sizeDelta.x * 0.5f, _canvasRect.sizeDelta.y * 0.5f);
        Vector2 pos = ConvertWorldToCanvasPoint(target.transform.position + worldOffset);


        _rect.anchoredPosition = pos;


    }


    Vector2 ConvertWorldToCanvasPoint(Vector3 worldPoint)
    {
        Vector2 viewportPoint = CityManager.Instance.mainCam.WorldToViewportPoint(worldPoint);
        // Example: a 1080x1920 canvas and viewport point (0.5, 0.75) give (540, 1440), minus the
        // half-size offset (540, 960), which is (0, 480).
        return new Vector2(viewportPoint.x * _canvasRect.sizeDelta.x , viewportPoint.y * _canvasRect.sizeDelta.y) - _uiOffset;
    }


}
