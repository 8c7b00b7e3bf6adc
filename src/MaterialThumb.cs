/*
 * Shows one material a recipe needs as an owned/required count, red when short, and offers a
 * quick-link button to gather more only while the player is short. GetIsOKCraftMaterial reports
 * whether the last SetData found enough owned.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class MaterialThumb : MonoBehaviour 
{
    [SerializeField]
    private Text countText;
    [SerializeField]
    private Image thumbImage;
    [SerializeField]
    private Button dungeonButton;

    /// <summary>
    /// Both start at -1, so GetIsOKCraftMaterial returns true before any SetData.
    /// </summary>
    private int _recipeMaterialCount = -1;
    private int _userMaterialCount = -1;

    public bool GetIsOKCraftMaterial()
    {
        return _userMaterialCount >= _recipeMaterialCount;
    }

    public void SetData(__Datatable.ItemRecipeAndMaterial.RecipeMaterialData recipeMaterialData, Action<int,int> cb)
    {
        LDHandler.User user = LDHandler.Inst.m_PlayUser;

        // A null entry hides the thumb and leaves the counts from any earlier call as they were.
        if (recipeMaterialData == null)
        {
            this.gameObject.SetActive(false);
            return;
        }

        _userMaterialCount = user.Materials.ContainsKey(recipeMaterialData.itemMaterial.itemId) ? user.Materials[recipeMaterialData.itemMaterial.itemId].count : 0;
        _recipeMaterialCount = recipeMaterialData.materialCount;

        // Owning 2 of 5 gives a red 2/5 and the quick-link label; owning 5 or more gives white
        // text and the complete label.
        countText.color = _recipeMaterialCount <= _userMaterialCount ? Color.white : Color.red;

        countText.text = _userMaterialCount.ToString() + "/" + _recipeMaterialCount.ToString();
        
        dungeonButton.GetComponentInChildren<Text>().text = recipeMaterialData.materialCount <= _userMaterialCount 
                                                            ? Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_COMPLETE) 
                                                            : Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_CRAFT_UI_MATERIAL_QUICKLINK);

        string thumbName = recipeMaterialData.itemMaterial.thumbnail;
        thumbImage.sprite = AtelierLogic.mThis.GetSprite(thumbName.GetAtlasName(), thumbName.GetSpriteName());

        dungeonButton.onClick.RemoveAllListeners();

        // Only a shortfall adds a handler, which passes the material id and the required count to
        // the caller.
        if (recipeMaterialData.materialCount > _userMaterialCount)
        {
            dungeonButton.onClick.AddListener(() =>
                {
                    cb(recipeMaterialData.itemMaterial.itemId, _recipeMaterialCount);
                    Sounds.click();
                });
        }
    }
}
