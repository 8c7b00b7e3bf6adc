/*
 * Popup for selling a use item. SetData fills the text, thumbnail and counter from the item and
 * stores the callback. OK passes the counter's current count to that callback. OK and Cancel both
 * clear the stored state and hide the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UseItemSellPopup : PopupUI
{
    [SerializeField] private Text m_SellText;
    [SerializeField] private Image m_Thumbnail;
    [SerializeField] private QuantityCounter m_Counter;
    [SerializeField] private Button m_OkButton;
    [SerializeField] private Button m_CancelButton;
    [SerializeField] private Action<int> m_OkAction;

    LDHandler.UseItem m_Item = null;

    private void Start()
    {
        m_OkButton.onClick.AddListener(OK);
           m_CancelButton.onClick.AddListener(Cancel);
    }

    public void SetData(LDHandler.UseItem _item, ISceneLogic _logic, System.Action<int> _ok)
    {
        m_Item = _item;
        var icon = m_Item.dtData.thumbnail;
        var format = Datatable.Inst.dtUIText.GetML(TextConst.INVENTORY_USE_POPUP_SELL_TEXT);
        m_SellText.text = string.Format(format, _item.dtData.itemName);
        m_Thumbnail.sprite = _logic.GetSprite(icon.GetAtlasName(), icon.GetSpriteName());
        // The counter gets the item's held count and its sell price, cast to int.
        m_Counter.SetData(m_Item.count, (int)m_Item.dtData.sellPrice);
        m_OkAction = _ok;
    }

    private void OK()
    {
        // If SetData was never called, OK only hides the popup.
        if (m_OkAction != null)
            m_OkAction(m_Counter.CurrentCount);

        // Clearing the callback keeps a later OK from selling again with stale data.
        m_OkAction = null;
        m_Item = null;
        gameObject.SetActive(false);
    }

    private void Cancel()
    {
        m_OkAction = null;
        m_Item = null;

        gameObject.SetActive(false);
    }

}
