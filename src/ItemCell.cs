/*
 * Base view for an item slot. SetInfo fills whichever child widgets are assigned and skips any
 * left null, so a prefab layout can leave parts out. The level drives the frame sprite through a
 * SpriteChangebyLevel component and fills the rank label. The strengthen level shows a +N badge
 * only when nonzero, and the grade sets the star count. Attack type and attribute icons are looked
 * up in the UI image table by a prefix plus the upper-case enum name, then loaded through the
 * scene logic's atlas.
 */
using System;
using MovementEffects;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;


public class ItemCell : MonoBehaviour
{
    [SerializeField] protected Image m_MainFrameImg;                        // 테두리와 배경이 아이템 레벨별로 차등지급
    [SerializeField] protected Image m_ItemThumbnailImg;
    [SerializeField] protected StarSprites m_ItemGradeStarSprites;                // 아이템 등급 표시 StarSprites 매서드로 등급에 따라 자동으로 설정 됩니다.
    [SerializeField] protected Image m_ItemType01Img;               // 아이템이 장비라면 착용 가능한 캐릭터의 공격 속성 표시
    [SerializeField] protected Image m_ItemType02Img;               // 아이템이 장비라면 착용 가능한 캐릭터의 Attr 속성 표시
    [SerializeField] protected Image m_ItemStrengthenLevelBackImage;
    [SerializeField] protected Text  m_ItemLevelText;
    [SerializeField] protected Text  m_ItemStrengthenLevelText;
    [SerializeField] protected Text  m_UseCharacterNameText;
    [SerializeField] protected Text  m_ItemNameText;
    [SerializeField] protected Image m_NewIcon;


    /// <summary>
    /// Empty hook that subclasses can override.
    /// </summary>
    protected virtual void Awake()
    {
        
    }
    /// <summary>
    /// Every widget is optional. A null or empty name hides its label rather than leaving blank
    /// text showing.
    /// </summary>
    protected void SetInfo(Sprite _itemSprite, string _itemName, string _ownerName, int _ItemLevel, int _ItemStrengthen, int _ItemGrade, AttackType _attackType, Attr _attribute, ISceneLogic _logic, bool _isNewIcon = false)
    {
        if (m_MainFrameImg != null)
        {
            var comp = m_MainFrameImg.gameObject.GetComponent<SpriteChangebyLevel>();
            if (comp != null)
            {
                // The frame is set from the level, measured against the equip level maximum and
                // frame maximum in GameSetting. If the frame object has no such component, the
                // frame is left unchanged.
                comp.SetLevel(_ItemLevel, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
            }
        }

        if (m_ItemThumbnailImg != null)
        {
            m_ItemThumbnailImg.sprite = _itemSprite;
        }


        if (m_ItemNameText != null)
        {
            if (!string.IsNullOrEmpty(_itemName))
            {
                m_ItemNameText.gameObject.SetActive(true);
                m_ItemNameText.text = _itemName;
            }
            else
            {
                m_ItemNameText.gameObject.SetActive(false);
            }
        }

        if (m_UseCharacterNameText != null)
        {
            if (!string.IsNullOrEmpty(_ownerName))
            {
                m_UseCharacterNameText.gameObject.SetActive(true);
                m_UseCharacterNameText.text = _ownerName;
            }
            else
            {
                m_UseCharacterNameText.gameObject.SetActive(false);
            }
        }

        if (m_ItemLevelText != null)
        {
            m_ItemLevelText.text = $"{TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_RANK)} {_ItemLevel}";
        }

        if (m_ItemStrengthenLevelBackImage != null)
        {
            // A strengthen level of 0 hides both the badge and its text; a level of 3 shows "+3".
            m_ItemStrengthenLevelBackImage.gameObject.SetActive(_ItemStrengthen != 0);
        }

        if (m_ItemStrengthenLevelText != null)
        {
            m_ItemStrengthenLevelText.gameObject.SetActive(_ItemStrengthen != 0);
            m_ItemStrengthenLevelText.text = $"+{_ItemStrengthen}";
        }

        if (m_ItemGradeStarSprites != null)
        {
            m_ItemGradeStarSprites.SetCount(_ItemGrade);
        }

        if (m_ItemType01Img != null)
        {
            // Hidden when the type is none or no scene logic was given, because the sprite can
            // only be loaded through _logic.
            if (_attackType == AttackType.none ||
                _logic == null)
            {
                m_ItemType01Img.gameObject.SetActive(false);
            }
            else
            {
                m_ItemType01Img.gameObject.SetActive(true);
                // The table value is a single string from which GetAtlasName and GetSpriteName
                // pull the atlas and sprite parts.
                string itemType01Text =
                        TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, 
                            Strings.Prefix.enumAttackType + _attackType.ToString().ToUpper());

                m_ItemType01Img.sprite = _logic.GetSprite(itemType01Text.GetAtlasName(), itemType01Text.GetSpriteName());
            }
        }

        if (m_ItemType02Img != null)
        {
            // Same rule as the attack-type icon, using the Attr prefix instead.
            if (_attribute == Attr.none ||
                _logic == null)
            {
                m_ItemType02Img.gameObject.SetActive(false);
            }
            else
            {
                m_ItemType02Img.gameObject.SetActive(true);
                string itemType02Text =
                        TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, 
                            Strings.Prefix.enumAttr + _attribute.ToString().ToUpper());

                m_ItemType02Img.sprite = _logic.GetSprite(itemType02Text.GetAtlasName(), itemType02Text.GetSpriteName());
            }
        }

        if (m_NewIcon != null)
        {
            // Hidden by default, since _isNewIcon is false unless the caller passes true.
            m_NewIcon.gameObject.SetActive(_isNewIcon);
        }
    }
}
