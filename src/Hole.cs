/*
 * A Mask that inverts its raycast rule: points inside its rect are rejected so clicks fall
 * through, and points outside are accepted. When not active and enabled, every point is accepted.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hole : Mask {
    public override bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (!isActiveAndEnabled) return true;
        return !RectTransformUtility.RectangleContainsScreenPoint(rectTransform, sp, eventCamera);
    }
}
