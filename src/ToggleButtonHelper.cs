/*
 * Shows exactly one of two toggle objects: both are hidden first, then activeToggle or
 * inactiveToggle is switched on.
 */
using UnityEngine;

public class ToggleButtonHelper : MonoBehaviour
{
    public GameObject activeToggle;
    public GameObject inactiveToggle;

    public void setActiveState(bool active)
    {
        activeToggle.SetActive(false);
        inactiveToggle.SetActive(false);

        if (active == true)
        {
            activeToggle.SetActive(true);
        }
        else
        {
            inactiveToggle.SetActive(true);
        }
    }
}
