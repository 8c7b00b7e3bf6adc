using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AL.Extends;

/// <summary>
/// The board's play UI: the dice button and gauge, the party's character boxes and the friend
/// box. A press on the dice button swings the gauge (DICE_ROLL); TryStopDice stops it, rolls and
/// hands the number to BoardLogic.
/// </summary>
public class BoardUI : MonoSingle<BoardUI>
{
    public Camera fgCamera;
    public DiceButton diceButton;

    /// <summary>
    /// One box a party slot, in the order of the board's member list.
    /// </summary>
    public List<GameObject> m_CharBoxes = new List<GameObject>();

    public Text m_FriendThrowCountText;
    public GameObject m_FriendCharBoxCancel;
    public BoardQuestPanel m_BoardQuestPanel;

    protected override void Awake()
    {
        base.Awake();
        diceButton.GetComponent<Button>().onClick.AddListener(OnClickDice);
    }

    /// <summary>
    /// A board with boxes has its box quest (BoardManager.boardQuest): its panel shows it.
    /// </summary>
    public void Init()
    {
        UpdateFriendThrowCount();
        FriendCharBoxCancelMode(false);
        if (BoardManager.inst.boardQuest != null)
        {
            m_BoardQuestPanel.SetBoardQuest(BoardManager.inst.boardQuest);
            m_BoardQuestPanel.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The reward screen hides the play controls (dice, party and friend boxes); the UI itself
    /// stays up for the reward's effects.
    /// </summary>
    public void SetRewardMode(bool _reward)
    {
        diceButton.gameObject.SetActive(!_reward);
        m_FriendThrowCountText.gameObject.SetActive(!_reward);
        foreach (GameObject box in m_CharBoxes)
        {
            box.SetActive(!_reward);
        }
    }

    public void InitDice(_Datatable.Dice _data, DiceMode _mode)
    {
        MonoSingle<DiceGauge>.mThis.InitDice(_data, _mode);
    }

    /// <summary>
    /// The gauge swings once in the dice's speed for its level (seconds a sweep).
    /// </summary>
    void OnClickDice()
    {
        if (BoardManager.inst.BoardState != BoardState.PLAYER_TURN_BEFORE_DICE)
            return;

        BoardManager.inst.isTouchStartDiceButton = true;
        BoardManager.inst.BoardState = BoardState.DICE_ROLL;
        diceButton.ShowTouchScaleAnimation();

        LDHandler.Dice dice = LDHandler.Inst.m_PlayUser.CurrentDice;
        List<double> speeds = dice.dtDice.speed.GetDoubles();
        MonoSingle<DiceGauge>.mThis.StartDice((float)speeds[Mathf.Clamp(dice.level, 1, speeds.Count) - 1]);
    }

    public void TryStopDice()
    {
        if (BoardManager.inst.BoardState != BoardState.DICE_ROLL || BoardManager.inst.isTouchEndDiceButton)
            return;

        BoardManager.inst.isTouchEndDiceButton = true;
        StartCoroutine(StopDiceRoutine());
    }

    /// <summary>
    /// The gauge's height aims at a face (1 at the bottom, the highest at the top). The dice's
    /// control rate is the chance that the aimed face comes up, an excellent roll; otherwise any
    /// face comes up. The main tutorial's board steps aim the gauge at the faces that reach their
    /// tiles, so there the aimed face always comes up.
    /// </summary>
    IEnumerator StopDiceRoutine()
    {
        DiceGauge gauge = MonoSingle<DiceGauge>.mThis;
        DiceMode mode = BoardManager.inst.diceMode;
        int max = mode == DiceMode.DICE_4 ? 4 : (mode == DiceMode.DICE_4x2 ? 8 : 6);

        int aimed = Mathf.Clamp(Mathf.CeilToInt(gauge.StopDice() * max), 1, max);
        float rate = LDHandler.Inst.m_PlayUser.CurrentDice.DiceControlRate(mode, true, BoardManager.inst.isKeeperExisting);
        bool excellent = Random.value <= rate || (!TutorialManager.inst.isClearTutorial && TutorialManager.inst.CurrentTutorialId < 400);
        int num = excellent ? aimed : Random.Range(1, max + 1);

        yield return gauge.DiceRoll(mode, num, excellent);
        gauge.Hide();

        MonoSingle<BoardLogic>.mThis.SetDiceNum(num);
    }

    public List<GameObject> GetLiveCharBoxes()
    {
        List<GameObject> boxes = new List<GameObject>();
        List<LDMember> members = BoardManager.inst.memberList;
        for (int i = 0; i < m_CharBoxes.Count && i < members.Count; i++)
        {
            if (members[i] != null && members[i].isLive)
                boxes.Add(m_CharBoxes[i]);
        }
        return boxes;
    }

    public void UpdateFriendThrowCount()
    {
        m_FriendThrowCountText.text = BoardManager.inst.FriendUseableThrowCount.ToString();
    }

    /// <summary>
    /// While a throw is being aimed the friend box shows its cancel mark.
    /// </summary>
    public void FriendCharBoxCancelMode(bool _cancel)
    {
        m_FriendCharBoxCancel.SetActive(_cancel);
    }
}
