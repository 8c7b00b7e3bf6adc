/*
 * Fills a recipe detail popup: thumbnail, level-based frame and background, progress gauge, rank,
 * name, attack-type and attribute icons, and the ranges a crafted item's main and sub stats can
 * fall in. Stat base values are read from the equip table row by reflection, using the Stat enum
 * name as the field name, then scaled by crafting min and max factors from GameSetting. When
 * opened from a LibraryEquipPopup, that popup is hidden while this one shows, and OnDisable brings
 * it back and refreshes it with the recipe's item. TouchCompareRecipeButton hands off to
 * EquipComparePopup and closes this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class RecipeInfoPopup : PopupUI
{
    [SerializeField]
    private SpriteChangebyLevel frameImage;
    [SerializeField]
    private SpriteChangebyLevel backImage;
    [SerializeField]
    private Image thumbImage;
    [SerializeField]
    private Image typeImage;
    [SerializeField]
    private Image attributeImage;
    [SerializeField]
    private GaugeBar gaugeBar;
    [SerializeField]
    private Text gaugeText;
    [SerializeField]
    private Text rankText;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text mainStatNameText;
    [SerializeField]
    private Text mainStatValueText;
    [SerializeField]
    private Text subStatNameText;
    [SerializeField]
    private Text subStatValueText;
    [SerializeField]
    private RectTransform mainStatRect;
    [SerializeField]
    private RectTransform subStatRect;
    [SerializeField]
    private ScrollView scrollView;

    /// <summary>
    /// Set only when opened from the library; its presence drives the hide in SetData and the
    /// restore in OnDisable.
    /// </summary>
    private LibraryEquipPopup _libEquipPopup;
    /// <summary>
    /// Holds a text's preferred height before its content changes, so the growth can be measured.
    /// </summary>
    private float _tempFloat;
    private LDHandler.SimulationRecipe _recipe;
    private _Datatable.ItemRecipe _dtRecipe;
    private _Datatable.ItemEquip _equip;
    private ISceneLogic _scene;

    protected override void OnDisable()
    {
        // Reactivates and refreshes the library popup that SetData hid, each time this popup is
        // disabled.
        if (_libEquipPopup != null)
        {
            _libEquipPopup.gameObject.SetActive(true);
            _libEquipPopup.SetData(_dtRecipe.itemId);
        }

        base.OnDisable();
    }

    public void SetData(int recipeId, ISceneLogic scene, LibraryEquipPopup libEquipPopup = null)
    {
        _libEquipPopup = libEquipPopup;
        _scene = scene;
        // A recipe the player has no record of counts as 0 progress.
        _recipe = LDHandler.Inst.m_PlayUser.Recipes.ContainsKey(recipeId) ? LDHandler.Inst.m_PlayUser.Recipes[recipeId] : null;
        _dtRecipe = Datatable.Inst.dtItemRecipe[recipeId];
        _equip = Datatable.Inst.dtItemEquip[_dtRecipe.craftItemId];

        string thumbStr = _dtRecipe.thumbnail;
        thumbImage.sprite = scene.GetSprite(thumbStr.GetAtlasName(), thumbStr.GetSpriteName());
        frameImage.SetLevel(_equip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
        backImage.SetLevel(_equip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
        var recipeCount = _recipe != null ? _recipe.Count : 0;
        gaugeBar.SetGauge(recipeCount, GameSetting.Inst.ItemRecipeMax);
        // Progress as a percentage of ItemRecipeMax; 3 of 10 shows 30%.
        gaugeText.text = string.Format("{0}%", (float)recipeCount / (float)GameSetting.Inst.ItemRecipeMax * 100f);
        rankText.text = Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_RANK) + " " + _equip.level.ToString();
        nameText.text = _dtRecipe.itemName;

        // main and sub list stat numbers separated by commas, and each one becomes one line of
        // name and range.
        string[] mainStats = _equip.main.Split(',');
        string[] subStats = _equip.sub.Split(',');

        string statNameBuffer = string.Empty;
        string statValueBuffer = string.Empty;

        string statNameBuffer2 = string.Empty;
        string statValueBuffer2 = string.Empty;

        for (int i = 0; i < mainStats.Length; ++i)
        {
            // Lines after the first are preceded by a newline so the name and value columns stay
            // aligned.
            if (i != 0)
            {
                statNameBuffer += "\n";
                statValueBuffer += "\n";
            }

            int statIndex = int.Parse(mainStats[i]);

            statNameBuffer += Datatable.Inst.dtUIText.GetML("ENUM_STAT_" + ((Stat)statIndex).ToString().ToUpper());
            
            Type _equipType = typeof(_Datatable.ItemEquip);
            // The equip table field is found by the Stat enum name, so each listed stat needs a
            // field of that exact name.
            System.Reflection.FieldInfo _statInfo = _equipType.GetField(((Stat)statIndex).ToString());
            _Datatable.StatDataType statDataType = Datatable.Inst.dtStatDataType[statIndex];

            double statValue;
            // A times value of 1 means the field holds an int; any other value means a double.
            if (statDataType.times == 1)
            {
                statValue = (Int32)_statInfo.GetValue(_equip);
            }else{
                statValue = (Double)_statInfo.GetValue(_equip);
            }
            // Each range end is the base value times the crafting min or max factor and the stat's
            // times multiplier, formatted with the stat's type format; a base of 100 with factors
            // 0.8 and 1.2 and times 1 gives ends of 80 and 120 before formatting.
            string min = string.Format(Datatable.Inst.dtStatDataType[statIndex].type, 
                                       (GameSetting.Inst.ItemCraftStatMainMin) * statValue * Datatable.Inst.dtStatDataType[statIndex].times);
            string max = string.Format(Datatable.Inst.dtStatDataType[statIndex].type, 
                                       (GameSetting.Inst.ItemCraftStatMainMax) * statValue * Datatable.Inst.dtStatDataType[statIndex].times);
            
            statValueBuffer += string.Format("{0}~{1}", min, max);
        }

        for (int i = 0; i < subStats.Length; ++i)
        {
            if (i != 0)
            {
                statNameBuffer2 += "\n";
                statValueBuffer2 += "\n";
            }

            int statIndex = int.Parse(subStats[i]);
            statNameBuffer2 += Datatable.Inst.dtUIText.GetML("ENUM_STAT_" + ((Stat)statIndex).ToString().ToUpper());

            Type _equipType = typeof(_Datatable.ItemEquip);
            System.Reflection.FieldInfo _statInfo = _equipType.GetField(((Stat)statIndex).ToString());
            _Datatable.StatDataType statDataType = Datatable.Inst.dtStatDataType[statIndex];

            double statValue;
            if (statDataType.times == 1)
            {
                statValue = (Int32)_statInfo.GetValue(_equip);
            }
            else
            {
                statValue = (Double)_statInfo.GetValue(_equip);
            }
            // Sub stats follow the same steps with the sub min and max factors.
            string min = string.Format(Datatable.Inst.dtStatDataType[statIndex].type, 
                                       (GameSetting.Inst.ItemCraftStatSubMin) * statValue * Datatable.Inst.dtStatDataType[statIndex].times);
            string max = string.Format(Datatable.Inst.dtStatDataType[statIndex].type, 
                                       (GameSetting.Inst.ItemCraftStatSubMax) * statValue * Datatable.Inst.dtStatDataType[statIndex].times);

            statValueBuffer2 += string.Format("{0}~{1}", min, max);
        }

        // Each block's rect grows or shrinks by how much its text's preferred height changes with
        // the new text.
        _tempFloat = mainStatNameText.preferredHeight;
        mainStatNameText.text = statNameBuffer;
        mainStatValueText.text = statValueBuffer;
        mainStatRect.SetSizeDeltaY(mainStatRect.sizeDelta.y + mainStatNameText.preferredHeight - _tempFloat);

        // The sub block is placed right below the main block, and the scroll content spans both.
        subStatRect.SetAnchoredPosY(-mainStatRect.sizeDelta.y);
        _tempFloat = subStatNameText.preferredHeight;
        subStatNameText.text = statNameBuffer2;
        subStatValueText.text = statValueBuffer2;
        subStatRect.SetSizeDeltaY(subStatRect.sizeDelta.y + subStatNameText.preferredHeight - _tempFloat);

        scrollView.SetContentViewHeight(mainStatRect.sizeDelta.y + subStatRect.sizeDelta.y);

        string temp = string.Empty;

        // A type or attribute id of 0 hides its icon; other ids look up a sprite through the enum
        // name.
        if (_equip.typeId == 0)
        {
            typeImage.gameObject.SetActive(false);
        }
        else
        {
            typeImage.gameObject.SetActive(true);

            temp = Datatable.Inst.dtUIImage.GetML(string.Format("{0}{1}", 
                Strings.Prefix.enumAttackType, ((AttackType)_equip.typeId).ToString().ToUpper()));
            typeImage.sprite = _scene.GetSprite(temp.GetAtlasName(), temp.GetSpriteName());
        }

        if (_equip.attrId == 0)
        {
            attributeImage.gameObject.SetActive(false);
        }
        else
        {
            attributeImage.gameObject.SetActive(true);

            temp = Datatable.Inst.dtUIImage.GetML(string.Format("{0}{1}", 
                Strings.Prefix.enumAttr, ((Attr)_equip.attrId).ToString().ToUpper()));
            attributeImage.sprite = _scene.GetSprite(temp.GetAtlasName(), temp.GetSpriteName());
        }

        // Hidden here and shown again by OnDisable.
        if (_libEquipPopup != null)
        {
            _libEquipPopup.gameObject.SetActive(false);
        }

        this.gameObject.SetActive(true);
    }

    public void TouchCompareRecipeButton()
    {
        EquipComparePopup.ShowRecipeInfo(_dtRecipe, _scene, null, null);

        Hide();
    }

    public void TouchCloseButton()
    {
        Hide();
    }

    public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        base.Hide(isFinishDisable, isDestroy);
    }
}
