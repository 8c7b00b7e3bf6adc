/*
 * Shows one material's thumbnail, count and name, plus a new badge when its id is in
 * GameDataManager's material new list. Clicking calls the callback given to SetData with this cell
 * and plays a click sound. SetCheckCell toggles the check mark.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class InventoryMaterialCell : MonoBehaviour
{
    [SerializeField]
    Image       thumnailImage;

    [SerializeField]
    Image       newImage;

    [SerializeField]
    GameObject  checkObject;

    [SerializeField]
    Text        countText;

    [SerializeField]
    Text        m_ItemNameText;

    [SerializeField]
    Button      thisButton;


    [HideInInspector]
    public LDHandler.Material data;
    Action<InventoryMaterialCell> _cb;

    public void SetData(LDHandler.Material material, ISceneLogic scene, Action<InventoryMaterialCell> cb)
    {
        data = material;

        // A null material is still stored in data, but the previous display, callback and listener
        // stay unchanged.
        if (data == null) return;

        string _thumb = data.dtData.thumbnail;
        thumnailImage.sprite = scene.GetSprite(_thumb.GetAtlasName(), _thumb.GetSpriteName());
        countText.text = data.count.ToString();
        m_ItemNameText.text = data.dtData.itemName;

        _cb = cb;

        newImage.gameObject.SetActive(GameDataManager.inst.materialNewList.Contains(material.id));

        // Clearing first keeps a reused cell from stacking one listener per SetData call.
        thisButton.onClick.RemoveAllListeners();
        thisButton.onClick.AddListener(() =>
        {
            if (_cb != null)
                _cb(this);
            Sounds.click();
            return;
        });
    }

    public void SetCheckCell(bool isCheck)
    {
        checkObject.gameObject.SetActive(isCheck);
    }
}
