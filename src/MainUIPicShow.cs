/*
 * Holds only a public index, starting at 0, for other code to use.
 */
using UnityEngine;

public class MainUIPicShow : MonoBehaviour
{
    public int currentIndex = 0;
}
