/*
 * Shows, in a popup, each recipe that uses a given material and has showLibrary set in the recipe
 * table, in ascending id order. SetData filters the ids into _recipeList, points the ScrollView
 * delegates at that list, reloads the view and then activates the popup. Each cell is built from a
 * prefab path and receives its recipe id, the material id and the scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 649

public class MaterialRecipeInfoPopup : PopupUI {

    [SerializeField]
    private ScrollView scrollView;

    int _materialId;
    ISceneLogic _scene;

    List<int> _recipeList = new List<int>();
    public void SetData(int materialId, ISceneLogic scene)
    {
        _materialId = materialId;
        _scene = scene;
        List<Int32> recipeIdList = Datatable.Inst.materialInRecipeList[materialId];
        // Cleared before refilling so that a second SetData call does not append to the previous
        // material's recipes; the delegates read this list only when reload runs.
        _recipeList.Clear();
        foreach (int recipeId in recipeIdList)
        {
            if (Datatable.Inst.dtItemRecipe[recipeId].showLibrary)
            {
                _recipeList.Add(recipeId);
            }
        }
        _recipeList.Sort();
        InitScrollView();
        scrollView.reload();
        gameObject.SetActive(true);
    }

    void InitScrollView()
    {
        scrollView.countOfCellDelegate = delegate ()
        {
            return _recipeList.Count;
        };
        scrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>
        {
            GameObject gameObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.MaterialRecipeInfoPopupCellPrefab);

            gameObject.GetComponent<MaterialRecipeInfoPopupCell>().SetData(_recipeList[index], _materialId, _scene);
            contentsRectTransform.AddChild(gameObject);

            return gameObject;
        };
    }

    public void TouchCloseButton()
    {
        Hide(true);
    }

    public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        base.Hide(isFinishDisable, isDestroy);
    }
}
