/*
 * Pulses an object's scale on a loop, multiplying its starting size by curve-driven factors
 * between 1 and scaleValue.
 */
using UnityEngine;

public class ScaleLoopAni : MonoBehaviour
{
    public float loopDuration = 3;
    public float scaleValue = 1.2f;
    public AnimationCurve scaleCurveX;
    public AnimationCurve scaleCurveY;

    private Vector3 preScale;
    private void Awake()
    {
        preScale = transform.localScale;
    }

    private void Update()
    {
        // For example, loopDuration 3 at Time.time 7.5 gives t = 1.5 / 3 = 0.5.
        float t = Time.time % loopDuration / loopDuration;
        transform.localScale = new Vector3(preScale.x * Mathf.Lerp(1, scaleValue, scaleCurveX.Evaluate(t)), preScale.y* Mathf.Lerp(1, scaleValue, scaleCurveY.Evaluate(t)), 1);

    }
}
