/*
 * Sets up a character thumbnail: the skin's sprite is loaded through the scene, and the
 * background, frame and star images are each given the same promotion level together with the
 * global maximum and frame-maximum settings.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharPromotionThumb : MonoBehaviour
{
    [SerializeField]
    private Image thumbImage;

    [SerializeField]
    private SpriteChangebyLevel backImage;
    [SerializeField]
    private SpriteChangebyLevel frameImage;
    [SerializeField]
    private SpriteChangebyLevel starImage;

    public void SetData(LDHandler.CharacterInfo charInfo, bool isPromotionCell, ISceneLogic scene)
    {
        string thumbnailString = charInfo.FindSkinData().thumbnail;
        thumbImage.sprite = scene.GetSprite(thumbnailString.GetAtlasName(), thumbnailString.GetSpriteName());

        // A promotion cell previews the next grade, so grade 3 shows level 4 there and level 3
        // elsewhere.
        int limitLevel = isPromotionCell == false ? charInfo.MyJob.grade : charInfo.MyJob.grade + 1;
        int max = GameSetting.Inst.CharacterPromotionMax;
        int frameMax = GameSetting.Inst.CharacterPromotionFrameMax;

        backImage.SetLevel(limitLevel, max, frameMax);
        frameImage.SetLevel(limitLevel, max, frameMax);
        starImage.SetLevel(limitLevel, max, frameMax);
    }
}
