/*
 * Fills one reward icon with its thumbnail and display name, and on a tap shows that name in the
 * world map's shared text popup at the icon's position. If no thumbnail is found, the icon keeps
 * its previous sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardIconSetter : MonoBehaviour
{
    [SerializeField]
    private Image iconImage = null;

    string _nameStr = string.Empty;

    public void SetData(RewardType type, int itemId)
    {
        var result = GameExtendsMethod.GetThumbnailSprite(type, itemId, WorldLogic.mThis);
        _nameStr = GameExtendsMethod.GetRewardName(type, itemId);
        if (result != null)
        {
            iconImage.sprite = result;
        }

        // Recipes get a colored prefix of the rank label and the crafted equipment's level. For
        // example, level 3 gives the label followed by 3 in color, then a space and the name.
        if (type == RewardType.recipe)
        {
            _nameStr = string.Format(
                "<color=\"#FFD200\">{0}{1}</color> {2}",
                TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_RANK),
                Datatable.Inst.dtItemEquip[Datatable.Inst.dtItemRecipe[itemId].craftItemId].level,
                _nameStr
            );
        }
    }

    public void TouchThisButton()
    {
        WorldLogic.mThis.rewardInfoTextPopup.SetData(_nameStr, iconImage.transform.position);
    }
}
