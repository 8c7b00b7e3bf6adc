using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One recipe in the list of recipes that use a material: the recipe's icon and name, and how many
/// of that material it takes.
/// </summary>
public class MaterialRecipeInfoPopupCell : MonoBehaviour
{
    [SerializeField]
    private Image thumbImage;
    [SerializeField]
    private Text nameText;
    [SerializeField]
    private Text countText;

    public void SetData(int recipeId, int materialId, ISceneLogic scene)
    {
        _Datatable.ItemRecipe recipe = Datatable.Inst.dtItemRecipe[recipeId];
        thumbImage.sprite = scene.GetSprite(recipe.thumbnail.GetAtlasName(), recipe.thumbnail.GetSpriteName());
        nameText.text = recipe.itemName;

        // A recipe names up to five materials; the count beside this material's id is shown.
        int[] ids = { recipe.materialId_0, recipe.materialId_1, recipe.materialId_2, recipe.materialId_3, recipe.materialId_4 };
        int[] counts = { recipe.materialCount_0, recipe.materialCount_1, recipe.materialCount_2, recipe.materialCount_3, recipe.materialCount_4 };
        countText.text = counts[System.Array.IndexOf(ids, materialId)].ToString();
    }
}
