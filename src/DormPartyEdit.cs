/*
 * Lets the player build dormitory parties and choose one unit as the current selection, then sends
 * every edit to the server and redraws from the user data it returns. Awake loads the teams from
 * the play user and fills a snapping scroll of character cells. Taps on scroll cells, party slots
 * and buttons all go through ChangeSelectCharCell, which keeps _selectCell and the button states
 * in step. Each party list holds a unit id (above 0), -1 for the friend slot, or 0 for an empty
 * slot. GameDataManager.inst.isDormPVPParty decides whether edits go to the single PvP list or to
 * the team at _partyIndex.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DormPartyEdit : MonoBehaviour
{
	[SerializeField]
	private GameObject normalPartyObject;

	[SerializeField]
	private GameObject pvpPartyObject;

	[SerializeField]
	private List<PartyEditCharThumb> partyCellList;

	[SerializeField]
	private List<Button> partPositionButtonList;

	[SerializeField]
	private ScrollView scrollView;

	[SerializeField]
	private Button[] partIndexButtons;

	[SerializeField]
	private Image[] partIndexImages;

	[SerializeField]
	private Text[] numberTexts;

	[SerializeField]
	private Text[] teamTexts;

	[SerializeField]
	private Button autoButton;

	[SerializeField]
	private Button equipButton;

	[SerializeField]
	private Button changePositionButton;

	[SerializeField]
	private Button partyOffButton;

	[SerializeField]
	private DormPartyPositionSelectObject patyPositionChangeButton;

	[SerializeField]
	private Text selectCharText;

	[SerializeField]
	private PartyPassiveInfoObject passiveInfoObject;

	/// <summary>
	/// Which normal team is being edited; it is sent as usingPartyIndex on save and is reset from
	/// the user if a save fails.
	/// </summary>
	private int _partyIndex;

	private CharacterInfoCell _selectCell;

	/// <summary>
	/// Scroll cells keyed by unit id; each cell is added when the scroll view makes it, so lookups
	/// need that cell to have been made.
	/// </summary>
	private Dictionary<int, CharacterInfoCell> characterInfoDic = new Dictionary<int, CharacterInfoCell>();

	private List<int> _unitKeys = new List<int>();

	/// <summary>
	/// Called with a unit to open equipment editing for it; it is set through SetData and stays
	/// null until then.
	/// </summary>
	private Action<LDHandler.Unit> _cb;

	private List<List<int>> _tempPartyLists = new List<List<int>>();

	private List<int> _pvpParty = new List<int>();

	/// <summary>
	/// Set when the player switches teams, so a successful save also moves the team-tab highlight.
	/// </summary>
	private bool isChangeIndex;

	/// <summary>
	/// The list that every edit changes in place: the PvP list in PvP mode, otherwise the team at
	/// _partyIndex.
	/// </summary>
	private List<int> _currentPartyList
	{
		get
		{
			if (GameDataManager.inst.isDormPVPParty)
			{
				return _pvpParty;
			}
			return _tempPartyLists[_partyIndex];
		}
	}

	private void Awake()
	{
		LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
		// The team index, team lists and PvP list are read before SetPartyPanel, which reads them
		// through _currentPartyList.
		_partyIndex = EditUser.usingPartyIndex;
		_tempPartyLists = EditUser.partyList;
		_pvpParty = EditUser.pvpParty;
		if (GameDataManager.inst.isDormPVPParty)
		{
			pvpPartyObject.SetActive(true);
			normalPartyObject.SetActive(false);
		}
		else
		{
			pvpPartyObject.SetActive(false);
			normalPartyObject.SetActive(true);
			// Hides the button of the active team and shows its image instead, and colours its
			// texts yellow (1, 0.82, 0) with the rest white.
			for (int j = 0; j < partIndexButtons.Length; j++)
			{
				partIndexButtons[j].gameObject.SetActive(j != _partyIndex);
				partIndexImages[j].gameObject.SetActive(j == _partyIndex);
				numberTexts[j].color = ((j != _partyIndex) ? Color.white : new Color(1f, 0.8235294f, 0f));
				teamTexts[j].color = ((j != _partyIndex) ? Color.white : new Color(1f, 0.8235294f, 0f));
			}
		}
		SetPartyPanel();
		// Cell i in the scroll shows the unit at _unitKeys[i], so the keys are sorted once to give
		// a fixed order.
		if (_unitKeys.Count == 0)
		{
			_unitKeys = EditUser.Units.Keys.ToList();
			_unitKeys.Sort();
		}
		scrollView.countOfCellDelegate = () => _unitKeys.Count;
		scrollView.makeCellDelegate = delegate(RectTransform contentsRectTransform, GameObject cellPreb, int index)
		{
			GameObject gameObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.DormCharInfoCellPrefab);
			CharacterInfoCell component = gameObject.GetComponent<CharacterInfoCell>();
			component.SetData(EditUser.Units[_unitKeys[index]], index, TouchCharCellCB);
			characterInfoDic.Add(_unitKeys[index], component);
			contentsRectTransform.AddChild(gameObject);
			return gameObject;
		};
		scrollView.reload(delegate
		{
			// Selects the first unit by default. While the tutorial is not cleared and its step is
			// below 800, it selects the unit with dtCharacterId 201 instead and scrolls to it.
			int num = _unitKeys[0];
			int num2 = -1;
			if (!TutorialManager.inst.isClearTutorial && TutorialManager.inst.CurrentTutorialId < 800)
			{
				for (int j = 0; j < _unitKeys.Count; j++)
				{
					if (EditUser.Units[_unitKeys[j]].CharacterInformation.dtCharacterId == 201)
					{
						num = _unitKeys[j];
						num2 = j;
						break;
					}
				}
			}
			ChangeSelectCharCell(characterInfoDic[num]);
			// Snapping the scroll to a new cell calls CellIndexChangeCB with that cell's index.
			scrollView.InitSnapDrag(330f, CellIndexChangeCB);
			if (num2 != -1)
			{
				scrollView.MoveCellAtIndexDorm(num2);
			}
			MonoSingle<DormLogic>.mThis.RunUIAnimationSetter();
		}, false);
	}

	/// <summary>
	/// Selects the first unit whose dtCharacterId matches and scrolls to it; nothing happens if no
	/// unit matches.
	/// </summary>
	public void ChangeSelectChar(int dtCharId)
	{
		int num = -1;
		int num2 = -1;
		LDHandler.User user = LDHandler.Inst.m_PlayUser;
		for (int i = 0; i < _unitKeys.Count; i++)
		{
			if (user.Units[_unitKeys[i]].CharacterInformation.dtCharacterId == dtCharId)
			{
				num = _unitKeys[i];
				num2 = i;
				break;
			}
		}
		if (num != -1)
		{
			ChangeSelectCharCell(characterInfoDic[num]);
			scrollView.InitSnapDrag(330f, CellIndexChangeCB);
			if (num2 != -1)
			{
				scrollView.MoveCellAtIndexDorm(num2);
			}
		}
	}

	public void CellIndexChangeCB(int index)
	{
		ChangeSelectCharCell(characterInfoDic[_unitKeys[index]]);
		Sounds.se_ui_charSelect();
	}

	public void UpdateUnitInfomation(int unitId)
	{
		LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
		SetPartyPanel();
		// Refreshes each cell with its own data and index in _unitKeys order, then selects
		// unitId's cell again and scrolls to it.
		for (int i = 0; i < characterInfoDic.Count; i++)
		{
			characterInfoDic[_unitKeys[i]].SetData(characterInfoDic[_unitKeys[i]].data, i, TouchCharCellCB);
		}
		int num = _unitKeys.IndexOf(unitId);
		CellIndexChangeCB(num);
		scrollView.MoveCellAtIndexDorm(num);
	}

	public void SetData(Action<LDHandler.Unit> cb)
	{
		_cb = cb;
	}

	/// <summary>
	/// Redraws the party slots from _currentPartyList, then sums each member's six dungeon passive
	/// values into the passive panel.
	/// </summary>
	private void SetPartyPanel()
	{
		LDHandler.User user = LDHandler.Inst.m_PlayUser;
		// Slot i draws into partyCellList[i], so there must be at least as many slot views as list
		// entries.
		for (int i = 0; i < _currentPartyList.Count; i++)
		{
			if (_currentPartyList[i] > 0)
			{
				partyCellList[i].gameObject.SetActive(true);
				// An id that the user no longer owns shows as an empty slot.
				if (user.Units.ContainsKey(_currentPartyList[i]))
				{
					partyCellList[i].SetData(user.Units[_currentPartyList[i]].CharacterInformation, TouchCharCell, MonoSingle<DormLogic>.mThis);
				}
				else
				{
					partyCellList[i].SetData(null, TouchCharCell, MonoSingle<DormLogic>.mThis);
				}
			}
			else if (_currentPartyList[i] == -1)
			{
				partyCellList[i].SetFriendCell();
			}
			else
			{
				partyCellList[i].gameObject.SetActive(true);
				partyCellList[i].SetData(null, TouchCharCell, MonoSingle<DormLogic>.mThis);
			}
		}
		// Each index holds the sum of one passive: bonusgold, creategoldrate, createboxrate,
		// createrareboxrate, trapresist and trapevade, in that order.
		double[] array = new double[6];
		foreach (int currentParty in _currentPartyList)
		{
			if (currentParty != -1 && currentParty != 0 && user.Units.ContainsKey(currentParty))
			{
				LDHandler.Job myJob = user.Units[currentParty].CharacterInformation.MyJob;
				array[0] += myJob.GetDungeonPassiveValue(DungeonPassive.bonusgold);
				array[1] += myJob.GetDungeonPassiveValue(DungeonPassive.creategoldrate);
				array[2] += myJob.GetDungeonPassiveValue(DungeonPassive.createboxrate);
				array[3] += myJob.GetDungeonPassiveValue(DungeonPassive.createrareboxrate);
				array[4] += myJob.GetDungeonPassiveValue(DungeonPassive.trapresist);
				array[5] += myJob.GetDungeonPassiveValue(DungeonPassive.trapevade);
			}
		}
		passiveInfoObject.SetData(array);
	}

	/// <summary>
	/// Records the cell without changing its highlight or the buttons.
	/// </summary>
	public void TouchCharInfoCellCB(CharacterInfoCell cell)
	{
		_selectCell = cell;
	}

	/// <summary>
	/// Tapping a party slot selects the unit in it and scrolls to it. Empty slots, the friend slot
	/// and the unit already selected do nothing.
	/// </summary>
	public void TouchCharCell(int index)
	{
		int num = _currentPartyList[index];
		if (_selectCell.data.unitId != num && num != 0 && num != -1)
		{
			ChangeSelectCharCell(characterInfoDic[num]);
			// The scroll index is taken as the unit's place among the dictionary's keys.
			int[] array = characterInfoDic.Keys.ToArray();
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] == num)
				{
					scrollView.MoveCellAtIndexDorm(i);
					break;
				}
			}
			Sounds.se_ui_charSelect();
		}
	}

	/// <summary>
	/// Puts the selected unit into slot index, then saves.
	/// </summary>
	public void TouchPartyPanelCellCB(int index)
	{
		if (_selectCell == null)
		{
			return;
		}
		// If the unit is already in the party, its old slot takes what was at the target slot, so
		// the two swap. For example, [5,7,-1] with unit 5 tapped onto slot 2 gives [-1,7,5].
		if (_currentPartyList.Contains(_selectCell.data.unitId))
		{
			if (_currentPartyList.IndexOf(_selectCell.data.unitId) == index)
			{
				patyPositionChangeButton.gameObject.SetActive(false);
				return;
			}
			_currentPartyList[_currentPartyList.IndexOf(_selectCell.data.unitId)] = ((_currentPartyList[index] != 0) ? _currentPartyList[index] : 0);
		}
		_currentPartyList[index] = _selectCell.data.unitId;
		// Keeps one friend slot. If the new unit covered the -1, the first empty slot becomes -1,
		// so [5,-1,0] with unit 7 put in slot 1 gives [5,7,-1]. A list with no empty slot only
		// logs a warning.
		if (!_currentPartyList.Contains(-1))
		{
			for (int i = 0; i < _currentPartyList.Count; i++)
			{
				if (_currentPartyList[i] == 0)
				{
					_currentPartyList[i] = -1;
					break;
				}
			}
			if (!_currentPartyList.Contains(-1))
			{
				Debug.LogWarning("friend position null");
			}
		}
		StartSaveData(_currentPartyList);
		patyPositionChangeButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Opens the position picker. If the selected unit is not yet in the party and at least 5 slots
	/// already hold units, it hides the friend slot's button so the unit cannot take that slot.
	/// </summary>
	public void TouchChangePartyPositionButton()
	{
		patyPositionChangeButton.gameObject.SetActive(true);
		int num = 0;
		int index = 0;
		bool flag = true;
		for (int i = 0; i < _currentPartyList.Count; i++)
		{
			int num2 = _currentPartyList[i];
			if (num2 != 0)
			{
				if (num2 == -1)
				{
					// The friend slot is not counted as a member.
					index = i;
					continue;
				}
				if (_selectCell.data.unitId == num2)
				{
					flag = false;
				}
				num++;
			}
		}
		if (flag && num >= 5)
		{
			patyPositionChangeButton.DisableButton(index);
		}
	}

	/// <summary>
	/// Hiding the picker also shows its buttons again, through
	/// DormPartyPositionSelectObject.OnDisable.
	/// </summary>
	public void CancelChangePartyPosition()
	{
		patyPositionChangeButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Moves the highlight to cell. The position button reads "move" or "join" depending on whether
	/// the unit is in the current party, and the remove button is enabled only for a member.
	/// </summary>
	private void ChangeSelectCharCell(CharacterInfoCell cell)
	{
		if (_selectCell != null)
		{
			_selectCell.SetSelectCell(isSelect: false);
		}
		_selectCell = cell;
		_selectCell.SetSelectCell(isSelect: true);
		if (_currentPartyList.Contains(cell.data.unitId))
		{
			changePositionButton.GetComponentInChildren<Text>().text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_PARTY_BUTTON_MOVE);
			partyOffButton.interactable = true;
			partyOffButton.image.color = Color.white;
			partyOffButton.GetComponentInChildren<Text>().color = Color.white;
		}
		else
		{
			changePositionButton.GetComponentInChildren<Text>().text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_PARTY_BUTTON_JOIN);
			partyOffButton.interactable = false;
			partyOffButton.image.color = Color.gray;
			partyOffButton.GetComponentInChildren<Text>().color = Color.gray;
		}
	}

	public void TouchAutoPartyButton()
	{
		AlertManager.inst.ShowAlertView(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_PARTY_BUTTON_AUTO), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_PARTY_POPUP_AUTO_DESC), new string[2]
		{
			TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM),
			TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CANCEL)
		}, isEnableOutSideTouch: false, delegate
		{
			AutoPartyMake();
		}, null);
	}

	/// <summary>
	/// Calls _cb with the selected unit. During the skill-learn sub tutorial it uses the unit with
	/// dtCharacterId 201 instead and returns early if there is none. The tutorial steps at the end
	/// run even when _cb or _selectCell is null.
	/// </summary>
	public void TouchEquipChangeButton()
	{
		LDHandler.User user = LDHandler.Inst.m_PlayUser;
		if (_cb != null && _selectCell != null)
		{
			if (Singleton<SubTutorialManager>.Instance.isRunSkillLeanSubTutorial)
			{
				int num = -1;
				for (int i = 0; i < _unitKeys.Count; i++)
				{
					if (user.Units[_unitKeys[i]].CharacterInformation.dtCharacterId == 201)
					{
						num = _unitKeys[i];
						break;
					}
				}
				if (num == -1)
				{
					return;
				}
				_cb(user.Units[num]);
			}
			else
			{
				_cb(user.Units[_selectCell.data.unitId]);
			}
		}
		TutorialManager.inst.NextSetpTutorial();
		Singleton<SubTutorialManager>.Instance.RunSkillLeanSubTutorial();
		Singleton<SubTutorialManager>.Instance.RunChangeJob();
	}

	/// <summary>
	/// Removes the selected unit from the party by setting its slot to 0, then saves. In PvP,
	/// removal is refused with an alert while fewer than 2 members remain, so the PvP party always
	/// keeps at least one member.
	/// </summary>
	public void TouchPartyOffButton()
	{
		if (GameDataManager.inst.isDormPVPParty)
		{
			int num = 0;
			foreach (int currentParty in _currentPartyList)
			{
				if (currentParty != 0 && currentParty != -1)
				{
					num++;
				}
			}
			if (num < 2)
			{
				AlertManager.inst.ShowAlertView(TextConst.PVP_POPUP_MEMBEREXIT_TITLE, TextConst.PVP_POPUP_MEMBEREXIT_DESC, new TextConst[1] { TextConst.COMMON_POPUP_CONFIRM });
				return;
			}
		}
		int num2 = _currentPartyList.IndexOf(_selectCell.data.unitId);
		if (num2 != -1)
		{
			_currentPartyList[num2] = 0;
		}
		StartSaveData(_currentPartyList);
	}

	/// <summary>
	/// Switching teams is a save with the new usingPartyIndex; the tab highlight moves only after
	/// the server accepts it.
	/// </summary>
	public void TouchPartyIndexButton(int index)
	{
		_partyIndex = index;
		isChangeIndex = true;
		StartNormalSaveData(_tempPartyLists, _partyIndex);
	}

	/// <summary>
	/// Tapping the selected scroll cell again opens equipment editing; tapping any other cell
	/// selects it and scrolls to it.
	/// </summary>
	private void TouchCharCellCB(CharacterInfoCell cell)
	{
		if (cell.isSelected)
		{
			TouchEquipChangeButton();
			return;
		}
		CellIndexChangeCB(cell.index);
		scrollView.MoveCellAtIndexDorm(cell.index);
	}

	/// <summary>
	/// Orders units by level, then total equipment level, then enabled skill count, each from
	/// highest to lowest, then by higher id. For example, levels 10 and 8 return -1, so the level
	/// 10 unit comes first; with all stats equal, ids 3 and 9 return 1, so 9 comes first.
	/// </summary>
	private int SortComparer(int key1, int key2)
	{
		LDHandler.User user = LDHandler.Inst.m_PlayUser;
		LDHandler.CharacterInfo characterInfo = user.Units[key1].CharacterInformation;
		LDHandler.CharacterInfo characterInfo2 = user.Units[key2].CharacterInformation;
		if (characterInfo.level > characterInfo2.level)
		{
			return -1;
		}
		if (characterInfo.level == characterInfo2.level)
		{
			int allEquipLevels = characterInfo.GetAllEquipLevels;
			int allEquipLevels2 = characterInfo2.GetAllEquipLevels;
			if (allEquipLevels > allEquipLevels2)
			{
				return -1;
			}
			if (allEquipLevels == allEquipLevels2)
			{
				allEquipLevels = characterInfo.MyJob.GetEnableSkillCount();
				allEquipLevels2 = characterInfo2.MyJob.GetEnableSkillCount();
				if (allEquipLevels > allEquipLevels2)
				{
					return -1;
				}
				if (allEquipLevels == allEquipLevels2)
				{
					if (key1 <= key2)
					{
						if (key1 != key2)
						{
							return 1;
						}
						return 0;
					}
					return -1;
				}
				return 1;
			}
			return 1;
		}
		return 1;
	}

	/// <summary>
	/// Builds a party of exactly PartyPositionCountMax entries from the strongest units and puts
	/// the friend slot (-1) last.
	/// </summary>
	private void AutoPartyMake()
	{
		LDHandler.User user = LDHandler.Inst.m_PlayUser;
		List<int> list = user.Units.Keys.ToList();
		list.Sort((int x1, int x2) => SortComparer(x1, x2));
		int partyPositionCountMax = GameSetting.Inst.PartyPositionCountMax;
		int count = list.Count;
		int num = -1;
		// With a max of 6 and 8 units, RemoveRange(5, 3) keeps the top 5 and -1 is added to make 6
		// entries. With exactly 6 units, the sixth is replaced by -1. With 4 units, -1 is added
		// and then 0s fill the rest, giving [a,b,c,d,-1,0].
		if (count > partyPositionCountMax)
		{
			list.RemoveRange(partyPositionCountMax - 1, count - partyPositionCountMax + 1);
			list.Add(num);
		}
		else if (count == partyPositionCountMax)
		{
			list[partyPositionCountMax - 1] = num;
		}
		else if (count < partyPositionCountMax)
		{
			list.Add(num);
			count++;
			for (int i = count; i < partyPositionCountMax; i++)
			{
				list.Add(0);
			}
		}
		StartSaveData(list.ToList());
	}

	private void StartSaveData(List<int> partyList)
	{
		if (GameDataManager.inst.isDormPVPParty)
		{
			StartPVPSaveData(partyList);
			return;
		}
		// Stores the new list for the current team in a copy of the teams, so a failed save leaves
		// the user's lists as they were, then sends only that team to the server.
		_tempPartyLists = new List<List<int>>(_tempPartyLists);
		_tempPartyLists[_partyIndex] = partyList;
		StartNormalSaveData(_tempPartyLists, _partyIndex);
	}

	private void StartPVPSaveData(List<int> pvpPartyList)
	{
		StartCoroutine(SavePVPPartyData(pvpPartyList));
	}

	/// <summary>
	/// Sends the PvP list, shows a soft loading view and waits until the request finishes. Success
	/// and failure both reset _pvpParty from the user data.
	/// </summary>
	private IEnumerator SavePVPPartyData(List<int> pvpPartyList)
	{
		LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
		ReqObject request = ReqObject.Create(REQ_CMDS.updatePvPParty).AddParam("uidUser", EditUser.uidUser).AddParam("partyList", pvpPartyList);
		LoadingManager.inst.ShowSoftLoading(0.3f);
		using (PacketHandler t = PacketHandler.Request(request, delegate(RecvData recv)
		{
			IDictionary data = recv.GetData(RES_CMDS.User);
			LDHandler.Inst.UpdateUser(data);
			_pvpParty = LDHandler.Inst.m_PlayUser.pvpParty;
			SetPartyPanel();
			// Selecting the same cell again refreshes the move/join label and the remove button
			// for the new list.
			if (_selectCell != null)
			{
				ChangeSelectCharCell(_selectCell);
			}
			LoadingManager.inst.HideSoftLoading();
			Sounds.se_ui_charPartySet();
		}, delegate(object obj)
		{
			_pvpParty = LDHandler.Inst.m_PlayUser.pvpParty;
			Debug.LogError(obj);
			LoadingManager.inst.HideSoftLoading();
		}))
		{
			// The using block disposes the handler only after isDone, once one of the two
			// callbacks has run.
			while (!t.isDone)
			{
				yield return null;
			}
		}
	}

	private void StartNormalSaveData(List<List<int>> partyList, int usePartyIndex)
	{
		StartCoroutine(SaveData(partyList, usePartyIndex));
	}

	/// <summary>
	/// Sends the team at usePartyIndex, read from the field _tempPartyLists, together with the
	/// index.
	/// </summary>
	private IEnumerator SaveData(List<List<int>> partyList, int usePartyIndex)
	{
		LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
		// Sends 800 as tutorialSeq until the tutorial is cleared, and 0 after that.
		int tutorialId = (!TutorialManager.inst.isClearTutorial) ? 800 : 0;
		ReqObject request = ReqObject.Create(REQ_CMDS.updateParty).AddParam("uidUser", EditUser.uidUser).AddParam("partyList", _tempPartyLists[usePartyIndex]).AddParam("usingPartyIndex", usePartyIndex)
			.AddParam("tutorialSeq", tutorialId);
		LoadingManager.inst.ShowSoftLoading(0.3f);
		using (PacketHandler t = PacketHandler.Request(request, delegate(RecvData recv)
		{
			IDictionary data = recv.GetData(RES_CMDS.User);
			LDHandler.Inst.UpdateUser(data);
			if (isChangeIndex)
			{
				for (int i = 0; i < partIndexButtons.Length; i++)
				{
					partIndexButtons[i].gameObject.SetActive(i != _partyIndex);
					partIndexImages[i].gameObject.SetActive(i == _partyIndex);
					numberTexts[i].color = ((i != _partyIndex) ? Color.white : new Color(1f, 0.8235294f, 0f));
					teamTexts[i].color = ((i != _partyIndex) ? Color.white : new Color(1f, 0.8235294f, 0f));
				}
			}
			// The lists are reloaded from the user after the update, then the slots, each cell's
			// party number and the buttons are redrawn.
			_tempPartyLists = EditUser.partyList;
			SetPartyPanel();
			for (int j = 0; j < _unitKeys.Count; j++)
			{
				characterInfoDic[_unitKeys[j]].SetPartyNumberText();
			}
			if (_selectCell != null)
			{
				ChangeSelectCharCell(_selectCell);
			}
			LoadingManager.inst.HideSoftLoading();
			Sounds.se_ui_charPartySet();
		}, delegate(object obj)
		{
			// On failure the lists and index are reset from the user, but the view is not redrawn.
			_tempPartyLists = EditUser.partyList;
			_partyIndex = EditUser.usingPartyIndex;
			Debug.LogError(obj);
			LoadingManager.inst.HideSoftLoading();
		}))
		{
			while (!t.isDone)
			{
				yield return null;
			}
		}
	}
}
