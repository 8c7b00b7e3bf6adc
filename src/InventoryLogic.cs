/*
 * Inventory scene logic that sets the scene title on start and, when disabled, hands the three
 * show flags to GameDataManager.InitNewList with a trailing false.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 인벤토리 씬
/// </summary>
public class InventoryLogic : SceneLogic<InventoryLogic>
{
    [SerializeField]
    SceneTitle          sceneTitle;

    public bool         isShowEquip;
    public bool         isShowUseItem;
    public bool         isShowMaterial;

    public GameObject   rareBoxTapTutorialPanel = null;
    public GameObject   rareBoxOpenTutorialPanel = null;

    protected override void Start()
    {
        base.Start();

        sceneTitle.SetTitleImage(SceneName.inventory, this);
    }

    private void OnDisable()
    {
        // Argument order is use item, material, equip, which differs from the fields' declaration
        // order.
        GameDataManager.inst.InitNewList(isShowUseItem, isShowMaterial, isShowEquip, false);
    }
}
