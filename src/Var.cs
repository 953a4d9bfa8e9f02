/*
 * Keeps persistent player state in PlayerPrefs: level (default 1), item and currency amounts as
 * floats under "item_<id>", blueprint-seen flags, play counters and the map unlock count. Every
 * amount change goes through SetItemCount, which stores the new total and dispatches a
 * CurrencyChangeEvent; currencies are items reached through CurrencyItemId. ChangeScene loads a
 * scene on a coroutine hosted by a runner object kept across loads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Var
{
    public static bool startGameFromCity;
    public static bool did_see_main_menu;

    public static int getLevel()
    {
        return PlayerPrefs.GetInt("level", 1);
    }

    public static void LevelUp()
    {
        PlayerPrefs.SetInt("level", getLevel() + 1);
    }

    public static float getItemCount(int itemId, float defaultValue = 0)
    {
        return PlayerPrefs.GetFloat("item_" + itemId, defaultValue);
    }

    public static void addItemCount(int itemId, float count, Umeng.GA.BonusSource source)
    {
        SetItemCount(itemId, getItemCount(itemId) + count);
    }

    public static void ReduceItemCount(int itemId, float count)
    {
        // No floor is applied, so a count can drop below zero.
        SetItemCount(itemId, getItemCount(itemId) - count);
    }

    static void SetItemCount(int itemId, float value)
    {
        PlayerPrefs.SetFloat("item_" + itemId, value);
        // The currency type follows from the id alone, as ItemConfig.itemType reads it.
        ItemConfig item = new ItemConfig();
        item.itemId = itemId;
        CurrencyChangeEvent e = new CurrencyChangeEvent(null);
        e.currencyType = item.itemType;
        // Listeners get the new total, not the change.
        e.value = value;
        EventDispatcher.DispatchEvent(CurrencyChangeEvent.EVENT_NAME, e);
    }

    static int CurrencyItemId(ItemType type)
    {
        // Every type other than COIN, ITEM included, maps to the diamond id.
        return type == ItemType.COIN ? ConstGameData.COIN_ITEM_ID : ConstGameData.DIAMOND_ITEM_ID;
    }

    public static float getCurrency(ItemType type)
    {
        return getItemCount(CurrencyItemId(type));
    }

    public static void addCurrency(ItemType type, float count, Umeng.GA.BonusSource source)
    {
        addItemCount(CurrencyItemId(type), count, source);
    }

    public static void ReduceCurrency(ItemType type, float count)
    {
        ReduceItemCount(CurrencyItemId(type), count);
    }

    public static void AddClaimItems(List<ItemClaim> claims, Umeng.GA.BonusSource source, int multiply = 1)
    {
        foreach (var c in claims)
        {
            // Each count is scaled, so a claim of 50 with multiply 2 adds 100.
            addItemCount(c.itemId, c.count * multiply, source);
        }
    }

    /// <summary>
    /// A blueprint owned but not yet announced; announcing is remembered.
    /// </summary>
    public static int IsGetNewBluePrint()
    {
        // Reading marks the id as seen, so each blueprint is returned once: repeated calls walk
        // levelDrop in order and give 0 when none is left, and id 0 entries are skipped.
        foreach (var d in DropInGameManager.Instance.levelDrop)
        {
            if (d.itemId != 0 && getItemCount(d.itemId) > 0 && PlayerPrefs.GetInt("bp_seen_" + d.itemId) == 0)
            {
                PlayerPrefs.SetInt("bp_seen_" + d.itemId, 1);
                return d.itemId;
            }
        }
        return 0;
    }

    public static void AddIntoPaintCount()
    {
        PlayerPrefs.SetInt("paint_count", PlayerPrefs.GetInt("paint_count") + 1);
    }

    public static void AddIntoCityCount()
    {
        PlayerPrefs.SetInt("city_count", PlayerPrefs.GetInt("city_count") + 1);
    }

    public static int GetMapUnlockCount()
    {
        return PlayerPrefs.GetInt("map_unlock", 0);
    }

    public static void AddMapUnlockCount()
    {
        PlayerPrefs.SetInt("map_unlock", GetMapUnlockCount() + 1);
    }

    class Runner : MonoBehaviour { }
    static Runner runner;

    public static void ChangeScene(string scene, Color fadeColor, float fadeSpeed, Action onComplete = null, Action<float> onProgress = null)
    {
        // Var is static and cannot run coroutines itself; the runner is made once and kept across
        // loads so the loading coroutine survives the scene switch.
        if (runner == null)
        {
            var go = new GameObject("SceneLoader");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        runner.StartCoroutine(Load(scene, onComplete, onProgress));
    }

    static IEnumerator Load(string scene, Action onComplete, Action<float> onProgress)
    {
        var op = SceneManager.LoadSceneAsync(scene);
        // Activation is held back, so progress stops at 0.9. The callbacks then see 1, and
        // onComplete runs before the new scene replaces the old one.
        op.allowSceneActivation = false;
        while (op.progress < 0.9f)
        {
            if (onProgress != null) onProgress(op.progress);
            yield return null;
        }
        if (onProgress != null) onProgress(1f);
        if (onComplete != null) onComplete();
        op.allowSceneActivation = true;
    }
}
