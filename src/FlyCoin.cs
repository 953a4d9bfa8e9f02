/*
 * Spawns one coin visual at a random point inside its parent's rect, waits a random delay, then
 * grows it and flies it to a target before hiding it again. OnEnable picks the delay and start
 * point, Update counts the delay down while renderObj is hidden, and StartAni chains the scale
 * tween into the move tween.
 */
using UnityEngine;
using DG.Tweening;

public class FlyCoin : MonoBehaviour
{
    public GameObject target;
    public float DelayRandom;
    public GameObject renderObj;
    public float flyTime=2f;
    public float scaleForm=0.5f;
    public float scaleDuration=1f;
    private float DelayTime;

    void OnEnable()
    {
        // DelayRandom of 0 makes the coin appear on the first Update.
        DelayTime = Random.Range(0f, DelayRandom);
        RectTransform rect = transform.parent.transform as RectTransform;
        // The range is centred on the parent's pivot, e.g. a 400x200 parent gives x in [-200, 200]
        // and y in [-100, 100].
        transform.localPosition = new Vector2(Random.Range(-rect.sizeDelta.x * 0.5f, rect.sizeDelta.x * 0.5f), Random.Range(-rect.sizeDelta.y * 0.5f, rect.sizeDelta.y * 0.5f));
    }
    void Update()
    {
        // The renderObj check stops the countdown once the coin is showing, and OnEnable resets
        // DelayTime for the next run.
        if (!renderObj.activeInHierarchy&&DelayTime>=0f)
        {
            DelayTime -= Time.deltaTime;
            if (DelayTime <= 0f)
            {
                renderObj.SetActive(true);
                StartAni();
            }
        }
    }

    private void StartAni()
    {
        transform.localScale = Vector3.one * scaleForm;
        transform.DOScale(1f, scaleDuration).SetEase(Ease.OutExpo).onComplete = () =>
          {
              // The target's localPosition is used as a point in this coin's parent space.
              transform.DOLocalMove(target.transform.localPosition, flyTime).SetEase(Ease.OutExpo).onComplete = () =>
                  {
                      gameObject.SetActive(false);
                      renderObj.SetActive(false);
                  };
          };
    }
}
