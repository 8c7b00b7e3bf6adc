/*
 * Draws one cell in the dormitory skill list: its level, the lock or upgrade markers, a weapon
 * restriction note, which equip slots hold the skill, and its thumbnail, type and attribute icons.
 * SetData computes two flags. One says whether the equipped weapon group allows the skill, and the
 * other whether the skill can still be raised at the current job level. TouchButton reports the
 * cell's index and the weapon flag to the callback that SetData stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DormSkillCell : MonoBehaviour
{
        [SerializeField] private Text levelText;
        [SerializeField] private Text weaponLimitText;
        [SerializeField] private Text levelLimitText;
        [SerializeField] private Image thumbImage;
        [SerializeField] private Image[] skillImages;
        [SerializeField] private Image typeImage;
        [SerializeField] private Image attributeImage;
        [SerializeField] private Image weaponLimitBGImage;
        [SerializeField] private Image leanImages;
        [SerializeField] private Image leanPlusImage;
        [SerializeField] private Image disableImage;
        [SerializeField] private Image lockImage;
        private int _index;
        private bool _isWeaponNotLimit;
        private bool _isStrengthNotLimit;
        private Action<int, bool> _cb;

        public void SetData(SimulationSkill skill, LDHandler.CharacterInfo charInfo, int index, Action<int, bool> cb) {
                // Uses the group of the character's equipped weapon. The result drives the
                // restriction note and is also handed to the callback on touch.
                this._isWeaponNotLimit       = skill.IsWeaponEnable(charInfo.FindWeaponEquipData().group);
                this.weaponLimitText.gameObject.SetActive(!this._isWeaponNotLimit);
                this.weaponLimitBGImage.gameObject.SetActive(!this._isWeaponNotLimit);
                this._index = index;
                this._cb = cb;
                this.levelText.text = String.Format("{0} {1}", Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_LEVEL), skill.level);
                var skillSetTable = Datatable.Inst.dtJobSkillSet[skill.skillSetId];
                // Below maxLevel, the job level needed is read by reflection from the public field
                // named level_ plus the current Level on the skill set row, so Level 3 reads
                // level_3. If that field is absent, GetField returns null and GetValue throws. At
                // or above maxLevel the limit is 0.
                var levelLimit = (skill.level >= Datatable.Inst.dtJobSkillSet[skill.skillSetId].maxLevel) ? 0 : Convert.ToInt32(skillSetTable.GetType().GetField("level_" + skill.Level).GetValue(skillSetTable));
                // Example: level 2 of max 5 with level_2 = 10 and job level 12 gives true and
                // shows the plus marker; job level 8 gives false.
                this._isStrengthNotLimit    = (skill.level < Datatable.Inst.dtJobSkillSet[skill.skillSetId].maxLevel && levelLimit <= charInfo.MyJob.level);
                this.disableImage.gameObject.SetActive(skill.Level <= 0);
                this.leanPlusImage.gameObject.SetActive(this._isStrengthNotLimit == true);
                this.leanImages.gameObject.SetActive(this._isStrengthNotLimit == true && skill.Level == 0);
                // An unlearned skill that can't be raised yet shows the lock, with levelLimit as
                // the job level it needs.
                if (skill.Level == 0 && this._isStrengthNotLimit == false) {
                        Debug.LogWarning("111");
                        this.lockImage.gameObject.SetActive(true);
                        this.levelLimitText.text = String.Format("{0} {1}", Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_LEVEL), levelLimit);
                }
                else {
                        this.lockImage.gameObject.SetActive(false);
                }
                if (this._isWeaponNotLimit == false) {
                        this.weaponLimitText.gameObject.SetActive(true);
                        this.weaponLimitBGImage.gameObject.SetActive(true);
                        this.weaponLimitText.text = Datatable.Inst.dtUIText.GetML(TextConst.DORMITORY_SKILL_WEAPONLIMIT);
                        // The background's height follows the localized text's preferred height
                        // plus 10 units of padding, and its width is kept.
                        weaponLimitBGImage.rectTransform.sizeDelta = new Vector2(weaponLimitBGImage.rectTransform.sizeDelta.x, weaponLimitText.preferredHeight + 10f);
                }
                else {
                        this.weaponLimitText.gameObject.SetActive(false);
                        this.weaponLimitBGImage.gameObject.SetActive(false);
                }
                // skillImages[i] marks equip slot i. It shows only when setSkills has that slot
                // and the slot holds this skill's id.
                for(var i = 0; i < skillImages.Length; i++) {
                        if(i <= charInfo.MyJob.setSkills.Count - 1) {
                                skillImages[i].gameObject.SetActive(charInfo.MyJob.setSkills[i] == skill.id);
                        }
                        else {
                                skillImages[i].gameObject.SetActive(false);
                        }
                }
                //thumb
                var skillData = skill.SkillData;
                var spriteName = skillData.thumbnail;
                this.thumbImage.sprite = DormLogic.mThis.GetSprite(spriteName.GetAtlasName(), spriteName.GetSpriteName());
                //type
                if(skillData.typeId == 0) {
                        this.typeImage.gameObject.SetActive(false);
                }
                else {
                        this.typeImage.gameObject.SetActive(true);
                        spriteName = Datatable.Inst.dtUIImage.GetML(string.Format("{0}{1}",Strings.Prefix.enumAttackType, ((AttackType)skillData.typeId).ToString().ToUpper()));
                        this.typeImage.sprite =DormLogic.mThis.GetSprite(spriteName.GetAtlasName(), spriteName.GetSpriteName());
                }
                //attibute
                if(skillData.attrId == 0) {
                        this.attributeImage.gameObject.SetActive(false);
                }
                else {
                        this.attributeImage.gameObject.SetActive(true);
                        spriteName = Datatable.Inst.dtUIImage.GetML(string.Format("{0}{1}", Strings.Prefix.enumAttr, ((Attr)skillData.attrId).ToString().ToUpper()));
                        this.attributeImage.sprite =DormLogic.mThis.GetSprite(spriteName.GetAtlasName(), spriteName.GetSpriteName());
                }
        }

        public void TouchButton() {
                if (this._cb != null) _cb(this._index, this._isWeaponNotLimit);
        }
}
