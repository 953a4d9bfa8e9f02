/*
 * Holds the per-level drop table loaded from XML and answers what a level drops: a blueprint item,
 * a coin count and the items placed on tiles. One instance survives scene loads, and later copies
 * destroy themselves.
 */
using System;
using UnityEngine;

public class DropInGameManager : MonoBehaviour
{
    [Serializable]
    public class LevelDrop
    {
        public int levelId;
        public int itemId;
        public int coin;
        public int[] tileItems;
    }

    public static DropInGameManager Instance;
    public LevelDrop[] levelDrop;

    void Awake()
    {
        // A copy created by reloading a scene removes itself, so Instance keeps the first manager
        // and its table.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        levelDrop = FileUtils.DeSerialXML<LevelDrop[]>(Resources.Load<TextAsset>("data/LevelDrop").text);
    }

    LevelDrop FindRow(int level)
    {
        // Returns the first row with the level's id, or null when none matches.
        for (int i = 0; i < levelDrop.Length; i++)
        {
            if (levelDrop[i].levelId == level)
            {
                return levelDrop[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Levels past the table use its last row.
    /// </summary>
    LevelDrop GetRow(int level)
    {
        LevelDrop row = FindRow(level);
        if (row == null)
        {
            row = levelDrop[levelDrop.Length - 1];
        }
        return row;
    }

    /// <summary>
    /// The level's blueprint while the player has none of it yet, else 0. Levels past the table
    /// drop none.
    /// </summary>
    public int CanDropBluePrint(int level)
    {
        LevelDrop row = FindRow(level);
        // A row with itemId 0 drops no blueprint.
        if (row != null && row.itemId != 0 && Var.getItemCount(row.itemId) <= 0)
        {
            return row.itemId;
        }
        return 0;
    }

    public int GetDropCoinCount(int level)
    {
        return GetRow(level).coin;
    }

    public int[] GetTileDrops(int level)
    {
        // A row without tileItems gives an empty array, so callers can loop without a null check.
        return GetRow(level).tileItems ?? new int[0];
    }
}
