/*
 * Shows one quest reward as an icon and a count, and reports taps back to its owner. SetData
 * stores the reward's type, id and list index along with a callback. It resolves the icon from the
 * thumbnail name in the data table for that reward type, or from a shared UI image name for
 * currencies. TouchThisButton hands the stored type, id and index back through the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestRewardCell : MonoBehaviour
{
    [SerializeField]
    private Image           iconImage;

    [SerializeField]
    private Text            countText;



    private RewardType      _type;
    private int             _id;

    private int             _index;

    /// <summary>
    /// Receives the stored type, id and index. While it is null, taps do nothing, including before
    /// SetData has run.
    /// </summary>
    private Action<RewardType, int, int>  _touchCB;








    /// <summary>
    /// The count is shown as plain digits, e.g. 1500 appears as "1500". The index is kept only so
    /// the callback can tell cells apart.
    /// </summary>
    public void SetData(RewardType type, int id, int count, int index, Action<RewardType, int, int> touchCB)
    {
        _type           = type;
        _id             = id;
        iconImage.sprite= GetRewardSprite(type, id);
        countText.text  = count.ToString();

        _index          = index;

        _touchCB        = touchCB;

    }


    public void TouchThisButton()
    {
        if (_touchCB != null)
        {
            _touchCB(_type, _id, _index);
        }
    }



    /// <summary>
    /// Item kinds look up their row by id and use its thumbnail. Currencies ignore the id and use a
    /// shared UI image name. Exp, and any type without a case, leaves the name null.
    /// </summary>
    private Sprite GetRewardSprite(RewardType type, int id)
    {
        string spriteName   = null;

        switch(type)
        {
            // Recipes come from the recipe table, keyed by the same id passed to SetData.
            case RewardType.recipe: 
                    {
                        var recipeInfo  = Datatable.Inst.dtItemRecipe[id];
                        spriteName      = recipeInfo.thumbnail;
                    }
                    break;
            // These five reward kinds share the usable-item table.
            case RewardType.enchant:
            case RewardType.book:
            case RewardType.key:
            case RewardType.ticket:
            case RewardType.chronoglass:
                    { 
                        var itemInfo    = Datatable.Inst.dtItemUse[id];
                        spriteName      = itemInfo.thumbnail;
                    }
                    break;
            case RewardType.material: 
                    { 
                        var materialInfo    = Datatable.Inst.dtItemMaterial[id];
                        spriteName          = materialInfo.thumbnail; 
                    }
                    break;
            case RewardType.gold:
                    { 
                        // The enum value is turned into a string and used as the key for the
                        // localized UI image name.
                        spriteName          = Datatable.Inst.dtUIImage.GetML(TextConst.ENUM_REWARDTYPE_GOLD.ToString());
                    }
                    break;
            case RewardType.crystal:
                    {
                        spriteName          = Datatable.Inst.dtUIImage.GetML(TextConst.ENUM_REWARDTYPE_CRYSTAL.ToString());
                    }
                    break;
            case RewardType.energy:
                    {
                        spriteName          = Datatable.Inst.dtUIImage.GetML(TextConst.ENUM_REWARDTYPE_ENERGY.ToString());
                    }
                    break;
            case RewardType.fp:
                    {
                        spriteName          = Datatable.Inst.dtUIImage.GetML(TextConst.ENUM_REWARDTYPE_FP.ToString());
                    }
                    break;
            case RewardType.pvpcoin:
                    {
                        spriteName          = Datatable.Inst.dtUIImage.GetML(TextConst.ENUM_REWARDTYPE_PVPCOIN.ToString());
                    }
                    break;
            case RewardType.exp:
                    {
                        Debug.LogWarning("1111");
                    }
                    break;
        }


        // With no name, null is returned and the icon's sprite is cleared, so a reused cell drops
        // its previous icon.
        if (string.IsNullOrEmpty(spriteName) == true)
        {
            return null;
        }

        return SceneLogicInfo.current.GetSprite(spriteName);
    }


}
