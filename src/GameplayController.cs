/*
 * Runs a painting level. onLevelStarted builds tiles from the level's text layout, spreads the
 * level's tile drops and paints the start tile. Update then moves the painter one tile per
 * arrow-key press, painting each tile it reaches. When every tile is painted, the level is raised
 * and the completed screen is shown. The controller also shows timed tips and reloads the scene
 * for the next level.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameplayController : MonoBehaviour
{
    public static GameplayController Instance;
    /// <summary>
    /// Static, so the value outlives the scene reload started in didSelectLevelCompletedNext.
    /// </summary>
    public static bool autoStartNext;

    public UIMenu ui_Menu;
    public UIGameplay ui_Gameplay;
    public UILevelCompleted ui_LevelCompleted;
    public LoadingPanel loadingPanel;
    public Text tipText;
    public Transform tileContainer;
    public Transform painter;
    public int[] dropItems = new int[0];
    public bool loading;

    List<TileController> tiles = new List<TileController>();
    TileController current;
    bool playing;

    void Awake()
    {
        Instance = this;
        // Coming from the city goes straight to painting.
        if (Var.startGameFromCity)
        {
            autoStartNext = true;
        }
    }

    public void onLevelStarted()
    {
        ui_Menu.animateOnExit();
        ui_Gameplay.StartGame();
        int level = Var.getLevel();
        // Layout rows are split by '/': S = start tile, o = tile, anything else = no tile.
        var maps = FileUtils.DeSerialXML<string[]>(Resources.Load<TextAsset>("data/LevelMap").text);
        // Layouts repeat; with 5 layouts, level 7 uses index 1.
        var rows = maps[(level - 1) % maps.Length].Split('/');
        for (int z = 0; z < rows.Length; z++)
        {
            for (int x = 0; x < rows[z].Length; x++)
            {
                if (rows[z][x] != 'S' && rows[z][x] != 'o') continue;
                var t = new GameObject("Tile_" + x + "_" + -z).AddComponent<TileController>();
                t.transform.SetParent(tileContainer);
                // Row z is placed at world z equal to -z, so the first row sits at 0 and later
                // rows run toward negative z. Tiles are listed row by row, left to right.
                t.transform.localPosition = new Vector3(x, 0, -z);
                t.x_pos = x;
                t.z_pos = -z;
                t.isPainterStartTile = rows[z][x] == 'S';
                tiles.Add(t);
            }
        }
        // Drops go on the last tiles, never on the start tile.
        var drops = DropInGameManager.Instance.GetTileDrops(level);
        dropItems = new int[tiles.Count];
        // Drops fill from the last tile backward and stop before index 0, so at most Count - 1 are
        // placed. For example, 4 tiles with drops {7, 8} give {0, 0, 8, 7}.
        for (int i = 0; i < drops.Length && i < tiles.Count - 1; i++)
        {
            dropItems[tiles.Count - 1 - i] = drops[i];
        }
        for (int i = 0; i < tiles.Count; i++)
        {
            tiles[i].SetDropItem(dropItems[i]);
        }
        Debug.Log("关卡 " + level + " 开始，共 " + tiles.Count + " 格");
        playing = true;
        Paint(GetStartTile());
    }

    TileController GetStartTile()
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i].isPainterStartTile)
            {
                return tiles[i];
            }
        }
        return null;
    }

    TileController GetTile(int x, int z)
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            if (tiles[i].x_pos == x && tiles[i].z_pos == z)
            {
                return tiles[i];
            }
        }
        return null;
    }

    bool AllPainted()
    {
        for (int i = 0; i < tiles.Count; i++)
        {
            if (!tiles[i].isPainted)
            {
                return false;
            }
        }
        return true;
    }

    void Update()
    {
        if (!playing) return;
        int dx = 0;
        if (Input.GetKeyDown(KeyCode.LeftArrow))
        {
            dx = -1;
        }
        else if (Input.GetKeyDown(KeyCode.RightArrow))
        {
            dx = 1;
        }
        int dz = 0;
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            dz = -1;
        }
        else if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            dz = 1;
        }
        // Returns when nothing was pressed. Pressing both axes in one frame moves diagonally.
        if (dx == 0 && dz == 0) return;
        TileController next = GetTile(current.x_pos + dx, current.z_pos + dz);
        // Moves only onto an existing tile, so gaps in the layout block the painter.
        if (next != null)
        {
            Paint(next);
        }
    }

    void Paint(TileController t)
    {
        current = t;
        painter.position = t.transform.position;
        if (!t.isPainted)
        {
            t.isPainted = true;
            Debug.Log("涂色 " + t.x_pos + "," + t.z_pos);
        }
        // Called on every visit, including visits to tiles that are already painted.
        t.MoveTriggerThis();
        if (AllPainted())
        {
            // Input stops before the level-up, so no further moves reach the finished level.
            playing = false;
            Var.LevelUp();
            Debug.Log("过关！");
            ui_LevelCompleted.gameObject.SetActive(true);
            ui_LevelCompleted.OnLevelComplete();
            ui_LevelCompleted.refreshRemoveAdsButton();
        }
    }

    public void ShowTips(string text, float delaySec = 1f, Action call = null)
    {
        Debug.Log(text);
        tipText.text = text;
        tipText.gameObject.SetActive(true);
        StartCoroutine(HideTips(delaySec, call));
    }

    IEnumerator HideTips(float delaySec, Action call)
    {
        // Waits at least delaySec of frame time. With 0, the tip hides at once, inside the
        // StartCoroutine call.
        for (float t = 0; t < delaySec; t += Time.deltaTime)
        {
            yield return null;
        }
        tipText.gameObject.SetActive(false);
        if (call != null) call();
    }

    public void didSelectLevelCompletedNext()
    {
        // Ignores repeated taps while the scene is loading.
        if (loading) return;
        autoStartNext = true;
        loading = true;
        Var.ChangeScene("GameplayScene", new Color(0.05f, 0.05f, 0.05f, 1f), 3.25f);
    }
}
