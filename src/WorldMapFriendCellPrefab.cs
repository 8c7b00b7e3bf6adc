/*
 * Fills one character card in a world map list, either from a friend of the player looked up by id
 * or from a CharacterInfo. Both paths set the grade frames, thumbnail, attack-type and attribute
 * icons, name, job and level. Only the friend path wires the button to the callback and can
 * disable the card. SetSelect and SetDisable toggle the selection and disabled overlays.
 */
using System;
using Common.ResourceManager;
using UnityEngine;
using UnityEngine.UI;

public class WorldMapFriendCellPrefab : MonoBehaviour
{
    [SerializeField]
    private SpriteChangebyLevel backImage;
    [SerializeField]
    private SpriteChangebyLevel frameImage;
    [SerializeField]
    private SpriteChangebyLevel starImage;
    [SerializeField]
    private Image selectImage;
    [SerializeField]
    private Image thumbImage;
    [SerializeField]
    private Image typeImage;
    [SerializeField]
    private Image attrImage;
    [SerializeField]
    private Image disableImage;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text jobText;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private Button thisButton;

    /// <summary>
    /// Public so that the callback receiving this cell can tell which friend was touched.
    /// </summary>
    [HideInInspector]
    public long friendId;
    private Action<WorldMapFriendCellPrefab, bool> _cb;

    public void SetData(long _friendID, ISceneLogic scene, Action<WorldMapFriendCellPrefab, bool> cb)
    {
        this._cb = cb;
        this.friendId = _friendID;

        // Clearing first stops a cell that gets SetData again from also firing its old handler.
        // The handler passes false as the second argument and then plays the click sound.
        thisButton.onClick.RemoveAllListeners();
        thisButton.onClick.AddListener(() =>
            {
                if (_cb != null)
                {
                    _cb(this, false);
                }

                Sounds.click();
            });

        var friend = LDHandler.Inst.m_PlayUser.Friends[this.friendId];
        // The three grade images receive the job grade together with the promotion and frame
        // limits from GameSetting.
        backImage.SetLevel(friend.Job.grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
        frameImage.SetLevel(friend.Job.grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
        starImage.SetLevel(friend.Job.grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
        // The weapon's typeId is used unless there is no weapon (id 0) or its typeId is 0, in
        // which case the job's typeId is used. For example, a weapon typeId of 0 with a job typeId
        // of 2 gives 2. The attribute on the next line follows the same rule.
        var attackType = friend.WeaponId == 0 || Datatable.Inst.dtItemEquip[friend.WeaponId].typeId == 0 ? Datatable.Inst.dtJob[friend.Job.dtJobId].typeId : Datatable.Inst.dtItemEquip[friend.WeaponId].typeId;
        var attr = friend.WeaponId == 0 || Datatable.Inst.dtItemEquip[friend.WeaponId].attrId == 0 ? Datatable.Inst.dtJob[friend.Job.dtJobId].attrId : Datatable.Inst.dtItemEquip[friend.WeaponId].attrId;

        string key = Datatable.Inst.dtSkin[friend.SkinId].thumbnail;
        
        this.thumbImage.sprite = scene.GetSprite(key.GetAtlasName(), key.GetSpriteName());
        
        // Icon keys are a prefix plus the enum name in upper case, resolved through the UI image
        // table into atlas and sprite names.
        key = Datatable.Inst.dtUIImage.GetML(Strings.Prefix.enumAttackType + ((AttackType)attackType).ToString().ToUpper());
        this.typeImage.sprite = scene.GetSprite(key.GetAtlasName(), key.GetSpriteName());
        key = Datatable.Inst.dtUIImage.GetML(Strings.Prefix.enumAttr + ((Attr)attr).ToString().ToUpper());
        this.attrImage.sprite = scene.GetSprite(key.GetAtlasName(), key.GetSpriteName());
        this.nameText.text = friend.nickname;
        this.jobText.text = Datatable.Inst.dtJob[friend.Job.dtJobId].jobName;
        this.levelText.text = string.Format("{0} {1}", Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_LEVEL), friend.Job.level);

        // A friend who can't enter the dungeon gets the disabled overlay and a button that can't
        // be pressed.
        var isEnable =friend.isDungeonEntryEnable;
        if (!isEnable)
        {
            SetDisable(true);
            this.thisButton.interactable = isEnable;
        }
        
    }

    /// <summary>
    /// Unlike SetData, this leaves the button listeners, friendId and disabled state as they were.
    /// Attack type and attribute come straight from the character info, without the weapon
    /// fallback.
    /// </summary>
    public void SetCharData(LDHandler.CharacterInfo charInfo, ISceneLogic scene)
    {
        var grade = charInfo.MyJob.Grade;
        backImage.SetLevel(grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
        frameImage.SetLevel(grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
        starImage.SetLevel(grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
        var attackType = charInfo.attackTypeId;
        var attr = charInfo.attackAttributeId;

        string key = charInfo.FindSkinData().thumbnail;
        this.thumbImage.sprite = scene.GetSprite(key.GetAtlasName(), key.GetSpriteName());
        key = Datatable.Inst.dtUIImage.GetML(Strings.Prefix.enumAttackType + ((AttackType)attackType).ToString().ToUpper());
        this.typeImage.sprite = scene.GetSprite(key.GetAtlasName(), key.GetSpriteName());
        key = Datatable.Inst.dtUIImage.GetML(Strings.Prefix.enumAttr + ((Attr)attr).ToString().ToUpper());
        this.attrImage.sprite = scene.GetSprite(key.GetAtlasName(), key.GetSpriteName());
        this.nameText.text = charInfo.UnitName;
        this.jobText.text = charInfo.MyJob.dtJob.jobName;
        this.levelText.text = string.Format("{0} {1}", Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_LEVEL), charInfo.level);
    }

    public void SetSelect(bool isSelect)
    {
        selectImage.gameObject.SetActive(isSelect);
    }

    public void SetDisable(bool isDisable)
    {
        disableImage.gameObject.SetActive(isDisable);
    }
}
