/*
 * Confirmation popup for selling equipment. SetData picks the single- or multi-item message, shows
 * the total sell price and stores the confirm and cancel callbacks. The buttons wired in Start run
 * the matching callback and then hide the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;

/// <summary>
/// 장비 판매 팝업
/// </summary>
public class EquipmentSellPopup : PopupUI
{
    /// <summary>싱글 판매</summary>
    [SerializeField]
    Text m_SingleSellText;

    /// <summary>다중 판매</summary>
    [SerializeField]
    Text m_MutipleSellText;

    /// <summary>확인 버튼</summary>
    [SerializeField]
    Button m_OkButton;

    /// <summary>취소 버튼</summary>
    [SerializeField]
    Button m_CancelButton;

    [SerializeField]
    Text m_Price;

    [SerializeField]
    Image m_GoldImage;

    Action m_OkAction = null;
    Action m_CancelAction = null;
    /// <summary>
    /// 초기화
    /// </summary>
    void Start()
    {
        m_OkButton.onClick.AddListener(OK);
        m_CancelButton.onClick.AddListener(Cancel);
    }

    public void SetData(List<EquipmentItemCell> cell, Action _ok, Action _cancel)
    {
        // Only counts above one take this branch, so a list of one or zero cells shows the
        // single-sale text.
        if (cell.Count > 1)//다중 판매
        {
            m_SingleSellText.gameObject.SetActive(false);
            m_MutipleSellText.gameObject.SetActive(true);
            // The localized text is a format string whose {0} receives the number of selected
            // cells.
            m_MutipleSellText.text = string.Format(Datatable.Inst.dtUIText.GetML(TextConst.INVENTORY_EQUIP_POPUP_SELL_MULTI_SELL_TEXT), cell.Count);
        }
        else//단일 판매
        {
            m_SingleSellText.gameObject.SetActive(true);
            m_MutipleSellText.gameObject.SetActive(false);
        }

        // Grouped integer format: 1234567 shows as 1,234,567 under a culture using comma
        // separators.
        m_Price.text = string.Format("{0:#,##0}", cell.SellPrice());

        m_OkAction = _ok;
        m_CancelAction = _cancel;
    }

    void OK()
    {
        if (m_OkAction != null)
            m_OkAction();
        // Clearing the stored action keeps a later press from rerunning it unless SetData supplies
        // a new one.
        m_OkAction = null;
        this.gameObject.SetActive(false);
    }

    void Cancel()
    {
        if (m_CancelAction != null)
            m_CancelAction();
        m_OkAction = null;
        this.gameObject.SetActive(false);
    }
}
