/*
 * Attribute for fields and properties that holds a display name and a save/load button flag;
 * enable keeps its default true.
 */
using UnityEngine;

[System.AttributeUsage(System.AttributeTargets.Field | System.AttributeTargets.Property)]
public class UniName : PropertyAttribute
{
    public string cnName = "";
    public bool enable = true;
    public bool showSaveLoadBtn = false;
    public UniName(string name, bool showSaveLoadBtn = false)
    {
        this.cnName = name;
        this.showSaveLoadBtn = showSaveLoadBtn;
    }
}
