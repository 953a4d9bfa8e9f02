/*
 * Keeps one progress widget per building, created from a prefab under this object and looked up by
 * the Building key for progress and production updates.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIBuildingProgressManager : MonoBehaviour
{
    private static UIBuildingProgressManager instance;

    public GameObject progressItemPrefab;
    Dictionary<Building, UIBuildingProgress> widgetList = new Dictionary<Building, UIBuildingProgress>();

    static public UIBuildingProgressManager Instace
    {
        get {

            if(instance == null)
            {
                instance = FindObjectOfType<UIBuildingProgressManager>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    public void Clear()
    {
       
        // Only forgets the entries; the widget objects stay in the scene.
        widgetList.Clear();
    }

    /// <summary>
    /// The direct indexer throws if AddProgressWidget was not called for this building first; the
    /// same holds for ProductComplete.
    /// </summary>
    public void UpdateWidgetProgress(Building building, float progress)
    {
        
        widgetList[building].SetProgress(progress);
    }

    public void ProductComplete(Building building ,float price)
    {

        widgetList[building].ProdectComplete(price);
    }

    public void RemoveProgressWidget(Building building)
    {
 
        if (widgetList.ContainsKey(building))
        {
            widgetList[building].Clear();
            Destroy(widgetList[building].gameObject);

            widgetList.Remove(building);
        }
    }

    public void AddProgressWidget(Building building)
    {
        var obj = Instantiate(progressItemPrefab, transform);
        var progress = obj.GetComponent<UIBuildingProgress>();
        progress.Init(building);
        // Dictionary.Add throws if the building already has a widget.
        widgetList.Add(building , progress);
    }
}
