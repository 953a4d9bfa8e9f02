/*
 * Holds the icon and count fields of a material entry.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMaterialItem : MonoBehaviour
{
    public Image icon;
    public Text count;
    void Start()
    {

    }

    void Update()
    {

    }
}
