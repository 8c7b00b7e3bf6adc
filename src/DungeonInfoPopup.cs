using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A dungeon's name and description on the world map, with the ways on: prepare (the partner
/// choice that starts it) or its reward list.
/// </summary>
public class DungeonInfoPopup : PopupUI
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text descText;
    [SerializeField]
    private Button readyButton;
    [SerializeField]
    private Button rewardButton;
    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private FriendChoicePopup friendChoicePopup;
    [SerializeField]
    private RewardInfoPopup rewardInfoPopup;

    private int _dungeonId;
    private Action<long, int> _cb;

    /// <summary>
    /// dungeonId must be a key of dtDungeon. The title is "[area-no] name" (RewardInfoPopup puts
    /// the difficulty in brackets before it).
    /// </summary>
    public void SetData(int dungeonId, Action<long, int> cb)
    {
        _dungeonId = dungeonId;
        _cb = cb;

        var dungeonData = Datatable.Inst.dtDungeon[dungeonId];
        titleText.text = string.Format("[{0}-{1}] {2}", dungeonData.area, dungeonData.no, dungeonData.name);
        descText.text = dungeonData.desc;

        readyButton.onClick.RemoveAllListeners();
        readyButton.onClick.AddListener(TouchReadyButton);
        rewardButton.onClick.RemoveAllListeners();
        rewardButton.onClick.AddListener(TouchRewardButton);
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(TouchCloseButton);
    }

    public void TouchReadyButton()
    {
        friendChoicePopup.gameObject.SetActive(true);
        friendChoicePopup.SetData(_dungeonId, _cb);
        TutorialManager.inst.NextSetpTutorial();
        Hide();
    }

    public void TouchRewardButton()
    {
        rewardInfoPopup.gameObject.SetActive(true);
        rewardInfoPopup.SetData(_dungeonId, _cb);
        Hide();
    }

    public void TouchCloseButton()
    {
        Hide();
    }
}
