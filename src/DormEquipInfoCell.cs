/*
 * Fills one row of the dorm equipment list for one character: grade star, level, strengthen value,
 * name, type and attribute icons, up to three stats scaled by the strengthen table, gain or loss
 * markers against the item worn in the matching slot, gem slots, a new badge and level frames.
 * SetData must run before either button or TouchEnchantButton is used, because it stores equip,
 * _info and the two callbacks they read. Items of type 2 to 7 compare against the item from
 * GetEquipByType. Type 8 accessories compare against slot key 7 or key 8, chosen by isAccessory2.
 * CheckEnableOnEquip checks gender, job and tag to decide whether the equip button can be pressed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using ValueType = System.Int32;

public class DormEquipInfoCell : MonoBehaviour
{
    #region member
    [SerializeField] Text levelText;
    [SerializeField] Text strengthenText;
    [SerializeField] Text nameText;
    [SerializeField] Text stat1TitleText;
    [SerializeField] Text stat2TitleText;
    [SerializeField] Text stat3TitleText;
    [SerializeField] Text stat1ValueText;
    [SerializeField] Text stat2ValueText;
    [SerializeField] Text stat3ValueText;
    [SerializeField] Text[] compareStatTexts;
    [SerializeField] Text noEquipText;
    [SerializeField] Text equipButtonText;
    [SerializeField] Text enchantSpeechText;
    [SerializeField] Image enchant1IconImage;
    [SerializeField] Image enchant2IconImage;
    [SerializeField] Image enchant3IconImage;
    [SerializeField] Image enchantSpeechImage;
    [SerializeField] Image typeImage;
    [SerializeField] Image atrributeImage;
    [SerializeField] Image thumbImage;
    [SerializeField] Image equipTextBGImage;
    [SerializeField] Image unEquipedImage;
    [SerializeField] Image newImage;
    [SerializeField] Image strengthenBackImage;
    [SerializeField] Image[] starImages;
    [SerializeField] Button equipButton;
    [SerializeField] Button infoButton;
    [SerializeField] Image[] enchantBackImages;
    [SerializeField] Image[] enchantEmptyImages;
    [SerializeField] Image[] gemImages;
    [SerializeField] SpriteChangebyLevel levelFrame;
    [SerializeField] SpriteChangebyLevel levelBack;
    System.Action<DormEquipInfoCell> _onCB;
    System.Action<DormEquipInfoCell> _infoCB;
    /// <summary>
    /// The item shown by this cell. SetData assigns it; TouchEnchantButton and CheckEnableOnEquip
    /// read it later.
    /// </summary>
    public LDHandler.Equipment equip;
    /// <summary>
    /// Key in _info.equipments whose value equals this item's id. SetData only writes it when a
    /// match is found.
    /// </summary>
    public int equipedIndex = 0;
    /// <summary>
    /// Result of CheckEnableOnEquip from the latest SetData. While it is false, the equip button
    /// cannot be pressed and the limit text is shown.
    /// </summary>
    public bool isEnableEquip = false;
    /// <summary>
    /// Item worn in the single slot for types 2 to 7, taken from user.EquipmentsSet; null when
    /// nothing is found.
    /// </summary>
    LDHandler.Equipment _onEquiped;
    /// <summary>
    /// Item worn in accessory slot key 7. It is only looked up for type 8 items.
    /// </summary>
    LDHandler.Equipment _onEquipedLeft;
    /// <summary>
    /// Item worn in accessory slot key 8. It is only looked up for type 8 items.
    /// </summary>
    LDHandler.Equipment _onEquipedRight;
    LDHandler.CharacterInfo _info;
    /// <summary>
    /// Prefix for stat-name keys in the UI text table. A stat string X is uppercased and looked up
    /// as ENUM_STAT_X.
    /// </summary>
    string _uiStatTextPrefix = "ENUM_STAT_";
    string _noneText = string.Empty;
    #endregion
    #region initialize
    /// <summary>
    /// isCheckEquipValue shows the equip button and the comparison texts; when false, both are
    /// hidden or cleared. isAccessory2 compares a type 8 item against the right slot (key 8)
    /// instead of the left (key 7). The callbacks receive this cell, so the caller can read equip,
    /// equipedIndex and isEnableEquip.
    /// </summary>
    public void SetData(LDHandler.Equipment thisEquip, LDHandler.CharacterInfo info, ISceneLogic scene, System.Action<DormEquipInfoCell> onCB, System.Action<DormEquipInfoCell> infoCB, bool isCheckEquipValue = true, bool isAccessory2 = false)
    {
        var user = LDHandler.Inst.m_PlayUser;
        equip = thisEquip;
        _info = info;

        // Visits keys 1 through Count and skips missing keys; the first key whose value is this
        // item's id wins. With eight slots keyed 1 to 8, i runs from 1 to 8.
        for (int i = 1; i < (_info.equipments.Count + 1); i++)
        {
            if (!_info.equipments.ContainsKey(i))
                continue;

            if (_info.equipments[i] == thisEquip.id)
            {
                equipedIndex = i;
                break;
            }
        }

        //별 표시
        for(int i=0;i<starImages.Length; i++)
        {
            // Only one star is active, the one at index grade - 1. Grade 3 lights starImages[2];
            // grade 0, or a grade above the array length, lights none.
            starImages[i].gameObject.SetActive(i == thisEquip.grade - 1);
        }

        //착용하고 있는 아이템 확인
        if (thisEquip.itemEquip.type >= 2 && thisEquip.itemEquip.type <= 7)
        {
            // The slot is found from the type, and the worn item is then looked up by the id
            // stored in that slot.
            if (user.EquipmentsSet.ContainsKey(_info.GetEquipByType(thisEquip.itemEquip.type)))
                _onEquiped = user.EquipmentsSet[_info.GetEquipByType(thisEquip.itemEquip.type)];
            else
                _onEquiped = null;
        }
        else if (thisEquip.itemEquip.type == 8)
        {
            //왼쪽칸 악세
            if (user.EquipmentsSet.ContainsKey(_info.equipments[7]))
                _onEquipedLeft = user.EquipmentsSet[_info.equipments[7]];
            else
                _onEquipedLeft = null;

            //오른쪽칸 악세
            if (user.EquipmentsSet.ContainsKey(_info.equipments[8]))
                _onEquipedRight = user.EquipmentsSet[_info.equipments[8]];
            else
                _onEquipedRight = null;
        }
        else
        {
            _onEquiped = null;
        }
        //레벨
        levelText.text = string.Format("{0} {1}", TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_RANK), thisEquip.itemEquip.level);

        //강화포인트
        if (thisEquip.strengthen == 0)
        {
            this.strengthenBackImage.gameObject.SetActive(false);
            this.strengthenText.text = string.Empty;
        }
        else if (thisEquip.strengthen == GameSetting.Inst.ItemStrengthenMax)
        {
            this.strengthenBackImage.gameObject.SetActive(true);
            this.strengthenText.color = new Color(1f, 0.23921569f, 0.21960784f);
            this.strengthenText.text = thisEquip.strengthen.ToString();
        }
        else
        {
            this.strengthenText.color = new Color(10f / 255.0f, 230f / 255.0f, 30f / 255.0f);
            this.strengthenText.text = string.Format("+{0}", thisEquip.strengthen);
        }

        //이름
        nameText.text = thisEquip.itemEquip.itemName;
        _onCB = onCB;
        _infoCB = infoCB;
        // Old listeners are removed first. A reused cell would otherwise fire one callback per
        // earlier SetData on a single click.
        this.equipButton.onClick.RemoveAllListeners();
        this.equipButton.onClick.AddListener(() =>
        {
            // The lambda reads _onCB when clicked, not when added, so the target is always the
            // latest one stored.
            if (_onCB != null)
                _onCB(this);
            Sounds.click();
        });
        this.infoButton.onClick.RemoveAllListeners();
        this.infoButton.onClick.AddListener(() =>
        {
            if (_infoCB != null)
                _infoCB(this);

            Sounds.click();
        });

        var thumb = thisEquip.itemEquip.thumbnail;
        this.thumbImage.sprite = scene.GetSprite(thumb.GetAtlasName(), thumb.GetSpriteName());

        // typeId 0 means the item has no type icon. Otherwise the enum name, uppercased, is
        // appended to the prefix to build the UI image key.
        if (0 == equip.itemEquip.typeId)
        {
            this.typeImage.gameObject.SetActive(false);
        }
        else
        {
            this.typeImage.gameObject.SetActive(true);

            thumb = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, string.Format("{0}{1}", Strings.Prefix.enumAttackType, ((AttackType)equip.itemEquip.typeId).ToString().ToUpper()));
            this.typeImage.sprite = scene.GetSprite(thumb.GetAtlasName(), thumb.GetSpriteName());
        }

        // attrId 0 hides the attribute icon. Otherwise the icon key is built from the uppercased
        // Attr name, the same way as the type icon.
        if (0 == equip.itemEquip.attrId)
        {
            this.atrributeImage.gameObject.SetActive(false);
        }
        else
        {
            this.atrributeImage.gameObject.SetActive(true);

            thumb = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, string.Format("{0}{1}", Strings.Prefix.enumAttr, ((global::Attr)equip.itemEquip.attrId).ToString().ToUpper()));
            this.atrributeImage.sprite = scene.GetSprite(thumb.GetAtlasName(), thumb.GetSpriteName());
        }

            //강화 수치 반영
            var per = (float)Datatable.Inst.dtStrengthen[thisEquip.strengthen].value;
        stat1TitleText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, string.Format("{0}{1}", _uiStatTextPrefix, thisEquip.mainStatString.ToUpper()));
        stat1ValueText.text = Strings.GetStatValueString(thisEquip.mainStatEnum, thisEquip.mainStat * per);
        

        // Enum value 0 means there is no sub stat in this row, so both its title and its value are
        // blanked.
        if(thisEquip.subStatEnum1 != 0)
        {
            stat2TitleText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, string.Format("{0}{1}", _uiStatTextPrefix, thisEquip.subStat1String.ToUpper()));
            stat2ValueText.text = Strings.GetStatValueString(thisEquip.subStatEnum1, thisEquip.subStat1 * per);
        }
        else
        {
            stat2TitleText.text = _noneText;
            stat2ValueText.text = _noneText;
        }

        if (thisEquip.subStatEnum2 != 0)
        {
            stat3TitleText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, string.Format("{0}{1}", _uiStatTextPrefix, thisEquip.subStat2String.ToUpper()));
            stat3ValueText.text = Strings.GetStatValueString(thisEquip.subStatEnum2, thisEquip.subStat2 * per);
        }
        else
        {
            stat3TitleText.text = _noneText;
            stat3ValueText.text = _noneText;
        }

        // The button is hidden whenever no comparison is wanted, for example when the list is only
        // for viewing.
        this.equipButton.gameObject.SetActive(isCheckEquipValue);

        //비교문
        if (isCheckEquipValue)
        {
            //악세 칸 2개일때 처리
            if (thisEquip.itemEquip.type == 8)
            {
                // The left accessory slot is empty and this row is for the left slot, so every
                // stat is shown as a pure gain. Here sub stats are skipped by their empty string,
                // not by enum 0.
                if (_onEquipedLeft == null && !(isAccessory2))
                {
                    //첫번째 칸 미장착이면 장비칸 표시X
                    //실제 public member를 쓰는게 아닌 local member용도로만 사용 함으로 주의
                    this.compareStatTexts[0].color = Color.green;
                    this.compareStatTexts[0].text = string.Format("▲{0}", Strings.GetStatValueString(thisEquip.mainStatEnum, thisEquip.mainStat * per));

                    this.compareStatTexts[1].color = Color.green;
                    this.compareStatTexts[1].text = !string.IsNullOrEmpty(thisEquip.subStat1String) ? string.Format("▲{0}", Strings.GetStatValueString(thisEquip.subStatEnum1, thisEquip.subStat1 * per)) : _noneText;

                    this.compareStatTexts[2].color = Color.green;
                    this.compareStatTexts[2].text = !string.IsNullOrEmpty(thisEquip.subStat2String) ? string.Format("▲{0}", Strings.GetStatValueString(thisEquip.subStatEnum2, thisEquip.subStat2 * per)) : _noneText;
                }
                else if (_onEquipedLeft != null && !(isAccessory2))
                {
                    // The worn item's GetCompareStat result goes to SetCompareText, which picks
                    // the colour and arrow by the sign of the result.
                    var compareValue = _onEquipedLeft.GetCompareStat(thisEquip.mainStatEnum, thisEquip.mainStat * per);
                    SetCompareText(compareValue, 0, thisEquip.mainStatEnum);
                    
                    if(thisEquip.subStatEnum1 != 0)
                    {
                        compareValue = _onEquipedLeft.GetCompareStat(thisEquip.subStatEnum1, thisEquip.subStat1 * per);
                        SetCompareText(compareValue, 1, thisEquip.subStatEnum1);
                    }
                    else
                    {
                        this.compareStatTexts[1].text = string.Empty;
                    }

                    if (thisEquip.subStatEnum2 != 0)
                    {
                        compareValue = _onEquipedLeft.GetCompareStat(thisEquip.subStatEnum2, thisEquip.subStat2 * per);
                        SetCompareText(compareValue, 2, thisEquip.subStatEnum2);
                    }
                    else
                    {
                        this.compareStatTexts[2].text = string.Empty;
                    }
                }

                //두번째 칸
                if (isAccessory2 && _onEquipedRight != null)
                {
                    var compareValue = _onEquipedRight.GetCompareStat(thisEquip.mainStatEnum, thisEquip.mainStat * per);
                    SetCompareText(compareValue, 0, thisEquip.mainStatEnum);

                    if (thisEquip.subStatEnum1 != 0)
                    {
                        compareValue = _onEquipedRight.GetCompareStat(thisEquip.subStatEnum1, thisEquip.subStat1 * per);
                        SetCompareText(compareValue, 1, thisEquip.subStatEnum1);
                    }
                    else
                    {
                        this.compareStatTexts[1].text = string.Empty;
                    }

                    if (thisEquip.subStatEnum2 != 0)
                    {
                        compareValue = _onEquipedRight.GetCompareStat(thisEquip.subStatEnum2, thisEquip.subStat2 * per);
                        SetCompareText(compareValue, 2, thisEquip.subStatEnum2);
                    }
                    else
                    {
                        this.compareStatTexts[2].text = string.Empty;
                    }
                }
                else if(isAccessory2 && _onEquipedRight == null)
                {
                    this.compareStatTexts[0].color = Color.green;
                    this.compareStatTexts[0].text = string.Format("▲{0}", Strings.GetStatValueString(thisEquip.mainStatEnum, thisEquip.mainStat * per));

                    this.compareStatTexts[1].color = Color.green;
                    this.compareStatTexts[1].text = !string.IsNullOrEmpty(thisEquip.subStat1String) ? string.Format("▲{0}", Strings.GetStatValueString(thisEquip.subStatEnum1, thisEquip.subStat1 * per)) : _noneText;

                    this.compareStatTexts[2].color = Color.green;
                    this.compareStatTexts[2].text = !string.IsNullOrEmpty(thisEquip.subStat2String) ? string.Format("▲{0}", Strings.GetStatValueString(thisEquip.subStatEnum2, thisEquip.subStat2 * per)) : _noneText;
                }
            }
            else if (_onEquiped == null)
            {
                //미장착이면 장비칸 표시X
                //실제 public member를 쓰는게 아닌 local member용도로만 사용 함으로 주의
                this.compareStatTexts[0].color = Color.green;
                this.compareStatTexts[0].text = string.Format("▲{0}", Strings.GetStatValueString(thisEquip.mainStatEnum, thisEquip.mainStat * per));

                this.compareStatTexts[1].color = Color.green;
                this.compareStatTexts[1].text = !string.IsNullOrEmpty(thisEquip.subStat1String) ? string.Format("▲{0}", Strings.GetStatValueString(thisEquip.subStatEnum1, thisEquip.subStat1 * per)) : _noneText;

                this.compareStatTexts[2].color = Color.green;
                this.compareStatTexts[2].text = !string.IsNullOrEmpty(thisEquip.subStat2String) ? string.Format("▲{0}", Strings.GetStatValueString(thisEquip.subStatEnum2, thisEquip.subStat2 * per)) : _noneText;
            }
            else
            {
                // The same three comparisons are made against the single worn item. A missing sub
                // stat blanks its row.
                var compareValue = _onEquiped.GetCompareStat(thisEquip.mainStatEnum, thisEquip.mainStat * per);
                SetCompareText(compareValue, 0, thisEquip.mainStatEnum);

                if (thisEquip.subStatEnum1 != 0)
                {
                    compareValue = _onEquiped.GetCompareStat(thisEquip.subStatEnum1, thisEquip.subStat1 * per);
                    SetCompareText(compareValue, 1, thisEquip.subStatEnum1);
                }
                else
                {
                    this.compareStatTexts[1].text = string.Empty;
                }

                if (thisEquip.subStatEnum2 != 0)
                {
                    compareValue = _onEquiped.GetCompareStat(thisEquip.subStatEnum2, thisEquip.subStat2 * per);
                    SetCompareText(compareValue, 2, thisEquip.subStatEnum2);
                }
                else
                {
                    this.compareStatTexts[2].text = string.Empty;
                }
            }
        }
        else
        {
            // No comparison is wanted, so all three compare rows are blank.
            this.compareStatTexts[0].text = string.Empty;
            this.compareStatTexts[1].text = string.Empty;
            this.compareStatTexts[2].text = string.Empty;
        }

        // Set to true when this item is the one currently worn. It turns the button label into
        // unequip.
        bool isEnableEquipEffect = false;

        //착용 중인 경우 체크
        if(thisEquip.itemEquip.type == 8)
        {
            // Type 8 items check both accessory slots, and a match in either one counts as worn.
            // Every branch here hides the centre text; only the restriction branch below shows it
            // again.
            bool isContain = false;
            if(_onEquipedLeft != null && _onEquipedLeft.id == thisEquip.id)
            {
                isEnableEquipEffect = isContain = true;

                //수정사항: 중앙에 표시된 장착여부 문구 표시 제거
                this.equipTextBGImage.gameObject.SetActive(false);
                this.noEquipText.gameObject.SetActive(false);
            }

            if(_onEquipedRight != null && _onEquipedRight.id == thisEquip.id)
            {
                isEnableEquipEffect = isContain = true;

                this.equipTextBGImage.gameObject.SetActive(false);
                this.noEquipText.gameObject.SetActive(false);
            }

            //수정사항: 중앙에 표시된 장착여부 문구 표시 제거
            if (!isContain)
            {
                this.equipTextBGImage.gameObject.SetActive(false);
                this.noEquipText.gameObject.SetActive(false);
            }
        }
        else if(_onEquiped != null)
        {
            // The item counts as worn only when its id matches the worn item's id.
            isEnableEquipEffect = (_onEquiped.id == thisEquip.id);

            //수정사항: 중앙에 표시된 장착여부 문구 표시 제거
            this.equipTextBGImage.gameObject.SetActive(false);
            this.noEquipText.gameObject.SetActive(false);
        }
        else
        {
            //수정사항: 중앙에 표시된 장착여부 문구 표시 제거
            this.equipTextBGImage.gameObject.SetActive(false);
            this.noEquipText.gameObject.SetActive(false);
        }

        this.equipButtonText.text = (isEnableEquipEffect) ?
            TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_ITEM_BUTTON_UNEQUIP) :
            TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_ITEM_BUTTON_EQUIP);

        // This must come after _info and equip are set, because the check reads both.
        isEnableEquip = CheckEnableOnEquip();

        if (isEnableEquip)
        {
            this.equipButton.interactable = true;
            this.unEquipedImage.gameObject.SetActive(false);
        }
        else
        {
            // The item cannot be worn by this character. The button is disabled, and the limit
            // text is shown in the centre.
            this.equipButton.interactable = false;
            this.unEquipedImage.gameObject.SetActive(true);

            this.equipTextBGImage.gameObject.SetActive(true);
            this.noEquipText.gameObject.SetActive(true);
            this.noEquipText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_ITEM_EQUIPLIMIT);

            //무기 제한개수
            this.equipTextBGImage.rectTransform.sizeDelta = new Vector2(this.equipTextBGImage.rectTransform.sizeDelta.x, this.noEquipText.preferredHeight + 20f);
        }

        //젬 이미지 적용
        for (int i = 0; i < gemImages.Length; i++)
        {
            if (i >= equip.enchantSlots.Count)
            {
                this.enchantBackImages[i].gameObject.SetActive(false);
                continue;
            }

            this.enchantBackImages[i].gameObject.SetActive(true);
            // gemId 0 marks an empty socket, which shows the empty image instead of a gem.
            if (equip.enchantSlots[equip.enchantSlots.Count - 1 - i].gemId == 0)
            {
                this.gemImages[i].gameObject.SetActive(false);
                this.enchantEmptyImages[i].gameObject.SetActive(true);
            }
            else
            {
                this.gemImages[i].gameObject.SetActive(true);
                this.enchantEmptyImages[i].gameObject.SetActive(false);

                // A gem's sprite comes from its item-use table entry, looked up by gemId.
                thumb = Datatable.Inst.dtItemUse[equip.enchantSlots[equip.enchantSlots.Count - 1 - i].gemId].thumbnail;
                gemImages[i].sprite = scene.GetSprite(thumb.GetAtlasName(), thumb.GetSpriteName());
            }
        }

        // The new badge is shown while this item's id is still in equipNewList.
        this.newImage.gameObject.SetActive(GameDataManager.inst.equipNewList.Contains(equip.id));

        // Frame and background both pick their sprite from the item level, the maximum level and
        // the frame maximum.
        levelFrame.SetLevel(equip.itemEquip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
        levelBack.SetLevel(equip.itemEquip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
    }
    #endregion

    #region local methord
    /// <summary>
    /// index is a display position. It is reversed the same way as the gem loop in SetData, so it
    /// reaches the slot shown at that position. Tapping a slot with no entry in dtEnchantEffect
    /// does nothing.
    /// </summary>
    public void TouchEnchantButton(int index)
    {
        index = equip.enchantSlots.Count - 1 - index;

        var gemSlot = equip.enchantSlots[index];
        if (gemSlot != null && Datatable.Inst.dtEnchantEffect.ContainsKey(gemSlot.enchantEffectId))
        {
            enchantSpeechText.text = Datatable.Inst.dtEnchantEffect[gemSlot.enchantEffectId].enchantDesc;
                // Pending tweens are cancelled first. Otherwise a delayed hide from an earlier tap
                // could close the new bubble before its full second.
                LeanTween.cancel(enchantSpeechImage.gameObject);
                enchantSpeechImage.gameObject.SetActive(true);
            LeanTween.delayedCall(enchantSpeechImage.gameObject, 1f, () =>
            {
                enchantSpeechImage.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Above 0 shows a green ▲, exactly 0 shows a yellow "=", and below 0 shows a red ▼. A negative
    /// value is passed unchanged to GetStatValueString.
    /// </summary>
    void SetCompareText(double value, int index, int statEnumIndex)
    {
        if (value > 0)
        {
            compareStatTexts[index].color = Color.green;
            compareStatTexts[index].text = string.Format("▲{0}", Strings.GetStatValueString(statEnumIndex, value));
        }
        else if (value == 0)
        {
            compareStatTexts[index].color = Color.yellow;
            compareStatTexts[index].text = "=";
        }
        else
        {
            compareStatTexts[index].color = Color.red;
            compareStatTexts[index].text = string.Format("▼{0}", Strings.GetStatValueString(statEnumIndex, value));
        }

    }

    /// <summary>
    /// The checks run in order, and the first one that fails returns false. Gender 4 skips the
    /// gender check; any other value must equal the unit's gender.
    /// </summary>
    bool CheckEnableOnEquip()
    {
        if (equip.itemEquip.gender != 4 && _info.ParentUnit.dtUnitData.gender != equip.itemEquip.gender)
        {
            return false;
        }

        // equipJob "1" means there is no allow list, and unequipJob is then used as a
        // comma-separated block list. Any other equipJob is an allow list. For example, "3,5"
        // allows job 5 and rejects job 4.
        if (equip.itemEquip.equipJob != 1.ToString())
        {
            if (!equip.itemEquip.equipJob.Split(',').Contains(_info.MyJob.dtJob.job.ToString()))
            {
                return false;
            }
        }
        else if (!string.IsNullOrEmpty(equip.itemEquip.unequipJob))
        {
            if (equip.itemEquip.unequipJob.Split(',').Contains(_info.MyJob.dtJob.job.ToString()))
            {
                return false;
            }
        }

        // A non-empty tag list requires the character's job tag to be one of its comma-separated
        // entries.
        if (!string.IsNullOrEmpty(equip.itemEquip.tag))
        {
            if (!equip.itemEquip.tag.Split(',').Contains(_info.MyJob.dtJob.tag))
            {
                return false;
            }
        }

        return true;
    }
    #endregion
}
