/*
 * Fills a character summary header: level, name, experience gauge, job icon and four
 * type/attribute icons. SetData must run first, because it stores the character info and the scene
 * logic that supplies sprites. UpdateTypeAttributeIcon later reloads the same character from the
 * playing user and redraws only the icons. Each icon is found by building a key from a prefix and
 * an upper-cased enum name, looking that key up in the UI image table, and splitting the result
 * into an atlas name and a sprite name.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterInfoTopBox : MonoBehaviour {

    [SerializeField] private Text charLevelText;
    [SerializeField] private Text charNameText;
    [SerializeField] private GaugeBar expGaugeBar;
    [SerializeField] private GameObject limitImage;
    [SerializeField] private Text expText;
    [SerializeField] private Image jobIconImage;
    [SerializeField] private Image attribute1Image;
    [SerializeField] private Image attribute2Image;
    [SerializeField] private Image attribute3Image;
    [SerializeField] private Image attribute4Image;

    /// <summary>
    /// Character last shown. UpdateTypeAttributeIcon replaces it with a fresh copy by id.
    /// </summary>
    private LDHandler.CharacterInfo _info;
    /// <summary>
    /// Scene logic that resolves atlas and sprite names into sprites for every icon on this box.
    /// </summary>
    private ISceneLogic _scene;

    public void SetData(LDHandler.CharacterInfo info, ISceneLogic scene) {
        _info = info;
        _scene = scene;

        //#103560 LV
        charLevelText.text = string.Format("{0} {1}",
            TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_LEVEL), _info.level);

        charNameText.text = info.UnitName;

        //exp
        if (info.MyJob.level >= info.MyJob.maxLevel) {
            expGaugeBar.gameObject.SetActive(false);
            limitImage.SetActive(true);
            expText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_LEVEL_LIMITED);
        } else {
            expGaugeBar.gameObject.SetActive(true);
            limitImage.SetActive(false);
            // A zero maxExp would divide by zero, so the box falls back to an empty 0/100 gauge
            // and "0.00%". For example, exp 250 and maxExp 1000 give "25.00%".
            if (_info.maxExp != 0) {
                expGaugeBar.SetGauge(_info.exp, _info.maxExp);
                expText.text = string.Format("{0:N2}%", (_info.exp / (float)_info.maxExp) * 100);
            } else {
                expGaugeBar.SetGauge(0, 100);
                expText.text = string.Format("{0:N2}%", 0f);
            }
        }

        //job
        string tempString;
        tempString = _info.MyJob.dtJob.thumbnail;
        jobIconImage.sprite = _scene.GetSprite(
            GameExtendsMethod.GetAtlasName(tempString),
            GameExtendsMethod.GetSpriteName(tempString));

        //attribute
        SetAttributeImage();
    }

    /// <summary>
    /// Needs a prior SetData call, since it reads _info.id and uses _scene. It refetches the
    /// character from the user's Characters and redraws the job icon and the attribute icons, but
    /// not the level, name or exp.
    /// </summary>
    public void UpdateTypeAttributeIcon() {
        LDHandler.User user = LDHandler.Inst.m_PlayUser;
        _info = user.Characters[_info.id];

        SetAttributeImage();
    }

    private void SetAttributeImage() {
        string tempString;
        tempString = _info.MyJob.dtJob.thumbnail;
        jobIconImage.sprite = _scene.GetSprite(
            GameExtendsMethod.GetAtlasName(tempString),
            GameExtendsMethod.GetSpriteName(tempString));
        // The key is the attack-type prefix plus the enum name in upper case. The UI image table
        // maps that key to a string that encodes an atlas and a sprite.
        tempString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage,
            string.Format("{0}{1}", Strings.Prefix.enumAttackType, ((AttackType)_info.attackTypeId).ToString().ToUpper()));
        attribute1Image.sprite = _scene.GetSprite(
            GameExtendsMethod.GetAtlasName(tempString),
            GameExtendsMethod.GetSpriteName(tempString));
        int attackAttributeId = _info.attackAttributeId;
        // An attack attribute id of 0 means no attribute, so slot 2 is hidden rather than showing
        // a sprite for enum value 0. Slots 1 and 3 are never hidden here.
        if (attackAttributeId != 0) {
            attribute2Image.gameObject.SetActive(true);
            tempString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage,
                string.Format("{0}{1}", Strings.Prefix.enumAttr, ((Attr)attackAttributeId).ToString().ToUpper()));
            attribute2Image.sprite = _scene.GetSprite(
                GameExtendsMethod.GetAtlasName(tempString),
                GameExtendsMethod.GetSpriteName(tempString));
        } else
            attribute2Image.gameObject.SetActive(false);

        // The defence type is converted through the AttackType enum too, so both type icons share
        // the same key prefix.
        tempString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage,
            string.Format("{0}{1}", Strings.Prefix.enumAttackType, ((AttackType)_info.defenceTypeId).ToString().ToUpper()));
        attribute3Image.sprite = _scene.GetSprite(
            GameExtendsMethod.GetAtlasName(tempString),
            GameExtendsMethod.GetSpriteName(tempString));
        int defenceAttributeId = _info.defenceAttributeId;
        if (defenceAttributeId != 0) {
            attribute4Image.gameObject.SetActive(true);
            tempString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage,
                string.Format("{0}{1}", Strings.Prefix.enumAttr, ((Attr)defenceAttributeId).ToString().ToUpper()));
            attribute4Image.sprite = _scene.GetSprite(
                GameExtendsMethod.GetAtlasName(tempString),
                GameExtendsMethod.GetSpriteName(tempString));
        } else
            attribute4Image.gameObject.SetActive(false);
    }
}
