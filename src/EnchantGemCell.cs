/*
 * Fills one selectable gem slot from a gem id. A nonzero id shows the item's thumbnail and the
 * player's owned count, and zero shows an empty slot. A click hands the cell itself to the
 * caller's callback, which can read gemId and index and call SelectCell to toggle the check mark.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class EnchantGemCell : MonoBehaviour 
{
    [SerializeField]
    private Image thumbImage;
    [SerializeField]
    private GameObject checkImage;
    [SerializeField]
    private Text countText;

    public int gemId;
    public int index;

    Action<EnchantGemCell> _cb;
    
    public void SetData(int _gemId, Action<EnchantGemCell> cb, int _index)
    {
        LDHandler.User user = LDHandler.Inst.m_PlayUser;

        gemId = _gemId;
        _cb = cb;
        index = _index;

        // Listeners are cleared first so that a cell set up again does not also fire the callbacks
        // from earlier setups.
        this.GetComponent<Button>().onClick.RemoveAllListeners();
        this.GetComponent<Button>().onClick.AddListener(()=>
            {
                if(_cb != null)
                    _cb(this);

                Sounds.click();
            });

        if (gemId != 0)
        {
            string testImageName = Datatable.Inst.dtItemUse[gemId].thumbnail;

            thumbImage.gameObject.SetActive(true);
            thumbImage.sprite = AtelierLogic.mThis.GetSprite(testImageName.GetAtlasName(), testImageName.GetSpriteName());

            countText.text = user.UseItems[_gemId].count.ToString();
        }
        else
        {
            thumbImage.gameObject.SetActive(false);
            countText.text = string.Empty;
        }
    }

    public void SelectCell(bool isSelect)
    {
        checkImage.gameObject.SetActive(isSelect);
    }
}
