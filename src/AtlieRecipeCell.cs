/*
 * Shows one recipe as a clickable tile in the atelier list. SetRecipeData looks up the recipe and
 * equipment rows, then fills the name, rank, progress, thumbnail, level frame, new badge and
 * optional type and attribute icons, and hooks up the click. The other three methods then switch
 * the tile's look: normal hides both overlays, back shows the cover and clears the frame and new
 * badge, and select shows the check icon.
 */
using UnityEngine;
using UnityEngine.UI;
using static _Datatable;
using System;

public class AtlieRecipeCell : MonoBehaviour
{
    [SerializeField] private Image thumbImage;
    [SerializeField] private Image typeImage1;
    [SerializeField] private Image typeImage2;
    [SerializeField] private Image cehckIconImage;
    [SerializeField] private Image backImage;
    [SerializeField] private Image newImage;
    [SerializeField] private Image typeIconImage;
    [SerializeField] private Image attributeIconImage;
    [SerializeField] private Text itemNameText;
    [SerializeField] private Text itemLevelText;
    [SerializeField] private GaugeBar recipeGauge;
    [SerializeField] private Text recipePercentText;
    [SerializeField] private Text itemHaveCountText;
    [SerializeField] private SpriteChangebyLevel levelFrame;

    /// <summary>
    /// Public so the click handler, which receives this cell, can read which recipe it shows.
    /// </summary>
    public LDHandler.SimulationRecipe recipeData;

    /// <summary>
    /// Fills the tile from the recipe row of the recipe id and the equipment row of its crafted item, and registers cb to
    /// receive this cell when the tile's Button is clicked. A missing id in either table fails
    /// here, before any field is set.
    /// </summary>
    public void SetRecipeData(LDHandler.SimulationRecipe tempRecipeData,Action<AtlieRecipeCell> cb)
    {
        recipeData = tempRecipeData;
        var recipe = Datatable.Inst.dtItemRecipe[recipeData.id];
        var item = Datatable.Inst.dtItemEquip[recipe.craftItemId];
        // Progress is out of 10: a count of 7 fills the gauge to 7/10 and the text reads "70.00%".
        recipeGauge.SetGauge(recipeData.count, 10);
        recipePercentText.text = string.Format("{0:N2}%", recipeData.Count / 10f * 100f);
        itemNameText.text = recipe.itemName;
        itemLevelText.text = string.Format("{0} {1}", Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_RANK), item.level);
        thumbImage.sprite = MonoSingle<AtelierLogic>.mThis.GetSprite(recipe.thumbnail.GetAtlasName(), recipe.thumbnail.GetSpriteName());
        levelFrame.SetLevel(item.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
        // The new badge shows only while the recipe's item id is in recipeNewList.
        newImage.gameObject.SetActive( GameDataManager.inst.recipeNewList.Contains(recipe.itemId));

        // cb is checked at click time, so a null cb leaves the click doing nothing.
        GetComponent<Button>().onClick.AddListener(() => { if(cb != null) cb(this); });
        string imageName;
        // A typeId or attrId of 0 means none, so the icon is hidden and no lookup is made.
        if (item.typeId == 0)
            typeIconImage.gameObject.SetActive(false);
        else
        {
            typeIconImage.gameObject.SetActive(true);
            // The upper-cased enum name is appended to a prefix to form a dtUIImage key, and the
            // value found gives both the atlas and the sprite name.
            imageName = Datatable.Inst.dtUIImage.GetML(string.Format("{0}{1}",Strings.Prefix.enumAttackType, ((AttackType)item.typeId).ToString().ToUpper()));
            typeIconImage.sprite = MonoSingle<AtelierLogic>.mThis.GetSprite(imageName.GetAtlasName(), imageName.GetSpriteName());
        }
        if(item.attrId == 0)
            attributeIconImage.gameObject.SetActive(false);
        else
        {
            attributeIconImage.gameObject.SetActive(true);
            imageName = Datatable.Inst.dtUIImage.GetML(string.Format("{0}{1}",Strings.Prefix.enumAttr, ((Attr)item.attrId).ToString().ToUpper()));
            attributeIconImage.sprite = MonoSingle<AtelierLogic>.mThis.GetSprite(imageName.GetAtlasName(), imageName.GetSpriteName());
        }
    }

    public void SetNormalImage()
    {
        cehckIconImage.gameObject.SetActive(false);
        backImage.gameObject.SetActive(false);
    }

    public void SetBackImage()
    {
        // Level 0 puts the frame in its lowest state, so a covered tile shows no rank.
        levelFrame.SetLevel(0, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
        cehckIconImage.gameObject.SetActive(false);
        backImage.gameObject.SetActive(true);
        newImage.gameObject.SetActive(false);
    }

    public void SetSelectImage()
    {
        backImage.gameObject.SetActive(false);
        cehckIconImage.gameObject.SetActive(true);
    }
}
