/*
 * Lets the player take at most one friend along into a dungeon and reports the choice when the
 * player starts. SetData must run first: it clears any earlier pick, copies the friend ids, builds
 * the list and wires the buttons. Each cell's touch comes back through TouchFriendCellCB, which
 * keeps a single cell highlighted, and TouchStartButton hands the friend id (0 for none) and the
 * dungeon id to the callback before hiding the popup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The step before a world-map dungeon: lists the user's friends to take one along as partner and
/// starts the dungeon with the chosen friend's id, or 0 for none.
/// </summary>
public class FriendChoicePopup : PopupUI
{
    [SerializeField]
    private ScrollView scrollView;
    [SerializeField]
    private Button startButton;
    [SerializeField]
    private Button closeButton;

    private int _dungeonId;
    private Action<long, int> _cb;
    private List<long> _friendIds = new List<long>();
    private WorldMapFriendCellPrefab _selectCell;
    private long _friendId;

    public void SetData(int dungeonId, Action<long, int> cb)
    {
        _dungeonId = dungeonId;
        _cb = cb;
        _selectCell = null;
        _friendId = 0;
        // The friend keys are copied once here, and the cell count and each cell's id are read
        // from this copy, so a friend added later appears only after SetData runs again.
        _friendIds = LDHandler.Inst.m_PlayUser.Friends.Keys.ToList();

        scrollView.countOfCellDelegate = () => _friendIds.Count;
        scrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>
        {
            GameObject cell = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.WorldMapFriendCellPrefab);
            cell.GetComponent<WorldMapFriendCellPrefab>().SetData(_friendIds[index], SceneLogicInfo.current, TouchFriendCellCB);
            contentsRectTransform.AddChild(cell);
            return cell;
        };
        scrollView.reload();

        // Listeners are cleared before adding because SetData can run on every opening; without
        // this, one tap would call the handler once for each earlier SetData.
        startButton.onClick.RemoveAllListeners();
        startButton.onClick.AddListener(TouchStartButton);
        closeButton.onClick.RemoveAllListeners();
        closeButton.onClick.AddListener(TouchCloseButton);
    }

    /// <summary>
    /// Touching the chosen friend again takes the choice back.
    /// </summary>
    public void TouchFriendCellCB(WorldMapFriendCellPrefab cell, bool isInit)
    {
        if (_selectCell != null)
            _selectCell.SetSelect(false);

        // The touched cell was the selected one and its highlight was just turned off above, so
        // clearing both fields leaves no friend chosen and the start sends 0.
        if (_selectCell == cell)
        {
            _selectCell = null;
            _friendId = 0;
            return;
        }

        _selectCell = cell;
        _friendId = cell.friendId;
        cell.SetSelect(true);
    }

    public void TouchStartButton()
    {
        TutorialManager.inst.NextSetpTutorial();
        if (_cb != null)
            _cb(_friendId, _dungeonId);
        Hide();
    }

    public void TouchCloseButton()
    {
        Hide();
    }
}
