/*
 * Base for panels that show and hide by toggling their GameObject, optionally hiding whenever the
 * 3D world is clicked.
 */
using UnityEngine;

public class BasePanel : MonoBehaviour
{
    public bool hideOnTouch3DWorld = true;

    public virtual void Show()
    {
        gameObject.SetActive(true);
        // Removing first keeps repeated Show calls from subscribing Hide twice.
        MapInputManager.onClick3DWorld -= Hide;
        if (hideOnTouch3DWorld)
            MapInputManager.onClick3DWorld += Hide;
    }

    public virtual void Hide()
    {
        MapInputManager.onClick3DWorld -= Hide;
        gameObject.SetActive(false);
        OnHide();
    }

    public virtual void OnHide()
    {
    }
}
