/*
 * Shows one usable dice item as a selectable UI cell. SetData fills the name, value and thumbnail
 * from a table row and stores the select and info callbacks. OnEnable then checks how many of that
 * item the player holds: if the item is present the cell is enabled in white and shows the count,
 * otherwise it is grayed out, deselected and shows 0. OnClick flips the check mark before calling
 * OnSelect, so the receiver sees the new state.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class DiceBox : MonoBehaviour
{
    [SerializeField] Image checkImage;
    [SerializeField] Image diceItemThumb;
    [SerializeField] Text numText;
    [SerializeField] Text nameText;

    [SerializeField] private Transform TooTipPos;
    public Transform toolTipPos
    {
        get
        {
            return TooTipPos;
        }
    }

    public Action<DiceBox> OnSelect;
    public Action<DiceBox, _Datatable.ItemUse> OnInfomation;

    private _Datatable.ItemUse m_dtItem = null;       // 아이템 정보 

    public _Datatable.ItemUse dtItem { get { return m_dtItem; } }

    public bool isSelected
    {
        get; private set;
    }

    void Start()
    {
        // When the cell is instantiated and SetData runs afterwards, the first OnEnable finds
        // m_dtItem null and does nothing; Unity runs Start later, so repeating OnEnable here
        // applies the held-count state once the data is set.
        OnEnable();
    }    

    void OnEnable()
    {
        if(m_dtItem != null )
        {
            // The lookup is by itemId in the player's UseItems. A missing entry, not a zero count,
            // is what sends the cell to the grayed state; an entry with count 0 still shows white.
            if( LDHandler.Inst.m_PlayUser.UseItems.TryGetValue( m_dtItem.itemId, out LDHandler.UseItem _UseItem ))
            {
                GetComponent<Button>().interactable = true;
                Text[] texts = GetComponentsInChildren<Text>();
                
                foreach( Text t in texts )
                {
                    t.color = Color.white;
                }
                
                Image[] images = GetComponentsInChildren<Image>();
                foreach( Image ig in images )
                {
                    ig.color = Color.white;
                }

                numText.text = _UseItem.count.ToString();
            }
            else
            {
                OnNotExistItem();
            }
        }
    }

    // 보상없음 표시 
    private void OnNotExistItem()
    {
        Select(false);
        numText.text = "0";
        GetComponent<Button>().interactable = false;
        Text[] texts = GetComponentsInChildren<Text>();
        foreach (Text t in texts)
        {
            t.color = Color.gray;
        }

        Image[] images = GetComponentsInChildren<Image>();
        foreach ( Image ig in images )
        {
            ig.color = Color.gray;
        }
    }

    public void Select(bool isSelected)
    {
        this.isSelected = isSelected;
        checkImage.gameObject.SetActive(isSelected);
    }

    public void OnClick()
    {
        Select(!isSelected);
        if (OnSelect != null)
        {
            OnSelect(this);
        }
    }

    public void OnClickInfomation()
    {
        if(OnInfomation != null)
        {
            OnInfomation(this, m_dtItem);
        }
    }

    public void SetData( _Datatable.ItemUse data, Action<DiceBox> selectAction, Action<DiceBox, _Datatable.ItemUse> touchInfoAction )
    {
        m_dtItem = data;

        // This text is replaced by the held count, or by 0, when OnEnable runs with data set.
        numText.text = data.diceValue.ToString();
        nameText.text = data.itemName;

        OnSelect = selectAction;
        OnSelect = selectAction;
        OnInfomation = touchInfoAction;

        diceItemThumb.sprite = SceneLogicInfo.current.GetSprite(data.thumbnail.GetAtlasName(),data.thumbnail.GetSpriteName());

        Select(false);
    }
}
