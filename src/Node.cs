/*
 * One grid cell at coordinates (h, v), linked both ways with its Tile. The constructor sets
 * tile.node to this node, so tile must not be null. The cell's position is read from the tile's
 * local position, and locked starts as true.
 */
using System;
using UnityEngine;

[Serializable]
public class Node
{
    public int h;
    public int v;
    public bool used;
    public bool locked = true;
    public Tile tile;
    public Building targetBuilding;

    public Node(int _h, int _v, Tile _tile, bool _used = false)
    {
        h = _h;
        v = _v;
        tile = _tile;
        used = _used;
        tile.node = this;
    }

    public override string ToString()
    {
        return string.Format("({0}, {1})", h, v);
    }

    public Vector3 GetNodePosition()
    {
        return tile.transform.localPosition;
    }
}
