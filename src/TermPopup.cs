/*
 * A terms consent popup in which two toggles, service terms on the left and privacy on the right,
 * must both be on before confirm becomes usable. Confirm runs the stored callback and then hides
 * the popup. SetData does not clear the check flags, so reopening without isNotCheck keeps the
 * earlier choices.
 */
using UnityEngine;
using UnityEngine.UI;

public class TermPopup : MonoBehaviour
{

    [SerializeField]
    Button leftShowAllButton;
    [SerializeField]
    Button rightShowAllButton;
    [SerializeField]
    Button leftCheckObject;
    [SerializeField]
    Button rightCheckObject;
    [SerializeField]
    Button confirmButton;
    [SerializeField]
    Text leftAgreeText;
    [SerializeField]
    Text rightAgreeText;
    [SerializeField]
    Image leftCheckImage;
    [SerializeField]
    Image rightCheckImage;
    [SerializeField]
    SplitText leftSplitText;
    [SerializeField]
    SplitText rightSplitText;


    System.Action _endCB;
    bool _isCheckLeft = false;
    bool _isCheckRight = false;
    /// <summary>
    /// With isNotCheck the boxes are hidden and treated as checked, so confirm is enabled at once;
    /// the callback is stored in either path and runs on confirm.
    /// </summary>
    public void SetData(System.Action cb, bool isNotCheck = false)
    {
        this.gameObject.SetActive(true);
        leftCheckObject.gameObject.SetActive(!isNotCheck);
        rightCheckObject.gameObject.SetActive(!isNotCheck);
        leftAgreeText.gameObject.SetActive(!isNotCheck);
        rightAgreeText.gameObject.SetActive(!isNotCheck);
        if (isNotCheck)
        {
            _endCB = cb;
            _isCheckLeft = _isCheckRight = true;
            SetConfirmButton();
        }
        else
        {
            _endCB = cb;
            SetLeftButton();
            SetRightButton();
            SetConfirmButton();
        }
        // Both link URLs come from localised UI text and are set in either mode.
        leftSplitText.SetURL(Datatable.Inst.dtUIText.GetML(TextConst.TITLE_TERMS_SERVICE_DETAIL_URL));
        rightSplitText.SetURL(Datatable.Inst.dtUIText.GetML(TextConst.TITLE_TERMS_PRIVACY_DETAIL_URL));
    }

    public void TouchLeftCheckButton()
    {
        // Flips the flag, then refreshes this toggle's visuals and the confirm state, which
        // depends on both flags.
        _isCheckLeft = _isCheckLeft ? false : true;
        SetLeftButton();
        SetConfirmButton();
    }

    public void TouchRightCheckButton()
    {
        _isCheckRight = _isCheckRight ? false : true;
        SetRightButton();
        SetConfirmButton();
    }
    public void TouchLeftAllShow()
    {
        
    }

    public void TouchRightAllShow()
    {
        
    }

    public void TouchConfirmButton()
    {
        if(_endCB != null)
        {
            _endCB();
        }
        Hide();
    }

    void SetLeftButton()
    {
        leftCheckImage.gameObject.SetActive(_isCheckLeft);
        // Unchecked agree text is drawn grey and checked text is drawn white.
        leftAgreeText.color = _isCheckLeft == false ? new Color(0.627451f, 0.627451f, 0.627451f) : Color.white;
    }

    void SetRightButton()
    {
        rightCheckImage.gameObject.SetActive(_isCheckRight);
        rightAgreeText.color = _isCheckRight == false ? new Color(0.627451f, 0.627451f, 0.627451f) : Color.white;
    }

    void SetConfirmButton()
    {
        // Both interactability and the enable colour require both flags to be set.
        confirmButton.interactable = _isCheckLeft && _isCheckRight;
        GameExtendsMethod.SetButtonEnableColor(confirmButton, _isCheckLeft && _isCheckRight);
    }

    void Hide()
    {
        this.gameObject.SetActive(false);
    }
}
