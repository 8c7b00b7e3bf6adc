/*
 * Shows a craft recipe's result item: its thumbnail, level frame, rank, attack-type and attribute
 * icons, and a min~max range for each main and sub stat. SetData looks up the recipe and the
 * equipment it crafts. It reads each listed stat from the equipment record by reflection and
 * scales it by the craft min and max settings. It then grows the two stat panels by the change in
 * text height and sizes the scroll content to fit both. Because each panel changes by the
 * difference between its new and old text heights, repeated calls follow the text rather than
 * piling up.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public class RecipeInfoCell : MonoBehaviour
{
    [SerializeField]
    SpriteChangebyLevel frameImage;
    [SerializeField]
    SpriteChangebyLevel backImage;
    [SerializeField]
    Image thumbImage;
    [SerializeField]
    Image typeImage;
    [SerializeField]
    Image attributeImage;
    [SerializeField]
    Text rankText;
    [SerializeField]
    Text mainStatNameText;
    [SerializeField]
    Text mainStatValueText;
    [SerializeField]
    Text subStatNameText;
    [SerializeField]
    Text subStatValueText;
    [SerializeField]
    RectTransform mainStatRect;
    [SerializeField]
    RectTransform subStatRect;
    [SerializeField]
    ScrollView scrollView;


    float _tempFloat;

    LDHandler.SimulationRecipe _recipe;
    _Datatable.ItemRecipe _dtRecipe;
    _Datatable.ItemEquip _equip;

    public void SetData(int recipeId, ISceneLogic scene)
    {

        // Both tables are indexed with no existence check, so the recipe id and its craftItemId
        // must both be present.
        _dtRecipe = Datatable.Inst.dtItemRecipe[recipeId];
        _equip = Datatable.Inst.dtItemEquip[_dtRecipe.craftItemId];

        string spriteName = _dtRecipe.thumbnail;
        thumbImage.sprite = scene.GetSprite(spriteName.GetAtlasName(), spriteName.GetSpriteName());

        frameImage.SetLevel(_equip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
        backImage.SetLevel(_equip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);

        int recipeCount = _recipe != null ? _recipe.Count : 0;

        //rank text
        rankText.text = Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_RANK) + " " + _equip.level.ToString();

        //str agi int dex // double -> int -> string 
        string[] mainStats = _equip.main.Split(',');
        // main and sub are comma-separated stat ids; for example, "1,3" gives two lines. Each
        // entry goes through int.Parse, so an empty or non-numeric entry throws, and that includes
        // an empty field.
        string[] subStats = _equip.sub.Split(',');

        string mainStatName = string.Empty;
        string mainStatValue = string.Empty;

        string subStatName = string.Empty;
        string subStatValue = string.Empty;

        // main stat text
        for (int i = 0; i < mainStats.Length; i++)
        {
            if (i != 0)
            {
                mainStatName += "\n";
                mainStatValue += "\n";
            }
            // The Stat enum name selects both the UI text key (ENUM_STAT_ plus the upper-case
            // name) and the ItemEquip field of the same name, read by reflection.
            int statId = int.Parse(mainStats[i]);

            mainStatName += Datatable.Inst.dtUIText.GetML("ENUM_STAT_" + ((Stat)statId).ToString().ToUpper());

            Type type = typeof(_Datatable.ItemEquip);
            FieldInfo info = type.GetField(((Stat)statId).ToString());
            _Datatable.StatDataType statDataType = Datatable.Inst.dtStatDataType[statId];
            double statRawValue;
            // times equal to 1 means the field holds an int, and any other value means a double.
            // The unboxing cast must match the field's real type or it throws.
            if (statDataType.times == 1)
            {
                statRawValue = (int)info.GetValue(_equip);
            }
            else
            {
                statRawValue = (double)info.GetValue(_equip);
            }
            // Each bound is the craft factor times the raw stat times times, formatted with the
            // table's format string. For example, with raw 10, min 0.8, max 1.2 and times 1, a
            // "{0}" format gives "8~12".
            string minStat = string.Format(Datatable.Inst.dtStatDataType[statId].type, GameSetting.Inst.ItemCraftStatMainMin * statRawValue * Datatable.Inst.dtStatDataType[statId].times);
            string maxStat = string.Format(Datatable.Inst.dtStatDataType[statId].type, GameSetting.Inst.ItemCraftStatMainMax * statRawValue * Datatable.Inst.dtStatDataType[statId].times);

            mainStatValue += string.Format("{0}~{1}", minStat, maxStat);
        }

        // sub stat text
        for (int i = 0; i < subStats.Length; i++)
        {
            if (i != 0)
            {
                subStatName += "\n";
                subStatValue += "\n";
            }
            // Same steps as the main loop, but scaled by the sub-stat craft factors.
            int statId = int.Parse(subStats[i]);

            subStatName += Datatable.Inst.dtUIText.GetML("ENUM_STAT_" + ((Stat)statId).ToString().ToUpper());


            Type type = typeof(_Datatable.ItemEquip);
            FieldInfo info = type.GetField(((Stat)statId).ToString());
            _Datatable.StatDataType statDataType = Datatable.Inst.dtStatDataType[statId];
            double statRawValue;
            if (statDataType.times == 1)
            {
                statRawValue = (int)info.GetValue(_equip);
            }
            else
            {
                statRawValue = (double)info.GetValue(_equip);
            }
            string minStat = string.Format(Datatable.Inst.dtStatDataType[statId].type, GameSetting.Inst.ItemCraftStatSubMin * statRawValue * Datatable.Inst.dtStatDataType[statId].times);
            string maxStat = string.Format(Datatable.Inst.dtStatDataType[statId].type, GameSetting.Inst.ItemCraftStatSubMax * statRawValue * Datatable.Inst.dtStatDataType[statId].times);

            subStatValue += string.Format("{0}~{1}", minStat, maxStat);
        }

        //set mainstat sprite 
        {
            string spriteRoutinename = string.Empty;
            // An id of 0 hides the icon. Otherwise the prefixed upper-case enum name is looked up
            // in dtUIImage to get an atlas and sprite.
            if (_equip.typeId == 0)
            {
                typeImage.gameObject.SetActive(false);
            }
            else
            {
                typeImage.gameObject.SetActive(true);
                spriteRoutinename = Datatable.Inst.dtUIImage.GetML(Strings.Prefix.enumAttackType + ((AttackType)_equip.typeId).ToString().ToUpper());
                typeImage.sprite = scene.GetSprite(spriteRoutinename.GetAtlasName(), spriteRoutinename.GetSpriteName());
            }


            if (_equip.attrId == 0)
            {
                attributeImage.gameObject.SetActive(false);
            }
            else
            {
                attributeImage.gameObject.SetActive(true);
                spriteRoutinename = Datatable.Inst.dtUIImage.GetML(Strings.Prefix.enumAttr + ((Attr)_equip.attrId).ToString().ToUpper());
                attributeImage.sprite = scene.GetSprite(spriteRoutinename.GetAtlasName(), spriteRoutinename.GetSpriteName());
            }
        }

        //rect
        _tempFloat = mainStatNameText.preferredHeight;
        // The preferred height is sampled before the text changes, and the panel grows by the
        // difference. For example, going from two lines to three adds one line height. The sub
        // panel is then anchored at minus the main panel's height so it sits just below it.
        mainStatNameText.text = mainStatName;
        mainStatValueText.text = mainStatValue;
        mainStatRect.SetSizeDeltaY(mainStatRect.sizeDelta.y + mainStatNameText.preferredHeight - _tempFloat);
        subStatRect.SetAnchoredPosY(-mainStatRect.sizeDelta.y);
        _tempFloat = subStatNameText.preferredHeight;
        subStatNameText.text = subStatName;
        subStatValueText.text = subStatValue;
        subStatRect.SetSizeDeltaY(subStatRect.sizeDelta.y + subStatNameText.preferredHeight - _tempFloat);

        // The scroll content height is the sum of both panels, so it must come after both resizes.
        scrollView.SetContentViewHeight(mainStatRect.sizeDelta.y + subStatRect.sizeDelta.y);

        this.gameObject.SetActive(true);
    }
}
