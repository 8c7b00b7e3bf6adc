/*
 * Fills one reward cell with a thumbnail and a count from a RewardObject, choosing the image key
 * by reward type. Currency rewards take their key from the UI image table. Material, recipe and
 * usable-item rewards take the thumbnail of the table row that matches the reward id.
 */
using Common.ResourceManager;
using UnityEngine;
using UnityEngine.UI;

public class TimeSandRewardCellPrefab : MonoBehaviour
{
    [SerializeField] private Image thumbImage;
    [SerializeField] private Text countText;

    public void SetData(RewardObject rewardObject, ISceneLogic scene)
    {
        string key = string.Empty;
        switch (rewardObject.type)
        {
            case RewardType.exp:
                Debug.LogWarning("1111");
                break;
            case RewardType.gold:
                key = Datatable.Inst.dtUIImage.GetML(TextConst.ENUM_REWARDTYPE_GOLD.ToString());
                this.countText.text = rewardObject.count.ToString();
                break;
            case RewardType.crystal:
                key = Datatable.Inst.dtUIImage.GetML(TextConst.ENUM_REWARDTYPE_CRYSTAL.ToString());
                break;
            case RewardType.energy:
                key = Datatable.Inst.dtUIImage.GetML(TextConst.ENUM_REWARDTYPE_ENERGY.ToString());
                break;
            case RewardType.fp:
                key = Datatable.Inst.dtUIImage.GetML("ENUM_MONEYTYPE_FP");
                break;
            case RewardType.material:
                Datatable.ItemMaterial itemMaterial = Datatable.Inst.dtItemMaterial[rewardObject.id];
                key = itemMaterial.thumbnail;
                break;
            case RewardType.recipe:
                Datatable.ItemRecipe itemRecipe = Datatable.Inst.dtItemRecipe[rewardObject.id];
                key = itemRecipe.thumbnail;
                break;
            case RewardType.enchant:
            case RewardType.book:
            case RewardType.key:
            case RewardType.ticket:
            // Enchant, book, key, ticket and chronoglass rewards all share the usable-item table.
            case RewardType.chronoglass:
                Datatable.ItemUse item_use = Datatable.Inst.dtItemUse[rewardObject.id];
                key = item_use.thumbnail;
                break;
        }

        // The chosen key is split into atlas and sprite names and resolved through the scene
        // passed in; the count is written for every type.
        this.thumbImage.sprite = scene.GetSprite(key.GetAtlasName(), key.GetSpriteName());
        this.countText.text = rewardObject.count.ToString();
    }
}
