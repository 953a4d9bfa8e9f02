/*
 * Shows exactly one of two state objects: both are hidden first, then activeState or inactiveState
 * is turned on.
 */
using UnityEngine;

public class StarScript : MonoBehaviour
{
    public int index;
    public GameObject activeState;
    public GameObject inactiveState;

    public void refreshState(bool active)
    {
        activeState.SetActive(false);
        inactiveState.SetActive(false);

        if (active)
        {
            activeState.SetActive(true);
        }
        else
        {
            inactiveState.SetActive(true);
        }
    }
}
