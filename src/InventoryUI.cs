/// <summary>
/// Opens the inventory from other screens. In this version the inventory is its own scene
/// (InventoryLogic), which has no tabs, so the category asked for is not passed on.
/// </summary>
public static class InventoryUI
{
    public enum SelectCategory
    {
        Equipment,
        TresureBox,
    }

    public static void ShowInventory(SelectCategory category)
    {
        Singleton<GameSceneManager>.Instance.LoadSceneLevel("Inventory");
    }
}
