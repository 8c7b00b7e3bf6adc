using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Inventory scene's pages (equipment, use items, materials, boxes), each listing what the logged-in
/// user holds; other screens open it on a category. Showing a page sets InventoryLogic's flag for it, so
/// the new marks of that list clear when the inventory closes. This version sends no request that sells
/// an item or opens a kept box, so the pages only list.
/// </summary>
public class InventoryUI : MonoBehaviour
{
    public enum SelectCategory
    {
        Equipment,
        TresureBox,
    }

    const int EquipPage = 0, UseItemPage = 1, MaterialPage = 2, BoxPage = 3;

    static SelectCategory s_Category;

    [SerializeField]
    TapButtons tapButtons;

    // equipment, use items, materials, boxes (the box page carries TreasureItemInfoView's guide)
    [SerializeField]
    GameObject[] pages;

    public static void ShowInventory(SelectCategory category)
    {
        s_Category = category;
        Singleton<GameSceneManager>.Instance.LoadSceneLevel("Inventory");
    }

    void Start()
    {
        var logic = InventoryLogic.mThis;
        var user = LDHandler.Inst.m_PlayUser;

        // the equipment in the bag, then what the characters wear (the cell names the wearer)
        foreach (var equip in user.Equipments.Values.Concat(user.EquipmentsSet.Values))
            NewCell<EquipmentItemCell>(EquipPage, Strings.GetResourcePath(Strings.Path.UIInventory, "EquipmentItemCell")).SetData(equip, logic);
        foreach (var item in user.UseItems.Values.Where(x => x.count > 0))
            NewCell<Text>(UseItemPage, Strings.GetResourcePath(Strings.Path.UIInventory, "UseItemCell")).text = item.dtData.itemName + " " + item.count;
        foreach (var material in user.Materials.Values.Where(x => x.count > 0))
            NewCell<InventoryMaterialCell>(MaterialPage, Strings.Path.InventoryMaterialCell).SetData(material, logic, null);
        foreach (var box in user.Boxes.Values)
            NewCell<Text>(BoxPage, Strings.GetResourcePath(Strings.Path.UIInventory, "BoxCell")).text = RewardType.rarebox.GetRewardName(box.id);

        var t = Datatable.Inst.dtUIText;
        tapButtons.SetData(new[] { t.GetML(TextConst.INVENTORY_MENU_EQUIP), t.GetML(TextConst.INVENTORY_MENU_USE),
            t.GetML(TextConst.ENUM_REWARDTYPE_MATERIAL), t.GetML(TextConst.INVENTORY_MENU_BOX) },
            s_Category == SelectCategory.TresureBox ? BoxPage : EquipPage, ShowPage);
    }

    T NewCell<T>(int page, string path) where T : Component
    {
        var cell = Singleton<ObjectFactory>.Instance.CreateGameObject(path);
        pages[page].transform.AddChild(cell);
        return cell.GetOrAddComponent<T>();
    }

    void ShowPage(int page, bool isInit)
    {
        for (int i = 0; i < pages.Length; i++)
            pages[i].SetActive(i == page);

        var logic = InventoryLogic.mThis;
        logic.isShowEquip |= page == EquipPage;
        logic.isShowUseItem |= page == UseItemPage;
        logic.isShowMaterial |= page == MaterialPage;
    }
}
