/*
 * Shows a popup that compares one equipment item, or the item a crafting recipe produces, with
 * what a chosen character wears in the matching slot, and lets the player equip it. A static Show
 * method stores the callbacks in static fields, creates the popup, fills it and places it on the
 * popup canvas with other canvases disabled. Filling builds a horizontal list of the user's units
 * sorted by key. After the list reloads, the first unit whose job can use the item is selected,
 * which fills its slot and skill buttons and then the comparison panels. Equipping sends a
 * setEquipment request and merges the returned character and equipment data into the play user.
 * Hide then runs the equip callback, or the cancel callback if nothing was equipped, and destroys
 * the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System;
using System.IO;

public class EquipComparePopup : _Manager
{
	// ref.
	[SerializeField] private DormEquipInfoCell targetEquipInfoCell;
	[SerializeField] private RecipeInfoCell recipeInfoCell;
	[SerializeField] private DormEquipInfoCell equipedEquipInfoCell;
	[SerializeField] private GameObject notEquipedObject;
	[SerializeField] private EquipButton[] equipSoltButtons;
	[SerializeField] private EquipButton[] skillSlotButtons;
	[SerializeField] private Button accessorySlotSelectButton;
	[SerializeField] private ScrollView unitScrollView;
	[SerializeField] private Image leftArrowImage;
	[SerializeField] private Image rightArrowImage;
	[SerializeField] private Image[] skillWeaponLimitImages;
	[SerializeField] private Text[] skillWeaponLimitTexts;
	[SerializeField] private WorldMapFriendCellPrefab worldMapFriendCellPrefab;
	[SerializeField] private DormSkillInfoSpeechPopup skillInfoSpeechPopup;
	/// <summary>
	/// Scene logic used for sprite lookups and handed on to every child cell.
	/// </summary>
	private ISceneLogic _scene;
	/// <summary>
	/// Unit keys of the play user, sorted ascending; the list cell at position i shows the unit
	/// stored under _keys[i].
	/// </summary>
	private List<int> _keys;
	/// <summary>
	/// Highlighted unit cell; its charData is the character that every slot, skill and equip
	/// request refers to.
	/// </summary>
	private EquipComparePopupCharCell _selectedCell;
	private EquipButton _selectEquipButton;

	public LDHandler.Equipment targetEquip;
	public _Datatable.ItemRecipe targetRecipe;
	public int offEquipId;
	/// <summary>
	/// Table row for the recipe's craftItemId; used in place of targetEquip while the popup is in
	/// recipe mode.
	/// </summary>
	private _Datatable.ItemEquip _recipeTargetEquip;

	/// <summary>
	/// -1 means no slot is chosen yet, so InitEquipInfoUI derives the slot from the target item's
	/// type.
	/// </summary>
	private int _selectEquipType = -1;
	/// <summary>
	/// Set only in the success handler of the equip request; Hide reads it to choose between the
	/// equip and cancel callbacks.
	/// </summary>
	private bool _isEquip;

	/// <summary>
	/// Latest shown instance; because the callbacks are static as well, a second Show replaces the
	/// callbacks the first popup will run.
	/// </summary>
	public static EquipComparePopup thisPopup;
	static System.Action<EquipComparePopup> _equipCB;
	static System.Action<EquipComparePopup> _cancelCB;

	// event.
	void OnEnable()
	{
		// Registered in the global popup list while active; OnDisable removes it again.
		GameDataManager.inst.m_PopupList.Add(this);
	}
	
	void OnDisable()
	{
		GameDataManager.inst.m_PopupList.Remove(this);
	}
	
	// func.
	public static void ShowEquipInfo(LDHandler.Equipment equip, ISceneLogic scene
		, System.Action<EquipComparePopup> equipCB, System.Action<EquipComparePopup> cancelCB)
	{
		// Callbacks are stored in static fields before the instance exists, and Hide reads them
		// from there.
		_equipCB = equipCB;
		_cancelCB = cancelCB;

		thisPopup = ObjectFactory.Instance.CreateGameObject(Strings.Path.EquipComparePopup).GetComponent<EquipComparePopup>();
		thisPopup.SetEquipInfo(equip, scene);
		thisPopup.FindForegoundCanvas (CanvasType.PopupUI);
		thisPopup.canvas_.AddChild (thisPopup);
		thisPopup.transform.SetAsLastSibling();
		// Other canvases stay disabled until Hide calls EnableOtherCanvases.
		thisPopup.DisableOtherCanvases(scene);
	}

	public static void ShowRecipeInfo(_Datatable.ItemRecipe recipe, ISceneLogic scene, System.Action<EquipComparePopup> endCB = null
		, System.Action<EquipComparePopup> cancelCB = null)
	{
		// In recipe mode the end callback shares the field used for the equip callback.
		_equipCB = endCB;
		_cancelCB = cancelCB;

		thisPopup = ObjectFactory.Instance.CreateGameObject(Strings.Path.EquipComparePopup).GetComponent<EquipComparePopup>();
		thisPopup.SetRecipeInfo(recipe, scene);
		thisPopup.FindForegoundCanvas (CanvasType.PopupUI);
		thisPopup.canvas_.AddChild (thisPopup);
		thisPopup.transform.SetAsLastSibling();
		thisPopup.DisableOtherCanvases(scene);
	}

	private void SetEquipInfo(LDHandler.Equipment equip, ISceneLogic scene)
	{
		_isEquip = false;
		_scene = scene;
		targetEquip = equip;
		targetRecipe = null;

		InitUnitScrollViewUI();
		// offEquipId later holds the id that sat in the slot before an equip request; cleared for
		// the new item.
		offEquipId = 0;

		gameObject.SetActive(true);
	}

	private void SetRecipeInfo(_Datatable.ItemRecipe recipe, ISceneLogic scene)
	{
		_isEquip = false;
		_scene = scene;
		targetEquip = null;
		targetRecipe = recipe;
		// Resolved once here so the list reload, unit selection and slot choice can read the
		// crafted item's type.
		_recipeTargetEquip = Datatable.Inst.dtItemEquip[recipe.craftItemId];

		InitUnitScrollViewUI();

		gameObject.SetActive(true);
	}

	private void InitUnitScrollViewUI()
	{
		gameObject.SetActive(true);

		// Keys are copied and sorted so cell order is stable; keys {7, 3, 5} give cells for units
		// 3, 5, 7.
		_keys = LDHandler.Inst.m_PlayUser.Units.Keys.ToList();
		_keys.Sort();

		// Delegates must be set before reload, since reload asks them for the cell count and the
		// cells.
		SetTableViewDelegate();

		// The callback runs once cells exist; automatic selection happens only while no cell is
		// selected yet.
		unitScrollView.reload(() =>
		{
			SetSideArrow(unitScrollView, leftArrowImage.gameObject, rightArrowImage.gameObject);
			if (_selectedCell == null)
			{
				// If no unit's job can use the item, the index stays 0 and the first unit is
				// selected.
				var selectedIndex = 0;
				_Datatable.ItemEquip equip = null;
				if (targetEquip != null)
				{
					equip = targetEquip.itemEquip;
				}
				else if (targetRecipe != null)
				{
					equip = _recipeTargetEquip;
				}

				foreach (var key in _keys)
				{
					if (equip.IsEquipJob(LDHandler.Inst.m_PlayUser.Units[key].CharacterInformation))
					{
						selectedIndex = _keys.IndexOf(key);
						break;
					}
				}
				_selectedCell = unitScrollView.GetCellGameObject(selectedIndex).GetComponent<EquipComparePopupCharCell>();
				_selectedCell.CheckThumb(true);

				InitUnitEquipUI();
			}
		}, false);
	}

	/// <summary>
	/// Fills the unit header, slot buttons and skill buttons from the selected character, then
	/// resets the slot choice so the comparison follows the target item's type again.
	/// </summary>
	private void InitUnitEquipUI()
	{
		// unit info.
		worldMapFriendCellPrefab.SetCharData(_selectedCell.charData, _scene);
		// equip info
		var equipments = _selectedCell.unitData.CharacterInformation.equipments;
		foreach (var key in equipments.Keys)
		{
			// Slot key 0 is skipped; slot key k fills button k - 1, so key 1 fills
			// equipSoltButtons[0].
			if (key == 0)
				continue;

			// A slot id of 0, or an id missing from the user's EquipmentsSet, is shown as an empty
			// slot.
			if (equipments[key] == 0 || !LDHandler.Inst.m_PlayUser.EquipmentsSet.ContainsKey(equipments[key]))
			{
				equipSoltButtons[key - 1].SetData((LDHandler.Equipment)null, key, _scene, TouchEquipButton);
			}
			else
			{
				equipSoltButtons[key - 1].SetData(LDHandler.Inst.m_PlayUser.EquipmentsSet[equipments[key]], key, _scene, TouchEquipButton);
			}
		}

		// skill info
		var setSkills = _selectedCell.unitData.CharacterInformation.MyJob.setSkills;
		// One skill button per set skill, so the skill button and limit arrays must be at least as
		// long as setSkills.
		for (int i = 0; i < setSkills.Count; i++)
		{
			if (setSkills[i] == 0)
			{
				skillSlotButtons[i].SetData((Sprite)null, i, TouchSkillButton);
				skillWeaponLimitImages[i].gameObject.SetActive(false);
			}
			else
			{
				var skill = LDHandler.Inst.m_PlayUser.ActiveSkills[setSkills[i]];

				string name = skill.SkillData.thumbnail;

				skillSlotButtons[i].SetData(_scene.GetSprite(name), i, TouchSkillButton);

				// True when the skill cannot be used with the group of the character's current
				// weapon; a limit label is then shown.
				var isWeaponSkill = !skill.IsWeaponEnable(_selectedCell.charData.FindWeaponEquipData().group);
				skillWeaponLimitImages[i].gameObject.SetActive(isWeaponSkill);
				if (isWeaponSkill)
				{
					skillWeaponLimitTexts[i].text = Datatable.Inst.dtUIText.GetML(TextConst.DORMITORY_SKILL_WEAPONLIMIT);
					// The label background keeps its width and takes the text's preferred height
					// plus 10 units of padding.
					skillWeaponLimitImages[i].rectTransform.sizeDelta = new Vector2(skillWeaponLimitImages[i].rectTransform.sizeDelta.x
						, skillWeaponLimitTexts[i].preferredHeight + 10);
				}
			}
		}
		_selectEquipType = -1;
		InitEquipInfoUI();
	}

	/// <summary>
	/// Shows what the selected character wears in the chosen slot beside the target item or recipe.
	/// </summary>
	private void InitEquipInfoUI()
	{
		if (_selectEquipType == -1)
		{
			if (targetEquip != null)
			{
				// Trace: item type 3 gives 2 here; the next lines then highlight
				// equipSoltButtons[1] and read the character's equipments under key 2.
				_selectEquipType = targetEquip.dtData.type - 1;
			}
			else if (targetRecipe != null)
			{
				_selectEquipType = _recipeTargetEquip.type - 1;
			}
		}

		if (_selectEquipButton != null)
		{
			_selectEquipButton.SetCheckIcon(false);
		}

		_selectEquipButton = equipSoltButtons[_selectEquipType - 1];
		_selectEquipButton.SetCheckIcon(true);

		var equipId = _selectedCell.charData.equipments[_selectEquipType];
		// An id that is 0 or not in the user's EquipmentsSet shows the "not equipped" object
		// instead of an info cell.
		LDHandler.Equipment equip = !LDHandler.Inst.m_PlayUser.EquipmentsSet.ContainsKey(equipId) || equipId == 0
			? null : LDHandler.Inst.m_PlayUser.EquipmentsSet[equipId]; 

		if (equip != null)
		{
			notEquipedObject.SetActive(false);
			equipedEquipInfoCell.gameObject.SetActive(true);
			equipedEquipInfoCell.SetData(equip, _selectedCell.charData, _scene, null, null, false, false);
		}
		else
		{
			notEquipedObject.SetActive(true);
			equipedEquipInfoCell.gameObject.SetActive(false);
		}

		if (targetEquip != null)
		{
			targetEquipInfoCell.gameObject.SetActive(true);
			recipeInfoCell.gameObject.SetActive(false);
			// The target cell gets OnEquipCB as its equip action; the final flag is true only when
			// the slot value is 8.
			targetEquipInfoCell.SetData(targetEquip, _selectedCell.charData, _scene, OnEquipCB, null, true, _selectEquipType == 8);
		}
		else if (targetRecipe != null)
		{
			targetEquipInfoCell.gameObject.SetActive(false);
			recipeInfoCell.gameObject.SetActive(true);
			recipeInfoCell.SetData(targetRecipe.itemId, _scene);
		}
	}

	/// <summary>
	/// Moves the highlight from the old cell to the tapped one and rebuilds all unit panels for the
	/// new character.
	/// </summary>
	private void TouchUnitButton(EquipComparePopupCharCell cell)
	{
		if (_selectedCell != null)
		{
			_selectedCell.CheckThumb(false);
		}
		_selectedCell = cell;
		_selectedCell.CheckThumb(true);

		InitUnitEquipUI();
	}

	private void TouchEquipButton(EquipButton button)
	{
		// Tapping the slot that is already chosen does nothing.
		if (_selectEquipType == button.buttonIndex)
		{
			return;
		}

		if(_selectEquipButton != null)
		{
			_selectEquipButton.SetCheckIcon(false);
		}
		_selectEquipButton = button;
		_selectEquipButton.SetCheckIcon(true);

		// Here the slot value is the button's own index, with no type - 1 step.
		_selectEquipType = button.buttonIndex;

		InitEquipInfoUI();
	}

	/// <summary>
	/// Opens the info bubble for the skill in the tapped slot; an empty slot (id 0) is ignored.
	/// </summary>
	private void TouchSkillButton(EquipButton button)
	{
		var setSkills = _selectedCell.unitData.CharacterInformation.MyJob.setSkills;
		var skillId = setSkills[button.buttonIndex];
		if (skillId == 0)
		{
			return;
		}
		// The first skill button places the bubble at x -410, the others at x -342, both at y 250.
		var offset = button.buttonIndex == 0 ? new Vector2(-410, 250) : new Vector2(-342, 250);
		skillInfoSpeechPopup.SetData(LDHandler.Inst.m_PlayUser.ActiveSkills[skillId], offset);
	}

	private void SetTableViewDelegate()
	{
		unitScrollView.countOfCellDelegate = () =>
		{
			// Read from the same dictionary as _keys, so the count matches _keys as long as the
			// units are unchanged since reload.
			return LDHandler.Inst.m_PlayUser.Units.Count;
		};

		unitScrollView.makeCellDelegate = (RectTransform contentsRectTransform, GameObject cellPreb, int index) =>
		{
			// Each cell gets the target item's table row so it can show whether that unit's job
			// may equip it.
			var cell = ObjectFactory.Instance.CreateGameObject(Strings.Path.EquipComparePopupCharCellPrefab);
			_Datatable.ItemEquip equip = null;
			if (targetEquip != null)
			{
				equip = targetEquip.dtData;
			}
			else if (targetRecipe != null)
			{
				equip = Datatable.Inst.dtItemEquip[targetRecipe.craftItemId];
			}
			cell.GetComponent<EquipComparePopupCharCell>().SetData(LDHandler.Inst.m_PlayUser.Units[_keys[index]], equip, TouchUnitButton, _scene);
			contentsRectTransform.AddChild(cell);
			return cell;
		};
	}

	/// <summary>
	/// Horizontal scrolling and arrows are enabled only when the content is wider than the view;
	/// the right arrow shows first.
	/// </summary>
	private void SetSideArrow(ScrollView scrollView, GameObject leftArrow, GameObject rightArrow)
	{
		var content = scrollView.GetComponent<ScrollRect>().content;
		Rect rect = content.rect;
		if(rect.width > scrollView.GetComponent<RectTransform>().rect.width)
		{
			scrollView.GetComponent<ScrollRect>().horizontal = true;
			leftArrow.gameObject.SetActive(false);
			rightArrow.gameObject.SetActive(true);

			// A listener is added on every call where scrolling is enabled; it toggles arrows as
			// the position changes.
			scrollView.ThisScrollRect.onValueChanged.AddListener((Vector2 position) =>
			{
				SideArrowCB(position, scrollView, leftArrow, rightArrow);
			});
		}
		else
		{
			scrollView.GetComponent<ScrollRect>().horizontal = false;
			leftArrow.gameObject.SetActive(false);
			rightArrow.gameObject.SetActive(false);
		}
	}
	
	private void SideArrowCB(Vector2 position, ScrollView scrollView, GameObject leftArrow, GameObject rightArrow)
	{
		// Normalized x runs 0 at the left end to 1 at the right end; at 0.5 both arrows show, at 0
		// only the right one.
		leftArrow.gameObject.SetActive(position.x > 0.0f);
		rightArrow.gameObject.SetActive(position.x < 1.0f);
	}

	/// <summary>
	/// Runs from the target cell's equip action; type 8 opens the accessory slot chooser, and
	/// TouchAccessorySlot later sends the request for the picked slot.
	/// </summary>
	void OnEquipCB(DormEquipInfoCell cell)
	{
		var type = cell.equip.dtData.type;

		if (type == 8)
		{
			accessorySlotSelectButton.gameObject.SetActive(true);
		}
		else
		{
			// A type 2 item whose group differs from the current weapon's group shows a skill
			// warning first, and the request is sent from the alert's button callback.
			if (cell.equip.itemEquip.type == 2
				&& cell.equip.itemEquip.group != _selectedCell.charData.FindWeaponEquipData().group)
			{
				AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.DORMITORY_ITEM_POPUP_TITLE)
												, Datatable.Inst.dtUIText.GetML(TextConst.DORMITORY_ITEM_POPUP_DESC_SKILL)
												, new[] { Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM),
													Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CANCEL) }
					, false, (view, btn) =>
					{
						OnEquip(cell.equip.itemEquip.type - 1, cell.equip.id, _equipCB);
					});
			}
			else
			{
				// The slot index sent is the item type minus 1.
				OnEquip(type - 1, targetEquip.id, _equipCB);
			}
		}
	}

	void OffEquipCB(DormEquipInfoCell cell)
	{
	}



	Coroutine OnEquip(int index, int equipId, System.Action<EquipComparePopup> endCB)
	{
		return StartCoroutine(OnEquipRoutine(index, equipId, endCB));
	}

	/// <summary>
	/// Sends setEquipment for the selected character with slot and item id, polling until the
	/// handler is done. On success the returned character, equipment list and equipment set are
	/// merged, passives are reset, targetEquip is refreshed from the set, and the popup hides with
	/// the equip callback. Errors are logged.
	/// </summary>
	IEnumerator OnEquipRoutine(int index, int equipId, System.Action<EquipComparePopup> endCB)
	{
		LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;

		LoadingManager.inst.ShowSoftLoading(0.3f);
		
		Debug.LogWarning("OnEquip Send...Start");
		
		LDHandler.CharacterInfo charInfo = _selectedCell.charData;
		
		// The id held in the slot before the request is kept in the public offEquipId, which
		// callbacks receiving this popup can read.
		offEquipId = _selectedCell.charData.equipments[index];


		ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.setEquipment)
			.AddParam("uidUser", EditUser.uidUser).AddParam("characterId", charInfo.id).AddParam("slotId", index).AddParam("equipmentId", equipId);

		using (PacketHandler hander = PacketHandler.Request(ReqAccout, recv =>
		{
			Debug.LogWarning("OnEquip complete...");

			//charInfo 업데이트

			IDictionary pCharacter = recv.GetData(RES_CMDS.Character);
			// The temporary object is filled only to read the returned character's id; the stored
			// entry is then updated from the same dictionary.
			var temp = new LDHandler.CharacterInfo();
			AL.Util.GetFields(temp, pCharacter);
			EditUser.Characters.UpdateValue(temp.id, pCharacter);
			charInfo = EditUser.Characters[temp.id];
			charInfo.MyJob.ResetPassives();
			//장비정보 업데이트
			IDictionary pEquipments = recv.GetData(RES_CMDS.Equipments);
			EditUser.Equipments.UpdateValues(pEquipments);

			IDictionary pEquipmentsSet = recv.GetData(RES_CMDS.EquipmentsSet);
			EditUser.EquipmentsSet.UpdateValues(pEquipmentsSet);
			targetEquip = EditUser.EquipmentsSet[targetEquip.id];

			_isEquip = true;

			Hide();
		}, obj => {
			Debug.LogError(obj);
		}	, isShowError: true, isShowLoading: true))
		{
			// Checked once per frame; the using block disposes the handler after it finishes.
			while (!hander.isDone)
				yield return null;
			if (hander.isSucess == true)
			{
				Debug.LogWarning("sucess");
			}
			else
			{
				Debug.LogWarning("fail");
			}
		}
	}

	/// <summary>
	/// Chooses the callback by _isEquip, re-enables other canvases and destroys the object; the
	/// base Hide is not called and both parameters go unread.
	/// </summary>
	public override void Hide(bool isFinishDisable = true, bool isFinishDestroy = false)
	{
		if (_isEquip == true)
		{
			if (_equipCB != null)
			{
				_equipCB(this);
			}
		}
		else
		{
			if (_cancelCB != null)
			{
				_cancelCB(this);
			}
		}
		EnableOtherCanvases();
		gameObject.SetActive(false);
		GameObject.Destroy(gameObject);
	}

	public void TouchCloseButton()
	{
		Hide();
	}

	/// <summary>
	/// The index from the UI button is sent directly as the slot index, then the chooser closes.
	/// </summary>
	public void TouchAccessorySlot(int index)
	{
		OnEquip(index, targetEquip.id, _equipCB);
		accessorySlotSelectButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Closes the accessory chooser without sending a request.
	/// </summary>
	public void TouchCancelAccessory()
	{
		accessorySlotSelectButton.gameObject.SetActive(false);
	}
}
