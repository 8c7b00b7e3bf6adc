/*
 * Shows a material's name, thumbnail and count together with the dungeons that drop it, one spot
 * cell per dungeon id in the material's dropDungeonList. The first SetData shows owned over
 * required count and passes the material, required count and recipe on to each cell, so picking a
 * dungeon carries that context into the world scene. The second takes the table row directly,
 * shows only the owned count, and sets the cells up to just open the dungeon. In both, whether a
 * cell is enabled comes from LDHandler.IsEnableLevelDungeon.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

public class MaterialDungeonInfoPopup : PopupUI
{
    [SerializeField]
    private Text materialNameText;
    [SerializeField]
    private Text materialCountText;
    [SerializeField]
    private Image materialThumbImage;
    [SerializeField]
    private MaterialSpotCellPrefab[] materialSpotCells;

    public void SetData(int materialId, int remainCount, int recipeId ,ISceneLogic _logic)
    {
        LDHandler.User user = LDHandler.Inst.m_PlayUser;

        _Datatable.ItemMaterial item = Datatable.Inst.dtItemMaterial[materialId];

        materialNameText.text = item.itemName;

        // A material the player has never owned has no entry, so 0 is shown instead; with 3 owned
        // and remainCount 5 the text reads 3/5.
        if(user.Materials.ContainsKey(materialId) == false)
            materialCountText.text = string.Format("{0}/{1}", 0, remainCount); 
        else
            materialCountText.text = string.Format("{0}/{1}", user.Materials[materialId].count, remainCount);

        string thumbName = item.thumbnail;
        materialThumbImage.sprite = _logic.GetSprite(thumbName.GetAtlasName(), thumbName.GetSpriteName());

        // Stays empty when the drop list is null or empty, which leaves every spot cell hidden.
        string[] mainDungeonKeys = new string[]{};

        if(string.IsNullOrEmpty(Datatable.Inst.dtItemMaterial[materialId].dropDungeonList) == false)
        {
            mainDungeonKeys = Datatable.Inst.dtItemMaterial[materialId].dropDungeonList.Split(',');
        }
        List<int> dungeonIdList = new List<int>();
        for (int i = 0; i < mainDungeonKeys.Length; ++i)
        {
            dungeonIdList.Add(int.Parse(mainDungeonKeys[i]));
        }

        // Cells past the number of dungeon ids are hidden, and ids beyond the number of cells are
        // not shown.
        for (int i = 0; i < materialSpotCells.Length; ++i)
        {
            if (i > dungeonIdList.Count - 1)
            {
                materialSpotCells[i].gameObject.SetActive(false);
                continue;
            }
                
            materialSpotCells[i].gameObject.SetActive(true);
            materialSpotCells[i].SetData(dungeonIdList[i], 
                                         LDHandler.Inst.IsEnableLevelDungeon(Datatable.Inst.dtDungeon[dungeonIdList[i]].level, dungeonIdList[i]), 
                                         materialId, remainCount , recipeId);
        }
    }

    public void SetData(_Datatable.ItemMaterial dtMaterial, ISceneLogic _logic)
    {
        LDHandler.User user = LDHandler.Inst.m_PlayUser;

        materialNameText.text = dtMaterial.itemName;
        // The count text is white either way; an unowned material shows no count at all.
        if(user.Materials.ContainsKey(dtMaterial.itemId))
        {
            materialCountText.color = Color.white;
            materialCountText.text = user.Materials[dtMaterial.itemId].count.ToString();
        }
        else
        {
            materialCountText.color = Color.white;
            materialCountText.text = string.Empty;
        }

        string thumbName = dtMaterial.thumbnail;
        materialThumbImage.sprite = _logic.GetSprite(thumbName.GetAtlasName(), thumbName.GetSpriteName());

        string[] mainDungeonKeys = new string[]{};

        if(string.IsNullOrEmpty(dtMaterial.dropDungeonList) == false)
        {
            mainDungeonKeys = dtMaterial.dropDungeonList.Split(',');
        }
        List<int> dungeonIdList = new List<int>();
        for (int i = 0; i < mainDungeonKeys.Length; ++i)
        {
            dungeonIdList.Add(int.Parse(mainDungeonKeys[i]));
        }

        // Same cell filling as the first overload, but with the two-argument cell SetData.
        for (int i = 0; i < materialSpotCells.Length; ++i)
        {
            if (i > dungeonIdList.Count - 1)
            {
                materialSpotCells[i].gameObject.SetActive(false);
                continue;
            }

            else
            {
                materialSpotCells[i].gameObject.SetActive(true);
                materialSpotCells[i].SetData(dungeonIdList[i], LDHandler.Inst.IsEnableLevelDungeon(Datatable.Inst.dtDungeon[dungeonIdList[i]].level, dungeonIdList[i]));
            }
                
            
        }
    }

    public void TouchCloseButton()
    {
        Hide();
    }

    /// <summary>
    /// Closing just deactivates the popup's GameObject.
    /// </summary>
    private void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
