/*
 * Fills an equipment enchant panel. It shows the equipment cell, its main and two sub stats scaled
 * by a strengthen-table multiplier, one info cell per enchant slot, and the chosen gem. It also
 * tracks which enchant slot is selected: only that slot shows a check image, and each change is
 * reported through the index callback given to SetData. SetData must run before
 * TouchInchantIndexButton or UpdateEquipCell, because both use the stored equipment and callbacks.
 * Enabling the object clears the selection.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class AtlierEnchantInfo : MonoBehaviour
{
    [SerializeField]
    StrengthenCell strengthenCell;
    [SerializeField]
    EnchantGemCell enchantGemCell;
    [SerializeField]
    Text gemTypeText;
    [SerializeField]
    Text gemNameText;
    [SerializeField]
    Text stat1TitleText;
    [SerializeField]
    Text stat2TitleText;
    [SerializeField]
    Text stat3TitleText;
    [SerializeField]
    Text stat1ValueText;
    [SerializeField]
    Text stat2ValueText;
    [SerializeField]
    Text stat3ValueText;
    [SerializeField]
    Button cancelCheckButton;
    [SerializeField]
    EnchanceInfoCell[] enchanceInfoCells;
    [SerializeField]
    Button[] checkButtons;
    [SerializeField]
    Image[] checkImages;

    LDHandler.Equipment _equip;
    Action<int> _inchantIndexButtonCB;
    /// <summary>
    /// -1 means no slot is selected; when SetData sees -1 it picks a default slot.
    /// </summary>
    int _selectIndex = -1;
    Action<StrengthenCell> _cellTouchCB;

    void OnEnable()
    {
        _selectIndex = -1;
    }

    public void SetCancelCheckButtonColor(bool isEnable)
    {
        if (isEnable)
        {
            cancelCheckButton.SetButtonColor(Color.white);
        }
        else
        {
            // A grey tint marks the disabled state.
            cancelCheckButton.SetButtonColor(new Color(0.4117647f, 0.4117647f, 0.4117647f));
        }
    }

    public void SetData(LDHandler.Equipment equip, int gemId, Action<StrengthenCell> cellTouchCB, Action<int> inchantIndexButtonCB, Action<EnchantGemCell> gemCellTouchCB, bool isInitIndex = false)
    {
        _equip = equip;
        _inchantIndexButtonCB = inchantIndexButtonCB;
        _cellTouchCB = cellTouchCB;
        strengthenCell.SetEquipData(_equip, cellTouchCB);
        // Looked up by the equipment's strengthen level; each stat shown is its base times this
        // value, so a base of 100 with a multiplier of 1.5 shows 150.
        double strengthenValue = Datatable.Inst.dtStrengthen[equip.strengthen].value;
        stat1TitleText.text = Strings.GetStatName(_equip.mainStatEnum);
        stat1TitleText.text = Strings.GetStatName(_equip.mainStatEnum);
        stat1ValueText.text = Strings.GetStatValueString(_equip.mainStatEnum, _equip.mainStat * strengthenValue);
        // A sub stat enum of 0 means the stat is absent, so its title and value are blanked.
        stat2TitleText.text = _equip.subStatEnum1 == 0 ? string.Empty : Strings.GetStatName(_equip.subStatEnum1);
        stat2ValueText.text = _equip.subStatEnum1 == 0 ? string.Empty : Strings.GetStatValueString(_equip.subStatEnum1, _equip.subStat1 * strengthenValue);
        stat3TitleText.text = _equip.subStatEnum2 == 0 ? string.Empty : Strings.GetStatName(_equip.subStatEnum2);
        stat3ValueText.text = _equip.subStatEnum2 == 0 ? string.Empty : Strings.GetStatValueString(_equip.subStatEnum2, _equip.subStat2 * strengthenValue);
        // The loop is bounded by checkImages, so checkButtons and enchanceInfoCells need at least
        // as many entries; slots past the equipment's slot count are hidden.
        for (int i = 0; i < checkImages.Length; i++)
        {
            if (i < _equip.enchantSlots.Count)
            {
                checkButtons[i].gameObject.SetActive(true);
                checkImages[i].gameObject.SetActive(true);
                enchanceInfoCells[i].gameObject.SetActive(true);
                enchanceInfoCells[i].SetData(equip.enchantSlots[i].gemId, equip.enchantSlots[i].enchantEffectId, AtelierLogic.mThis);
            }
            else
            {
                checkButtons[i].gameObject.SetActive(false);
                checkImages[i].gameObject.SetActive(false);
                enchanceInfoCells[i].gameObject.SetActive(false);
            }
        }
        enchantGemCell.SetData(gemId, gemCellTouchCB, -1);

        // A gemId of 0 means no gem, so the texts are cleared instead of looked up.
        if (gemId != 0)
        {
            gemTypeText.text = Datatable.Inst.dtItemUse[gemId].itemDesc;
            gemNameText.text = Datatable.Inst.dtItemUse[gemId].itemName;
        }
        else
        {
            gemTypeText.text = string.Empty;
            gemNameText.text = string.Empty;
        }
        if (isInitIndex) _selectIndex = -1;
        // The default is the first slot with no gem, or slot 0 if every slot has one or there are
        // none. For slots with gems [5, 0, 0], slot 1 is chosen. The callback fires here and again
        // at the end, so it runs twice in this case.
        if (_selectIndex == -1)
        {
            for (int i = 0; i < _equip.enchantSlots.Count; i++)
            {
                if (_equip.enchantSlots[i].gemId == 0)
                {
                    _selectIndex = i;
                    break;
                }
            }

            if (_selectIndex == -1)
            {
                _selectIndex = 0;
            }

            if (_inchantIndexButtonCB != null) _inchantIndexButtonCB(_selectIndex);
        }
        // Only the selected slot keeps its check image, which overrides the activation done in the
        // first loop.
        for (int i = 0; i < checkImages.Length; i++)
        {
            checkImages[i].gameObject.SetActive(i == _selectIndex);
        }
        if (_inchantIndexButtonCB != null) _inchantIndexButtonCB(_selectIndex);
    }
    public void TouchInchantIndexButton(int index)
    {
        // Touching the selected slot again deselects it and reports -1.
        if (index == _selectIndex)
        {
            checkImages[index].gameObject.SetActive(false);
            _selectIndex = -1;
            if (_inchantIndexButtonCB != null) _inchantIndexButtonCB(_selectIndex);
        }
        else
        {
            // The previous check image is hidden before the new one is shown.
            if (_selectIndex != -1)
            {
                checkImages[_selectIndex].gameObject.SetActive(false);
            }
            _selectIndex = index;
            checkImages[_selectIndex].gameObject.SetActive(true);
            if (_inchantIndexButtonCB != null) _inchantIndexButtonCB(_selectIndex);
        }
    }

    public void UpdateEquipCell()
    {
        // Reloads the equipment by id, preferring the EquipmentsSet entry over Equipments. Only
        // the strengthen cell is rebuilt; the stats and slots keep their old values.
        if (LDHandler.Inst.m_PlayUser.EquipmentsSet.ContainsKey(_equip.id))
        {
            _equip = LDHandler.Inst.m_PlayUser.EquipmentsSet[_equip.id];
        }
        else
        {
            _equip = LDHandler.Inst.m_PlayUser.Equipments[_equip.id];
        }
        strengthenCell.SetEquipData(_equip, _cellTouchCB);
    }
}
