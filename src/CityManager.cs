/*
 * Sets up the city at load and holds its shared state: the building config, the tile map and the
 * saved CityData. Awake loads the configs, initialises the map, then recreates every saved
 * building. Each one gets its config counted, its node restored from the saved h and v, a model
 * instantiated and positioned, its footprint marked used, and a progress widget when it is a
 * producing building. BuildingPanel also uses CreateBuilding to place previews.
 */
using UnityEngine;
using DG.Tweening;

public class CityManager : MonoBehaviour
{
    public static CityManager Instance;
    public Camera mainCam;
    public TileMapManager mapContainer;
    public UnlcokTileModel[] unlockTileModels;
    public BuildingConfig buildingConfig = new BuildingConfig();
    public CityData cityData;

    /// <summary>
    /// Loaded in Awake: UICity.Start (offline panel, speed-up resume) reads the city.
    /// </summary>
    void Awake()
    {
        Instance = this;
        buildingConfig.LoadConfig();
        unlockTileModels = FileUtils.DeSerialXML<UnlcokTileModel[]>(Resources.Load<TextAsset>("data/CityUnlockTileConfig").text);
        // The map is initialised before nodes are indexed in the loop below.
        mapContainer.Init();
        cityData = CityData.Load();
        // Iterates over a copy so records can be removed inside the loop. Records with an unknown
        // id, or left over as previews, are dropped.
        foreach (var d in cityData.buildingDatas.ToArray())
        {
            BuildingBuildConfig config = GetConfig(d.buildingId);
            if (config == null || d.tmpData)
            {
                cityData.buildingDatas.Remove(d);
                continue;
            }
            config.NewBuilding();
            d.SetNode(mapContainer.nodes[d.h, d.v]);
            Building b = CreateBuilding(config, d);
            mapContainer.SetNodeAndNeighborUsed(d.startNode, d.hSize, d.vSize, true);
            if (config.buildingType == BuildingType.Building)
            {
                UIBuildingProgressManager.Instace.AddProgressWidget(b);
            }
        }
    }

    public BuildingBuildConfig GetConfig(int id)
    {
        // Looks up buildings, then ornaments, then buffs, and returns null when no table has the
        // id.
        BuildingBuildConfig config = buildingConfig.GetBuildingConfigById(id);
        if (config == null)
        {
            config = buildingConfig.GetOrnamentConfigById(id);
        }
        if (config == null)
        {
            config = buildingConfig.GetBuffConfigById(id);
        }
        return config;
    }

    public Building CreateBuilding(BuildingBuildConfig config, BuildingData d)
    {
        string path;
        if (config.buildingType == BuildingType.Building)
        {
            path = ConstGameData.BUILDING_PATH;
        }
        else if (config.buildingType == BuildingType.Ornament)
        {
            path = ConstGameData.ORNAMENT_PATH;
        }
        else
        {
            path = ConstGameData.BUFF_PATH;
        }
        // The prefab path is the type's folder constant followed by the id.
        GameObject go = Instantiate(Resources.Load<GameObject>(path + config.buildingId), mapContainer.transform);
        Building b = go.AddComponent<Building>();
        b.buildingConfig = config;
        b.data = d;
        b.modelContainer = mapContainer.transform;
        // Linking the data to its building lets the data's cost, income and upgrade queries work.
        d.target = b;
        b.Upgrade();
        go.transform.localEulerAngles = new Vector3(0, d.Yaw, 0);
        SetPos(go, b.modelContainer, d.startNode, d);
        return b;
    }

    /// <summary>
    /// The building stands at the centre of its footprint (sizes already swapped when rotated).
    /// </summary>
    public static void SetPos(GameObject go, Transform modelContainer, Node startNode, BuildingData data)
    {
        go.transform.SetParent(modelContainer, false);
        // For example, a 2 by 3 footprint shifts 0.5 in x and 1 in z from the start node.
        go.transform.localPosition = startNode.GetNodePosition() + new Vector3((data.hSize - 1) * 0.5f, 0, (data.vSize - 1) * 0.5f);
    }

    public void MoveCameraToTargetPos(Vector3 pos)
    {
        Transform t = mainCam.transform;
        // Keeps the camera's height and tweens x and z over 0.5 s.
        t.DOLocalMove(new Vector3(pos.x, t.localPosition.y, pos.z), 0.5f);
    }

    void OnDestroy()
    {
        // The cast skips Unity's destroyed check: when the scene unloads, the speed-up manager may
        // be destroyed before this, and the leave time must still be saved.
        if ((object)SpeedUpManager.instance != null)
        {
            SpeedUpManager.instance.LeaveSpeedUp();
        }
    }
}
