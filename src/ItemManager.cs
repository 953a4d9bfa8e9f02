/*
 * Keeps one persistent item table, loaded from an XML text resource, and looks items up by id.
 * Awake keeps the first instance, destroys later copies and loads the config. Instance falls back
 * to a scene search and logs an error if none exists.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    ItemConfig[] items;

    static ItemManager instance;

    void Awake()
    {
        // A later copy destroys itself before loading, so the table is read only by the kept
        // instance.
        if(instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        LoadConfig();
    }

    void LoadConfig()
    {
        string content = Resources.Load<TextAsset>("data/ItemConfig").text;
        items = FileUtils.DeSerialXML<ItemConfig[]>(content);
    }

    public ItemConfig GetItem(int itemId)
    {
        // Linear scan that returns the first match, or null when no item has the id.
        for(int i = 0; i < items.Length; i++)
        {
            if(items[i].itemId == itemId)
            {
                return items[i];
            }
        }
        return null;
    }

    public static ItemManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<ItemManager>();
            }

            if (instance == null)
            {
                Debug.LogError("这个场景没有ItemManager，请从主场景打开！");
            }
            return instance;
        }
    }
}
