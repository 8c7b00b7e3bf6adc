/*
 * Lists every type 2 usable item as a DiceBox in a scroll view, sorted by ascending diceValue, and
 * lets the player select one. On confirmation it sends a useTicketItem request with that item's
 * itemId. A successful reply refreshes the player's UseItems; after 0.1 seconds the panel hides
 * and OnUseDice receives the chosen dice value. Cancel clears the selection and calls
 * OnCancelDice.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class DiceSelectPanel : _UI
{
    [SerializeField] private GameObject inboxPanel;
    [SerializeField] private GameObject diceBoxPrefab;
    [SerializeField] private ScrollView scrollview;
    [SerializeField] private ItemUseDiceInfoToolTip m_UseToolTip;

    public Action<int> OnUseDice;
    public Action OnCancelDice;

    _Datatable.ItemUse m_SelectItem = null;

    DiceBox _selectDiceBox = null;

    private List<_Datatable.ItemUse> diceBoxeList = new List<_Datatable.ItemUse>();

    void Start()
    {
        var findResult = Datatable.Inst.dtItemUse.Values.ToList().FindAll(el => el.type == 2);
        findResult.Sort((left, right) => { return left.diceValue >= right.diceValue ? 1 : -1; });
        
        foreach (var el in findResult)
        {
            diceBoxeList.Add(el);
        }

           
        scrollview.countOfCellDelegate = ()=> diceBoxeList.Count;

        // The scroll view calls this once per index to build a cell, and each DiceBox's select
        // callback is wired to the single-selection logic below.
        scrollview.makeCellDelegate =(contentsRectTransform,cellPreb, index)=>
        {
            var cloneCell = Instantiate(diceBoxPrefab);
            var boardUIControl = cloneCell.GetComponent<DiceBox>();

            boardUIControl.SetData(diceBoxeList[index],(_diceBox)=>
            {
                // DiceBox flips its own check before calling back, so choosing a different box
                // only has to uncheck the previous one.
                if (_selectDiceBox != null && _selectDiceBox != _diceBox)
                {
                    _selectDiceBox.Select(false);
                }

                // A tap on the box that is already selected unchecks it and clears the selection.
                if (_selectDiceBox == _diceBox)
                {
                    _selectDiceBox = null;
                    return;
                }

                _selectDiceBox = _diceBox;
                // m_SelectItem keeps the last chosen row even after a deselect; sending is gated
                // by _selectDiceBox, which TouchSelectButton checks.
                m_SelectItem = _diceBox.dtItem;
            },(_diceBox,_dtItem)=>{
                ShowItemInfomation( _diceBox, _dtItem);
            });

            contentsRectTransform.AddChild(cloneCell);
            return cloneCell;

        };
        scrollview.reload();
    }


    public void TouchSelectButton()
    {
        if( _selectDiceBox == null )
        {
            return;
        }
        // The box is unchecked and dropped before the request is sent, while m_SelectItem still
        // holds the row the routine reads.
        _selectDiceBox.Select(false);
        _selectDiceBox = null;

        // 서버 리퀘스트 
        StartCoroutine(TouchSelectButtonRoutine());
    }

    IEnumerator TouchSelectButtonRoutine()
    {
        var obj = ReqObject.Create(REQ_CMDS.useTicketItem).AddParam("ticketId", m_SelectItem.itemId);
        using (var handler = PacketHandler.Request(obj,
            (RecvData recv) =>
            {
                var _data = (System.Collections.IDictionary)recv.GetData(RES_CMDS.UseItems);
                if ( _data != null )
                {
                    LDHandler.Inst.m_PlayUser.UseItems.UpdateValues( _data );
                }

                LeanTween.delayedCall(0.1f, () =>
                {
                    gameObject.SetActive(false);
                    OnUseDice?.Invoke(m_SelectItem.diceValue);
                });
            },
            (object error) =>
            {
                // On an error reply only the log is written, so the panel stays open and OnUseDice
                // is not called.
                Debug.LogError(error);
            }, true))
        {
            // The coroutine polls once per frame until the request completes; the handler is
            // disposed when the using block ends.
            while (!handler.isDone)
                yield return null; // 요청이 완료될때 까지 대기
        }
    }

    public void TouchCancelButton()
    {
        if(_selectDiceBox != null)
        {
            _selectDiceBox.Select(false);
            _selectDiceBox = null;
        }
        OnCancelDice?.Invoke();
        gameObject.SetActive(false);
    }

    public void Show(bool isShow)
    {
        gameObject.SetActive(isShow);
    }

    public void ShowItemInfomation( DiceBox _box, _Datatable.ItemUse _dtItem )
    {
        var desc = _dtItem.itemDesc;

        
        m_UseToolTip.InitUI( _box.toolTipPos.position, desc);
    }

    public void HideItemInfomation()
    {

    }

}
