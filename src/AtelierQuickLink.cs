/*
 * Sets up a quick-link button to the Atelier scene for the dungeon the player is moving to, and
 * hides it for any other dungeon. SetData reads its target from GameDataManager, which is either a
 * material with a required count or a craft recipe. It shows that target's thumbnail through the
 * scene's sprite lookup and compares the user's owned count against the goal. When the goal is
 * met, it shows the Atelier icon with a pulsing back effect, and a click loads the Atelier scene.
 * Otherwise the button shows progress and has no click action.
 */
using UnityEngine;
using static LDHandler;
using UnityEngine.UI;

public class AtelierQuickLink : MonoBehaviour
{
    [SerializeField] Text       countText;
    [SerializeField] Button     thisButton;
    [SerializeField] Image      atelierIconImage;
    [SerializeField] Image      backEffectImage;
    [SerializeField] Image      thumbImage;

    public void SetData(ISceneLogic scene, int dungeonId)
    {
        // Only the dungeon stored as the move target gets the link; any other id leaves the object
        // inactive and skips all setup.
        if (GameDataManager.inst.m_MoveToDungeonId != dungeonId)
        {
            gameObject.SetActive(false);
            return;
        }

        User    user        = Inst.m_PlayUser;

        if (GameDataManager.inst.isMaterialToWorld)
        {   //재료로 직접 이동하는 맵!
            string  strThumb    = Datatable.Inst.dtItemMaterial[GameDataManager.inst.m_TargetMaterialId].thumbnail;
            thumbImage.sprite = scene.GetSprite(strThumb.GetAtlasName(), strThumb.GetSpriteName());

            // Clearing first stops repeated SetData calls from stacking several scene-load
            // handlers.
            thisButton.onClick.RemoveAllListeners();
            //획득 재료 카운트
            int     getCountMaterial    = user.Materials.ContainsKey(GameDataManager.inst.m_TargetMaterialId) ? user.Materials[GameDataManager.inst.m_TargetMaterialId].count : 0;
            int     targetCountMaterial = GameDataManager.inst.m_MaterialReaminCount;
            // Owning 3 of a required 5 shows "3/5", while owning 5 or more replaces the count with
            // the icon and makes the button load the Atelier.
            if (getCountMaterial >= targetCountMaterial)
            {   //목표 달성 넘어섰음!
                atelierIconImage.gameObject.SetActive(true);
                backEffectImage.gameObject.SetActive(true);
                countText.gameObject.SetActive(false);
                thisButton.onClick.AddListener(() =>
                {
                    Singleton<GameSceneManager>.Instance.LoadSceneLevel("Atelier");
                });

                // Tweens a value from 0 to 180 over 60 seconds, repeating endlessly; alpha follows
                // its sine, so the glow rises and falls every 2π of the value.
                LeanTween.value(backEffectImage.gameObject, 0, 180, 60).setOnUpdate(obj =>
                {
                    backEffectImage.color = new Color(1, 1, 1, Mathf.Sin(obj));
                }).setRepeat(-1);
            }
            else
            {   //아틀리에로 이동 불가
                atelierIconImage.gameObject.SetActive(false);
                backEffectImage.gameObject.SetActive(false);
                countText.gameObject.SetActive(true);
                countText.text = string.Format("{0}/{1}", getCountMaterial, targetCountMaterial);
            }
        }
        else
        {   //레시피로 이동하는 맵
            int     targetCraftRecipeId = GameDataManager.inst.m_TargetCraftRecipeId;
            string  strThumb            = Datatable.Inst.dtItemRecipe[targetCraftRecipeId].thumbnail;
            thumbImage.sprite = scene.GetSprite(strThumb.GetAtlasName(), strThumb.GetSpriteName());

            thisButton.onClick.RemoveAllListeners();
            //획득 레시피 카운트
            int     getCountRecipe  = user.Recipes.ContainsKey(GameDataManager.inst.m_TargetCraftRecipeId) ? user.Recipes[targetCraftRecipeId].count : 0;
            // Written before the branch, so the count is set whether or not the recipe is owned.
            countText.text = string.Format("{0}/{1}", getCountRecipe, GameSetting.Inst.ItemRecipeMax);
            // One copy of the recipe is enough: with ItemRecipeMax 5, owning 1 shows "1/5" in
            // white, and owning 0 shows "0/5" in red with no click action.
            if (getCountRecipe >= 1)
            {   //목표 레시피 획득 완료
                atelierIconImage.gameObject.SetActive(true);
                backEffectImage.gameObject.SetActive(true);
                thisButton.onClick.AddListener(() =>
                {
                    Singleton<GameSceneManager>.Instance.LoadSceneLevel("Atelier");
                });

                LeanTween.value(backEffectImage.gameObject, 0, 180, 60).setOnUpdate(obj =>
                {
                    backEffectImage.color = new Color(1, 1, 1, Mathf.Sin(obj));
                }).setRepeat(-1);

                countText.color = Color.white;
            }
            else
            {   //레시피 획득 하지 못함
                atelierIconImage.gameObject.SetActive(false);
                backEffectImage.gameObject.SetActive(false);
                countText.color = Color.red;
            }
        }

        // Shown only after every element has been set.
        gameObject.SetActive(true);
    }
}
