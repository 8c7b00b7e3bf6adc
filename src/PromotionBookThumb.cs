/*
 * One required-material slot. A nonzero itemUseId shows the item thumbnail from the item-use table
 * with a have/needed count, and wires the button to report the id and slot index. An id of 0 shows
 * the empty image and clears the button's listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PromotionBookThumb : MonoBehaviour
{
    [SerializeField] private Image thumbImage;
    [SerializeField] private Image noneImage;
    [SerializeField] private Text  countText;
    [SerializeField] private Button thisButton;
    
    private Action<int, int> _cb;
    private int             _index;
    
    public void SetData(int itemUseId, int haveCount = 0, int remainCount = 0, ISceneLogic scene = null, int index = - 1, Action<int, int> cb = null)
    {
        if (itemUseId != 0)
        {
            thumbImage.gameObject.SetActive(true);
            noneImage.gameObject.SetActive(false);
            countText.gameObject.SetActive(true);
            
            var thumb = Datatable.Inst.dtItemUse[itemUseId].thumbnail;
            // scene is used here, so a nonzero itemUseId needs a scene passed in even though the
            // parameter defaults to null.
            thumbImage.sprite = scene.GetSprite(thumb.GetAtlasName(), thumb.GetSpriteName());

            // Red when the player is short, as in 2/5; white when they have enough, as in 5/5 or
            // 7/5.
            countText.color = haveCount < remainCount ? Color.red : Color.white;
            countText.text = $"{haveCount}/{remainCount}";
            _cb = cb;
            _index = index;
         
            // Listeners are cleared first, so reusing the slot does not stack a second handler.
            thisButton.onClick.RemoveAllListeners();
            thisButton.onClick.AddListener(() =>
            {
                _cb?.Invoke(itemUseId, _index);
            });
        }
        else
        {
            thumbImage.gameObject.SetActive(false);
            noneImage.gameObject.SetActive(true);
            countText.gameObject.SetActive(false);
            thisButton.onClick.RemoveAllListeners();
        }
    }
}
