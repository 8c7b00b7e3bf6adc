/*
 * Fills one character cell from the play user's unit with this id: name, level text, skin
 * thumbnail, and three frame parts set by job grade. The id must be a key in Units, or the
 * dictionary lookup throws.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeSandCharCellPrefab : MonoBehaviour
{
    #region inspecterValues
    [SerializeField]
    private SpriteChangebyLevel frameBackImage = default(SpriteChangebyLevel);
    [SerializeField]
    private SpriteChangebyLevel frameImage = default(SpriteChangebyLevel);
    [SerializeField]
    private SpriteChangebyLevel starImage = default(SpriteChangebyLevel);


    [SerializeField]
    private Image thumbImage = default(Image);
    [SerializeField]
    private Text nameText = default(Text);
    [SerializeField]
    private Text levelText = default(Text);
    #endregion
    

    public void SetData(int unitId, ISceneLogic scene)
    {
        var info = LDHandler.Inst.m_PlayUser.Units[unitId].CharacterInformation;
        nameText.text = info.UnitName;
        // Level text is the COMMON_UI_LEVEL label followed directly by the job level, with no
        // space added here.
        levelText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_LEVEL) + info.MyJob.level.ToString();

        //thumb
        var skinData = TableExtendsMethods.FindSkinData(info);
        thumbImage.sprite = scene.GetSprite(skinData.thumbnail.GetAtlasName(), skinData.thumbnail.GetSpriteName());

        //frame
        frameBackImage.SetLevel(info.MyJob.Grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
        frameImage.SetLevel(info.MyJob.Grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
        starImage.SetLevel(info.MyJob.Grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
    }
}
