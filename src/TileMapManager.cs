/*
 * Builds a width by height grid of Tile clones with one Node per cell, and locks cells by their
 * square ring around the centre and the saved unlock count. UnlockNewTiles spends items and opens
 * one more ring. Placement asks GetSuitableNodeAroundTargetNode for a free footprint,
 * SetNodeAndNeighborUsed records the covering building, and RemoveBuilding undoes it. Footprints
 * grow from a start node toward higher h and v.
 */
using UnityEngine;

public class TileMapManager : MonoBehaviour
{
    public static TileMapManager Instance;
    public Tile tilePrefab;
    public int width = 8;
    public int height = 8;
    // Ring 1 (the centre 4x4) is open at first; each unlock step opens the next ring.
    public int firstRing = 1;
    public Node[,] nodes;

    void Awake()
    {
        Init();
    }

    public void Init()
    {
        Instance = this;
        // Init can run before Awake when called from elsewhere; this guard keeps the grid from
        // being built twice while Instance is still refreshed.
        if (nodes != null) return;
        nodes = new Node[width, height];
        for (int h = 0; h < width; h++)
        {
            for (int v = 0; v < height; v++)
            {
                Tile tile = Instantiate(tilePrefab, transform);
                tile.name = "Tile_" + h + "_" + v;
                tile.transform.localPosition = new Vector3(h, 0, v);
                nodes[h, v] = new Node(h, v, tile);
            }
        }
        RefreshTile();
    }

    bool InOpenRing(Node n)
    {
        // Ring is half the larger distance from the centre in doubled coordinates. With width 8, h
        // 3 or 4 gives 1/2 = 0, h 2 gives 3/2 = 1 and h 0 gives 7/2 = 3, so rings 0 to 3 are the
        // 2x2, 4x4, 6x6 and 8x8 squares.
        int r = Mathf.Max(Mathf.Abs(2 * n.h - width + 1), Mathf.Abs(2 * n.v - height + 1)) / 2;
        return r <= firstRing + Var.GetMapUnlockCount();
    }

    public void RefreshTile()
    {
        foreach (Node n in nodes)
        {
            n.locked = !InOpenRing(n);
            n.tile.RefreshTile();
        }
    }

    public void UnlockNewTiles()
    {
        int count = Var.GetMapUnlockCount();
        UnlcokTileModel[] models = CityManager.Instance.unlockTileModels;
        // The bounds check comes first so models[count] is never read past the end; once every
        // model is used, further calls do nothing.
        if (count >= models.Length || Var.getLevel() < models[count].unlockLevel || !models[count].CanReachUnlockCondition()) return;
        foreach (var c in models[count].unlockConsumes)
        {
            Var.ReduceItemCount(c.itemId, c.count);
        }
        Var.AddMapUnlockCount();
        // Only nodes that change from locked to open get OnTileUnlock.
        foreach (Node n in nodes)
        {
            if (n.locked && InOpenRing(n))
            {
                n.locked = false;
                n.tile.RefreshTile();
                n.tile.OnTileUnlock();
            }
        }
        UICity.instance.ShowTips("成功解锁新区域！");
    }

    bool Fits(Node start, int hSize, int vSize, Building self)
    {
        // start is the lowest-h, lowest-v corner of the footprint.
        if (start.h + hSize > width || start.v + vSize > height) return false;
        for (int i = 0; i < hSize; i++)
        {
            for (int j = 0; j < vSize; j++)
            {
                Node n = nodes[start.h + i, start.v + j];
                // A node already used by self counts as free, so a moved building may overlap its
                // old cells; with self null, every used node blocks.
                if (n.locked || (n.used && (self == null || n.targetBuilding != self))) return false;
            }
        }
        return true;
    }

    public Node GetSuitableNodeAroundTargetNode(Node target, int hSize, int vSize, Building self)
    {
        Node best = null;
        int bestDist = int.MaxValue;
        foreach (Node n in nodes)
        {
            int d = (n.h - target.h) * (n.h - target.h) + (n.v - target.v) * (n.v - target.v);
            // Uses squared distance with a strict less-than: ties keep the node met first, and the
            // result is null when the footprint fits nowhere.
            if (d < bestDist && Fits(n, hSize, vSize, self))
            {
                best = n;
                bestDist = d;
            }
        }
        return best;
    }

    BuildingData GetDataStartingOn(Node start)
    {
        foreach (var d in CityManager.Instance.cityData.buildingDatas)
        {
            if (d.startNode == start)
            {
                return d;
            }
        }
        return null;
    }

    /// <summary>
    /// Marks the footprint; the building is the one whose data starts on that node. Tiles stay
    /// selected while it awaits confirmation.
    /// </summary>
    public void SetNodeAndNeighborUsed(Node start, int hSize, int vSize, bool used)
    {
        BuildingData data = null;
        if (used)
        {
            // The BuildingData must already be in buildingDatas with this startNode, otherwise
            // nodes are marked used with no targetBuilding.
            data = GetDataStartingOn(start);
        }
        for (int i = 0; i < hSize; i++)
        {
            for (int j = 0; j < vSize; j++)
            {
                Node n = nodes[start.h + i, start.v + j];
                n.used = used;
                n.targetBuilding = data != null ? data.target : null;
                if (data != null && data.tmpData)
                {
                    n.tile.OnSelected();
                }
                else
                {
                    n.tile.OnCancelSelected();
                }
            }
        }
    }

    public void RemoveBuilding(Building building)
    {
        BuildingData data = building.data;
        SetNodeAndNeighborUsed(data.startNode, data.hSize, data.vSize, false);
        CityManager.Instance.cityData.buildingDatas.Remove(data);
        building.enabled = false;
        Destroy(building.gameObject);
        if (!data.tmpData) CityManager.Instance.cityData.SaveData();
        UICity.instance.DispantchBuildingConstruct(false);
    }
}
