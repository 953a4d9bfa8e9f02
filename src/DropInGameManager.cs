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
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        levelDrop = FileUtils.DeSerialXML<LevelDrop[]>(Resources.Load<TextAsset>("data/LevelDrop").text);
    }

    // Levels past the table use its last row.
    LevelDrop GetRow(int level)
    {
        return Array.Find(levelDrop, d => d.levelId == level) ?? levelDrop[levelDrop.Length - 1];
    }

    public int CanDropBluePrint(int level)
    {
        var d = Array.Find(levelDrop, o => o.levelId == level);
        return d != null && d.itemId != 0 && Var.getItemCount(d.itemId) <= 0 ? d.itemId : 0;
    }

    public int GetDropCoinCount(int level)
    {
        return GetRow(level).coin;
    }

    public int[] GetTileDrops(int level)
    {
        return GetRow(level).tileItems ?? new int[0];
    }
}
