/*
 * Controls the city scene's UI: a single instance set in Awake, references to every panel, and
 * handlers that switch between them. Menu actions hide the main menu, buff and material panels
 * before showing the requested panel. Building actions keep TileMapManager's node occupancy, the
 * build count and the building's transform in step. Static construct and upgrade events, raised
 * through the Dispantch methods, let listeners such as CoinAddRateBinding recompute. City data is
 * saved before leaving the scene, on the S key and on quit.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;


public class UICity : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the most recently woken UICity replaces any earlier one.
    /// </summary>
    public static UICity instance;

    public MainPanel mainMenu;
    public BuffStatusUI buffPanel;
    public SpeedUpPanel speedupPanel;
    public OfflinePanel offlinePanel;
    public BuildingPanel buildGroup;
    public UpgradePanel upgradeGroup;
    public PopBuildingItemPanel popBuildItemMenu;
    public ConfirmPanel confirPanel;
    public CityTipsItem tipItem;
    public PopConfirmBuildMenu popConfirmBuildMenu;
    public VideoRewardPanel videoRewardPanel;
    public MaterialPanel materialPanel;
    public GameObject materialBtn;

    public Camera uiCam;

    /// <summary>
    /// These events are static and outlive the scene, so subscribers must unsubscribe themselves.
    /// </summary>
    public static event System.Action<bool> BuildingConstructEvent;
    public static event System.Action BuildingUpdateEvent;

    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        // The flag is consumed once: entering from OnPaintClick skips the offline panel and clears
        // the flag, while any other entry shows the panel.
        if (Var.startGameFromCity)
        {
            Var.startGameFromCity = false;
        }
        else
        {
            offlinePanel.Show();
        }
        mainMenu.Show();
        buffPanel.Show();
        if (SpeedUpManager.instance != null)
        {
            SpeedUpManager.instance.TryResumeSpeedUp();
        }
    }

    public void OnBuildClick()
    {
        mainMenu.Hide();
        buildGroup.Show();
        materialPanel.Hide();
        buffPanel.Hide();
    }
    public void UpgradeBuilding(Building _target)
    {
        mainMenu.Hide();
        buffPanel.Hide();
        upgradeGroup.ShowWithBuilding(_target);
        materialPanel.Hide();
    }

    internal void OnSpeedUpClick()
    {
        mainMenu.Hide();
        buffPanel.Hide();
        materialPanel.Hide();
        speedupPanel.Show();
    }

    public void OnMateriaBtnClick()
    {
        materialBtn.SetActive(false);
        materialPanel.Show();
    }

    public void OnPaintClick()
    {
        CityManager.Instance.cityData.SaveData();
        Var.startGameFromCity = true;
        Var.ChangeScene("GameplayScene", new Color(0.05f, 0.05f, 0.05f, 1), 3.25f);
    }

    public void RemoveBuilding(Building _target)
    {
        popBuildItemMenu.OnHide();
        // Decrementing the count lowers the next CurrentPrice by one compounding step and frees a
        // slot under maxBuildCount.
        _target.buildingConfig.buildedNum--;
        UIBuildingProgressManager.Instace.RemoveProgressWidget(_target);
        CityManager.Instance.mapContainer.RemoveBuilding(_target);
        if (SoundSingleton.Instance != null)
            SoundSingleton.Instance.playSound("paint_6", false, 10f);

    }

    public void OnUnlockTileClick()
    {
        if (CanUnlockNewTile())
        {
            // The prompt shows the cost list of the next area (the model at index unlock count);
            // tiles are unlocked only if the player confirms.
            confirPanel.Show(string.Format("是否消耗 {0} 解锁一块新区域？", CityManager.Instance.unlockTileModels[Var.GetMapUnlockCount()]), () =>
            {
                TileMapManager.Instance.UnlockNewTiles();
            });
        }
    }
    /// <summary>
    /// Checks run in order: areas remaining, level reached, then each cost item; the first failure
    /// shows a tip and returns false. For example, 2 unlocks done with 2 models means the map is
    /// already at its maximum. A null cost entry only logs, with no tip.
    /// </summary>
    private bool CanUnlockNewTile()
    {
        int count = Var.GetMapUnlockCount();
        if (count >= CityManager.Instance.unlockTileModels.Length)
        {
            Debug.Log("已经无法再扩建!");
            ShowTips("已经扩建到最大啦！");
            return false;
        }
        int unlockLevel = CityManager.Instance.unlockTileModels[count].unlockLevel;
        if (Var.getLevel() < unlockLevel)
        {
            Debug.Log(string.Format("需要通过关卡{0}", unlockLevel));
            ShowTips(string.Format("解锁新区域需要通过关卡{0}", unlockLevel));
            return false;
        }
        ItemConsumeModel consume = null;
        for (int i = 0; i < CityManager.Instance.unlockTileModels[count].unlockConsumes.Length; i++)
        {
            consume = CityManager.Instance.unlockTileModels[count].unlockConsumes[i];
            if (consume == null)
            {
                Debug.Log("消耗条件配置错误！");
                return false;
            }
            if (Var.getItemCount(consume.itemId) < consume.count)
            {
                ShowTips(string.Format("解锁该区域需要 {0}！", CityManager.Instance.unlockTileModels[count]));
                Debug.Log(string.Format("需要 {0}x{1}！", ItemManager.Instance.GetItem(consume.itemId).itemName, consume.count));
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// For the rotation anchor, an unrotated building uses its start node, and a rotated one uses
    /// the node vSize - 1 further along v; start (3,4) with vSize 2 gives (3,5). The fit search
    /// passes the sizes swapped. If no fit is found, the method returns with nothing changed and
    /// the popup still open.
    /// </summary>
    public void RotateBuilding(Building _target)
    {
        Node nowNode;
        if (!_target.data.rotated)
        {
            nowNode = _target.data.startNode;
        }
        else
        {
            nowNode = TileMapManager.Instance.nodes[_target.data.startNode.h, _target.data.startNode.v + _target.data.vSize - 1];
        }
        Node availableStartNode = TileMapManager.Instance.GetSuitableNodeAroundTargetNode(nowNode, _target.data.vSize, _target.data.hSize, _target);
        if (availableStartNode != null)
        {
            // Old cells must be freed before SetNode and Rotate change the start node and sizes;
            // the new cells are marked afterwards using the swapped sizes.
            TileMapManager.Instance.SetNodeAndNeighborUsed(_target.data.startNode, _target.data.hSize, _target.data.vSize, false);
            _target.data.SetNode(availableStartNode);
            _target.data.Rotate();
            TileMapManager.Instance.SetNodeAndNeighborUsed(availableStartNode, _target.data.hSize, _target.data.vSize, true);
            Debug.Log("可以旋转");
        }
        else
        {
            Debug.Log("不可以旋转");
            return;
        }
        popBuildItemMenu.OnHide();
        // Tweens only the Y angle to the new yaw over 0.3 s, then resets scale and places the
        // building at the new start node.
        int rotateY = _target.data.Yaw;
        Vector3 toEulerAngle = new Vector3(_target.transform.localEulerAngles.x,
            rotateY, _target.transform.localEulerAngles.z);
        _target.transform.DOLocalRotate(toEulerAngle, 0.3f);
        _target.transform.localScale = Vector3.one;
        CityManager.SetPos(_target.gameObject, _target.modelContainer, availableStartNode, _target.data);
    }

    /// <summary>
    /// The null-conditional invoke makes raising these events safe when nothing is subscribed.
    /// </summary>
    internal void DispantchBuildingConstruct(bool construct)
    {
        BuildingConstructEvent?.Invoke(construct);
    }
    internal void DispantchBuildingUpgrade()
    {
        BuildingUpdateEvent?.Invoke();
    }

    public void ShowPopBuildPanel(Building builiding)
    {
        popBuildItemMenu.OnShow(builiding);
    }

    public void ShowPopConfirmBuildPanel(Building building, System.Action<bool> resault)
    {
        popConfirmBuildMenu.Show(building, resault);
    }

    public void ShowMainMenu()
    {
        mainMenu.Show();
    }
    public void ShowBuffPanel()
    {
        buffPanel.Show();
    }
    public void OnPanelHide(BasePanel panel)
    {
        if (panel)
            panel.OnHide();
    }
    public void ShowVideoRewardPanel()
    {
        videoRewardPanel.Show();
    }
    public void ShowTips(string desc, bool showVideoReward = false)
    {
        tipItem.Show(desc, showVideoReward);
    }
    #region 测试
    /// <summary>
    /// Saves, then changes scene without setting startGameFromCity, so the offline panel shows on
    /// return.
    /// </summary>
    public void OnBackMenuClick()
    {
        CityManager.Instance.cityData.SaveData();
        Var.ChangeScene("GameplayScene", new Color(0.05f, 0.05f, 0.05f, 1), 3.25f);
    }

    /// <summary>
    /// Polled every frame: pressing S saves the city data.
    /// </summary>
    private void Update()
    {
        TestCommand();
    }

    void TestCommand()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            CityManager.Instance.cityData.SaveData();
        }
    }

    private void OnApplicationQuit()
    {
        CityManager.Instance.cityData.SaveData();
    }
    #endregion
}
