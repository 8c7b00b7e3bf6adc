/*
 * Pause panel that freezes the game while shown. ShowPopup saves Time.timeScale and sets it to 0.
 * Continue, ClosePopup, Hide and disabling all restore the saved scale. Stop resets the saved
 * scale to 1 and makes the board or battle give up.
 */
using UnityEngine;
using UnityEngine.UI;

public class StopPopup : PopupUI
{
    [SerializeField]
    private Image thisPopup;

    public Button m_CountinuButton;
    public Button m_StopButton;

    float tempTimeScale = 1;

    void Start()
    {
        m_CountinuButton.onClick.AddListener(TouchContinueButton);
        m_StopButton.onClick.AddListener(TouchStopButton);
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        Time.timeScale = tempTimeScale;
    }

    public void ShowPopup()
    {
        // Clears touch effects on the board logic if one exists, otherwise on the battle logic.
        if (MonoSingle<BoardLogic>.mThis != null)
        {
            MonoSingle<BoardLogic>.mThis.touchEffectManager.DeleteTouchEffect();
        }
        else if (MonoSingle<BattleLogic>.mThis != null)
        {
            MonoSingle<BattleLogic>.mThis.touchEffectManager.DeleteTouchEffect();
        }

        thisPopup.gameObject.SetActive(true);
        tempTimeScale = Time.timeScale;
        Time.timeScale = 0;
        // Moving the panel to last sibling draws it above its siblings.
        thisPopup.transform.SetAsLastSibling();

        // Each button turns non-interactable once pressed and is made interactable again only
        // here.
        m_CountinuButton.interactable = m_StopButton.interactable = true;
    }

    /// <summary>
    /// Closes the pause like Continue: the time comes back and the panel goes.
    /// </summary>
    public void ClosePopup()
    {
        TouchContinueButton();
    }

    public void TouchContinueButton()
    {
        m_CountinuButton.interactable = false;
		Time.timeScale = tempTimeScale;
		thisPopup.gameObject.SetActive (false);
    }

    public void TouchStopButton()
    {
        m_StopButton.interactable = false;
        // With the saved scale set to 1, time resumes at normal speed when the panel later closes
        // or is disabled, not at the scale saved on opening.
        tempTimeScale = 1;

        if (MonoSingle<BoardLogic>.mThis != null)
        {
            MonoSingle<BoardLogic>.mThis.ChangeState(BoardState.BOARD_GIVEUP);
            // The board path also resets the shared battle result to None.
            BattleManager.inst.m_BattleResult = BattleLogic.BATTLE_RESULT.None;
        }
        else if(MonoSingle<BattleLogic>.mThis != null)
        {
            MonoSingle<BattleLogic>.mThis.BattleGiveUp();            
        }
    }

    /// <summary>
    /// Hide is redirected to Continue, so a hide through the popup system restores time and turns
    /// off the panel image instead of running the base hide.
    /// </summary>
    public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        TouchContinueButton();
    }
}
