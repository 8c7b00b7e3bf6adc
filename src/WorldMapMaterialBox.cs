/*
 * Shows the item the player came to the world map to collect, with its thumbnail, owned count and
 * a button back to the Atelier scene. GameDataManager's isMaterialToWorld chooses between a
 * material goal, shown as owned/needed and red while short, and a recipe goal, shown as
 * owned/ItemRecipeMax and red at zero. The display refreshes on each enable and whenever
 * UpdateMaterialCount is called.
 */
using static _Datatable;
using UnityEngine;
using UnityEngine.UI;

public class WorldMapMaterialBox : MonoBehaviour
{
    [SerializeField] Image materialThumbImage;
    [SerializeField] Text  materialCountText;
    [SerializeField] Button returnButton;

    int _materialId = 0;
    int _reicpeId = 0;

    public void OnEnable()
    {
        SetCountText();
    }

    public void UpdateMaterialCount()
    {
        SetCountText();
    }

    void SetCountText()
    {
        var EditUser = LDHandler.Inst.m_PlayUser;

        if (GameDataManager.inst.isMaterialToWorld)
        {
            _materialId = GameDataManager.inst.m_TargetMaterialId;
            string thumbnail = Datatable.Inst.dtItemMaterial[_materialId].thumbnail;
            // WorldLogic's single instance must exist, since the sprite is fetched through it from
            // the thumbnail's atlas and sprite names.
            materialThumbImage.sprite = MonoSingle<WorldLogic>.mThis.GetSprite(thumbnail.GetAtlasName(), thumbnail.GetSpriteName());

            // Listeners are cleared before one is added, so repeated refreshes still leave a
            // single handler per click.
            returnButton.onClick.RemoveAllListeners();
            returnButton.onClick.AddListener(() => { TouchReturnButton(); Sounds.click(); });

            // A missing entry counts as 0; owning 2 of the 5 needed shows a red "2/5".
            int count = !EditUser.Materials.ContainsKey(_materialId) ? 0 : EditUser.Materials[_materialId].count;

            materialCountText.color = (count < GameDataManager.inst.m_MaterialReaminCount) ? Color.red : Color.white;
            materialCountText.text = string.Format("{0}/{1}", count, GameDataManager.inst.m_MaterialReaminCount);
        }
        else
        {
            _reicpeId = GameDataManager.inst.m_TargetCraftRecipeId;
            string thumbnail = Datatable.Inst.dtItemRecipe[_reicpeId].thumbnail;
            materialThumbImage.sprite = MonoSingle<WorldLogic>.mThis.GetSprite(thumbnail.GetAtlasName(), thumbnail.GetSpriteName());

            returnButton.onClick.RemoveAllListeners();
            returnButton.onClick.AddListener(() => { TouchReturnButton(); Sounds.click(); });

            // A missing recipe also counts as 0, and only 0 turns the text red.
            int count = !EditUser.Recipes.ContainsKey(_reicpeId) ? 0 : EditUser.Recipes[_reicpeId].count;

            materialCountText.color = (count < 1) ? Color.red : Color.white;
            materialCountText.text = string.Format("{0}/{1}", count, GameSetting.Inst.ItemRecipeMax);
        }
    }

    void TouchReturnButton()
    {
        Singleton<GameSceneManager>.Instance.LoadSceneLevel("Atelier");
    }
}
