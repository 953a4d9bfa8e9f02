/*
 * On a frame with a new left click, maps the mouse to a grid cell by rounding the world x and z
 * from the city camera, then raises onClick3DWorld. It opens the building panel for a placed,
 * non-temporary building on that cell, or the unlock action if the cell is locked.
 */
using System;
using UnityEngine;

public class MapInputManager : MonoBehaviour
{
    public static event Action onClick3DWorld;

    void Update()
    {
        if (!Input.GetMouseButtonDown(0)) return;
        Vector3 pos = CityManager.Instance.mainCam.ScreenToWorldPoint(Input.mousePosition);
        int h = Mathf.RoundToInt(pos.x);
        int v = Mathf.RoundToInt(pos.z);
        // Listeners hear every click, including ones that land outside the map.
        if (onClick3DWorld != null) onClick3DWorld();
        TileMapManager map = TileMapManager.Instance;
        if (h < 0 || v < 0 || h >= map.width || v >= map.height) return;
        Node node = map.nodes[h, v];
        if (node.targetBuilding != null && !node.targetBuilding.data.tmpData)
        {
            UICity.instance.ShowPopBuildPanel(node.targetBuilding);
        }
        else if (node.locked)
        {
            UICity.instance.OnUnlockTileClick();
        }
    }

    void OnDestroy()
    {
        onClick3DWorld = null;
    }
}
