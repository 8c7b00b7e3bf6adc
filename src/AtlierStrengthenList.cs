/*
 * Runs the atelier strengthen screen, where the player picks a base equipment and then a material
 * equipment from a filtered, sorted scroll list and sends a strengthen request to the server.
 * `_isTouchLeft` sets the mode: while true the list offers any base candidate, and while false it
 * offers only materials of the base's type and group, without the base itself. ScrollViewReload is
 * only reached through OnSortRank and OnSortGrade, the sort buttons' direction callbacks. So each
 * rebuild of `equipList` by FilterList is followed by setting rankSortButton to None and then
 * DownDirection, and the scroll view then builds cells through the delegates from
 * TableDelegateInit. After a successful request the local user's equipment maps are updated, an
 * effect plays, and EndEffectAnimation returns either to base selection or to material selection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using AL;

public class AtlierStrengthenList : MonoBehaviour
{
	private static Action aff;

	/// <summary>
	/// Backs the scroll view: the cell count and cell delegates index into it, so it must be
	/// replaced before each reload.
	/// </summary>
	private List<LDHandler.Equipment> equipList = new List<LDHandler.Equipment>();

	[SerializeField]
	private ScrollView scrollView;

	[SerializeField]
	private FilterButton typeFilterButton;

	[SerializeField]
	private FilterButton subTypeFilterButton;

	[SerializeField]
	private AtlierCharacter atlierCharater;

	[SerializeField]
	private GameObject leftBGGameObject;

	[SerializeField]
	private AtlierStrengthenInfo strengthenInfo;

	[SerializeField]
	private GameObject craftInfo;

	[SerializeField]
	private GameObject enchantInfo;

	[SerializeField]
	private Button doButton;

	[SerializeField]
	private Text buttonLeftText;

	[SerializeField]
	private Text buttonRightText;

	[SerializeField]
	private Image goldIconImage;

	[SerializeField]
	private Text strengthenTitleText;

	[SerializeField]
	private Text strengthenSubTitleText;

	[SerializeField]
	private FilterPopup filterPopup;

	[SerializeField]
	private AtlierConfirmPopup atlierConfirmPopup;

	[SerializeField]
	private AtlierResultPopup atlierResultPopup;

	[SerializeField]
	private DormEquipDetailInfoPopup equipDetailInfoPopup;

	[SerializeField]
	private SortButton rankSortButton;

	[SerializeField]
	private SortButton gradeSortButton;

	[SerializeField]
	private AtelierMakeEffectPopup makeEffectPopup;

	/// <summary>
	/// Cell of the base equipment in the current list. It can be null while `_leftEquipData` is
	/// set, for example when the base came from AtelierLogic.strengthEquip.
	/// </summary>
	private StrengthenCell _leftEquip;

	/// <summary>
	/// Base equipment being strengthened. It sets the cost, the material filter and the baseEquipId
	/// sent to the server.
	/// </summary>
	private LDHandler.Equipment _leftEquipData;

	/// <summary>
	/// Cell of the chosen material. Its equipData supplies materialEquipId, and it is cleared once
	/// a strengthen succeeds.
	/// </summary>
	private StrengthenCell _rightEquip;

	/// <summary>
	/// Set from the server's successType and read by the result popups, so it always holds the
	/// result of the last completed request.
	/// </summary>
	private StrengthenResultType _strengthenResultType = StrengthenResultType.Fail;

	/// <summary>
	/// True while a list tap chooses the base, false while it chooses the material.
	/// </summary>
	private bool _isTouchLeft = true;

	/// <summary>
	/// Set by CheckFixedPosition when the filtered list has 50 or more items. It switches the cells
	/// to manual positions and the scroll view to AsyncReload.
	/// </summary>
	private bool _isFixedPosition;

	/// <summary>
	/// Id of the base to highlight again when cells are rebuilt. ObjectsInit sets it back to 0.
	/// </summary>
	private int _targetEquipId;

	private int _moveTargetIndex = -1;

	private int _strengthenCost;

	private EquipType _type = EquipType.weapon;

	private EquipTypeSub _subType = EquipTypeSub.all;

	/// <summary>
	/// Key prefixes for the UI text table. SetFilterButton appends the upper-cased enum name, so
	/// EquipType.weapon gives "ENUM_EQUIPTYPE_WEAPON".
	/// </summary>
	private string typeDTString = "ENUM_EQUIPTYPE_";

	private string subTypeDTString = "ENUM_EQUIPTYPESUB_";

	private GameObject _cellObject;

	/// <summary>
	/// Every cell built since the last ScrollViewReload. EquipComparePopupCB walks it to refresh a
	/// cell whose item was unequipped.
	/// </summary>
	private List<StrengthenCell> _cellList = new List<StrengthenCell>();

	/// <summary>
	/// When set before this object is disabled, the next OnDisable keeps the selection and the next
	/// OnEnable skips setup once, then clears the flag.
	/// </summary>
	public bool isNoInitSene;

	/// <summary>
	/// Greate is the value chosen when the server answers "great".
	/// </summary>
	public enum StrengthenResultType {
		Fail,
		Success,
		Greate
	}

	/// <summary>
	/// Drops the selection so the next enable starts fresh, unless isNoInitSene asks to keep it.
	/// </summary>
	private void OnDisable()
	{
		if (!isNoInitSene) {
			this._leftEquip = null;
			this._leftEquipData = null;
			this._rightEquip = null;
			this._isTouchLeft = true;
		}
	}

	/// <summary>
	/// With isNoInitSene set, only the flag is consumed and the screen keeps its state. Otherwise
	/// the sort callbacks, cell prefab, filter buttons, cell delegates and initial mode are set up
	/// in that order.
	/// </summary>
	private void OnEnable()
	{
		if (this.isNoInitSene) {
			this.isNoInitSene = false;
		} else {
			if (MonoSingle<AtelierLogic>.mThis != null) {
				MonoSingle<AtelierLogic>.mThis.isShowStrengthen = true;
			}
			this.rankSortButton.onChangeSortDirection = new Action<SortButton.SortDirectionType>(this.OnSortRank);
			this.gradeSortButton.onChangeSortDirection = new Action<SortButton.SortDirectionType>(this.OnSortGrade);

			// The prefab is loaded once and then kept across enables.
			if (this._cellObject == null) {
				this._cellObject = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>(Strings.Path.StrengthenCellPrefab, false);
			}

			this.SetFilterButton();
			this.TableDelegateInit();
			this.ObjectsInit();
		}
	}

	/// <summary>
	/// Chooses the starting mode. With no strengthEquip handed over by AtelierLogic, it shows the
	/// NPC and lists all equipment for base selection. Otherwise that equipment becomes the base
	/// and the screen goes straight to material selection. In both cases the action button ends up
	/// gray with no listener.
	/// </summary>
	private void ObjectsInit()
	{
		TutorialManager.inst.NextSetpTutorial(null);
		this._targetEquipId = 0;
		if (MonoSingle<AtelierLogic>.mThis.strengthEquip == null) {
			this.scrollView.removeAll();
			this.atlierCharater.Show();
			string mLString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, "NPC_ATELIER");
			this.atlierCharater.SetData(GameExtendsMethod.GetAtlasName(mLString), GameExtendsMethod.GetSpriteName(mLString), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ATELIER_NPC_NAME), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ATELIER_NPC_STRENGTHEN_TEXT), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ATELIER_NPC_STRENGTHEN_HINT));
			this.strengthenInfo.gameObject.SetActive(false);
			this.leftBGGameObject.SetActive(false);
			this.craftInfo.SetActive(false);
			this.enchantInfo.SetActive(false);
			this._leftEquip = null;
			this._leftEquipData = null;
			this._rightEquip = null;
			// Base selection always starts unfiltered, whatever `_type` was before.
			this._type = EquipType.all;
			this._subType = EquipTypeSub.all;
			this.typeFilterButton.gameObject.SetActive(true);
			this.subTypeFilterButton.gameObject.SetActive(true);
			this.gradeSortButton.gameObject.SetActive(true);
			this.rankSortButton.gameObject.SetActive(true);
			this.strengthenTitleText.gameObject.SetActive(false);
			this.strengthenSubTitleText.gameObject.SetActive(false);
			// Setting the direction to None before DownDirection is the step that can lead to
			// OnSortRank and a reload of the new list.
			this.equipList = this.FilterList();
			this.rankSortButton.SortDirection = SortButton.SortDirectionType.None;
			this.rankSortButton.SortDirection = SortButton.SortDirectionType.DownDirection;
			this.strengthenInfo.SetCancelCheckButtonColor(false);
		} else {
			Debug.LogWarning("target equip not null", null);
			this.atlierCharater.gameObject.SetActive(false);
			// The handed-over equipment is consumed here and strengthEquip is cleared below, so it
			// takes effect only once.
			this._leftEquipData = MonoSingle<AtelierLogic>.mThis.strengthEquip;
			this._isTouchLeft = false;
			// With `_isTouchLeft` false, this locks the filter to the base's type and group and
			// rebuilds the list as material candidates.
			this.SetStrengthenInfo(true);
			this.strengthenInfo.SetState(false);
			MonoSingle<AtelierLogic>.mThis.strengthEquip = null;
			this.strengthenInfo.SetCancelCheckButtonColor(true);
		}
		this.SetFilterButton();
		// The sub-type filter stays disabled until a type with more than one sub-type is picked in
		// TouchTypeFilterItemActionCB.
		if (this.subTypeFilterButton.gameObject.activeSelf) {
			this.subTypeFilterButton.SetEnable(false);
		}
		// Removes any strengthen action left from an earlier selection, because no material is
		// chosen yet.
		this.doButton.onClick.RemoveAllListeners();
		this.doButton.GetComponent<Image>().color = Color.gray;
		this.buttonLeftText.color = Color.gray;
		this.buttonRightText.color = Color.gray;
		this.goldIconImage.color = Color.gray;
		// Shows the last computed cost, which is 0 before any base has been chosen.
		this.buttonLeftText.text = this._strengthenCost.ToString();
		this.buttonRightText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ATELIER_STRENGTHEN_BUTTON);
	}

	/// <summary>
	/// Returns from material selection to base selection with filters reset to all. Callers must
	/// set `_isTouchLeft` to true first, because FilterList and the cell delegate read it.
	/// SetStrengthenInfo is called with false so the list is rebuilt only once, here.
	/// </summary>
	private void ReturnSelectEquip()
	{
		this._rightEquip = null;
		this.typeFilterButton.gameObject.SetActive(true);
		this.subTypeFilterButton.gameObject.SetActive(true);
		this.gradeSortButton.gameObject.SetActive(true);
		this.rankSortButton.gameObject.SetActive(true);
		this.strengthenTitleText.gameObject.SetActive(false);
		this.strengthenSubTitleText.gameObject.SetActive(false);
		this._type = EquipType.all;
		this._subType = EquipTypeSub.all;
		this.SetStrengthenInfo(false);
		this.strengthenInfo.SetState(true);
		this.equipList = this.FilterList();
		this.rankSortButton.SortDirection = SortButton.SortDirectionType.None;
		this.rankSortButton.SortDirection = SortButton.SortDirectionType.DownDirection;
		this.SetFilterButton();
	}

	/// <summary>
	/// The cell size, spacing and five columns given here match the numbers in the manual placement
	/// below, so a change to one needs the same change to the other.
	/// </summary>
	private void TableDelegateInit()
	{
		this.scrollView.SetContentViewWidth(732.5f);
		this.scrollView.SetScrollViewValue(142f, 208f, 3f, 7f, 5);
		this.scrollView.countOfCellDelegate = (() => this.equipList.Count);
        // Builds one cell for `equipList[index]`. The cell is recorded in `_cellList` even when
        // null is returned for it.
        this.scrollView.makeCellDelegate = ((RectTransform contentsRectTransform, GameObject _cellPreb, int index) => {
            GameObject gameObject = UnityEngine.Object.Instantiate(this._cellObject) as GameObject;
            gameObject.GetComponent<StrengthenCell>().SetEquipData(equipList[index], TouchEquipItem);
            this._cellList.Add(gameObject.GetComponent<StrengthenCell>());
            // While a material is being picked, the base's own entry returns null and is not added
            // to the content.
            if (!this._isTouchLeft && this._leftEquipData != null && this.equipList[index].id == this._leftEquipData.id) {
                return null;
            }
            // When the list is rebuilt, `_leftEquip` is bound to the new cell whose id matches
            // `_targetEquipId`, and that cell gets the check mark.
            if (this.equipList[index].id == this._targetEquipId) {
                this._leftEquip = gameObject.GetComponent<StrengthenCell>();
                this._leftEquipData = this._leftEquip.equipData;
                this._leftEquip.SetCheckImage(true);
            }
            contentsRectTransform.AddChild(gameObject);
            // With the grid layout off, the cell is placed by hand. For index 7: column 7 % 5 = 2,
            // so x = 2*142 + 2*3 = 290; row 7 / 5 = 1, so y = -10 - 208 - 7 = -225.
            if (this._isFixedPosition) {
                int num = this.equipList.Count / 5;
                int num2 = ((this.equipList.Count % 5 > 0) ? 1 : 0);
                num += num2;
                gameObject.GetComponent<RectTransform>().SetAnchoredPosXY(index % 5 * 142 + index % 5 * 3, -10 - index / 5 * 208 - index / 5 * 7);
            }
            return gameObject;
        });
	}

	/// <summary>
	/// Fills the info panel from the base and material and computes the cost. It enables the action
	/// button only when it can act. `_leftEquipData` must be set, because the cost line reads it
	/// before any null check. Pass isListInit true to also switch the list and controls to the
	/// current mode.
	/// </summary>
	private void SetStrengthenInfo(bool isListInit = true)
	{
		LDHandler.User playUser = LDHandler.Inst.m_PlayUser;
        if (this.atlierCharater.gameObject.activeSelf) {
            this.atlierCharater.Hide(true, false);
        }
        this.leftBGGameObject.SetActive(true);
		this.strengthenInfo.gameObject.SetActive(true);
		this.craftInfo.SetActive(false);
		this.enchantInfo.SetActive(false);
		this.strengthenInfo.SetData(this._leftEquipData, (!(this._rightEquip != null)) ? null : this._rightEquip.equipData, new Action<StrengthenCell>(this.TouchLeftCell), new Action<StrengthenCell>(this.TouchRightCell));
		// The cost is the base item's strengthenCost scaled by the dtStrengthen row for its
		// current strengthen level, cut to an int. For example, 333 * 1.5 = 499.5 gives 499.
		this._strengthenCost = (int)((float)this._leftEquipData.itemEquip.strengthenCost * Datatable.Inst.dtStrengthen[this._leftEquipData.strengthen].cost);
		this.buttonLeftText.text = this._strengthenCost.ToString();
		bool flag = (int)playUser.Gold >= this._strengthenCost;
		// The action needs a material, enough gold, and a base below ItemStrengthenMax. Otherwise
		// the button is grayed and its listeners are removed.
		if (this._leftEquipData != null && this._rightEquip != null && flag && this._leftEquipData.strengthen < GameSetting.Inst.ItemStrengthenMax) {
			this.doButton.onClick.RemoveAllListeners();
			this.doButton.onClick.AddListener(delegate {
				TutorialManager.inst.NextSetpTutorial(null);
				// A material at or above the warning level first shows an alert. The alert's
				// callback opens the same confirm popup as the other branch, and that popup starts
				// the request.
				if (this._rightEquip.equipData.itemEquip.level >= GameSetting.Inst.ItemStrengthenMaterialWarning) {
					AlertManager.inst.ShowAlertView(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ATELIER_STRENGTHEN_POPUP_LEVEL_TITLE), TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ATELIER_STRENGTHEN_POPUP_LEVEL_TEXT), new string[]
					{
						TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CONFIRM),
						TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_POPUP_CANCEL)
					}, false, delegate(AlertView view, Button btn)
					{
						this.atlierConfirmPopup.gameObject.SetActive(true);
						TutorialManager.inst.NextSetpTutorial(null);
						this.atlierConfirmPopup.SetData(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ATELIER_STRENGTHEN_BUTTON), string.Format(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ATELIER_STRENGTHEN_POPUP_ENCHANT_TEXT), this._strengthenCost), this._strengthenCost, true, delegate
						{
							this.StrengthenEquip();
						});
					}, null, null, false);
				}
				else
				{
					this.atlierConfirmPopup.gameObject.SetActive(true);
					this.atlierConfirmPopup.SetData(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ATELIER_STRENGTHEN_BUTTON), string.Format(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ATELIER_STRENGTHEN_POPUP_ENCHANT_TEXT), this._strengthenCost), this._strengthenCost, true, delegate
					{
						this.StrengthenEquip();
					});
				}
				Sounds.click();
			});
			this.doButton.GetComponent<Image>().color = Color.white;
			this.buttonLeftText.color = Color.white;
			this.buttonRightText.color = Color.white;
			this.goldIconImage.color = Color.white;
		} else {
			this.doButton.onClick.RemoveAllListeners();
			this.doButton.GetComponent<Image>().color = Color.gray;
			this.buttonLeftText.color = Color.gray;
			this.buttonRightText.color = Color.gray;
			this.goldIconImage.color = Color.gray;
		}
		// In material mode the filter becomes the base's type and group. The filter and sort
		// buttons are hidden and the strengthen titles are shown instead.
		if (isListInit) {
			if (!this._isTouchLeft) {
				this._type = (EquipType)this._leftEquipData.itemEquip.type;
				this._subType = (EquipTypeSub)this._leftEquipData.itemEquip.group;
			}
			this.typeFilterButton.gameObject.SetActive(this._isTouchLeft);
			this.subTypeFilterButton.gameObject.SetActive(this._isTouchLeft);
			this.gradeSortButton.gameObject.SetActive(this._isTouchLeft);
			this.rankSortButton.gameObject.SetActive(this._isTouchLeft);
			this.strengthenTitleText.gameObject.SetActive(!this._isTouchLeft);
			this.strengthenSubTitleText.gameObject.SetActive(!this._isTouchLeft);
			this.equipList = this.FilterList();
			this.rankSortButton.SortDirection = SortButton.SortDirectionType.None;
			this.rankSortButton.SortDirection = SortButton.SortDirectionType.DownDirection;
		}
	}

	/// <summary>
	/// Clears the cell record and reloads the list with the cell count and delegates from
	/// TableDelegateInit. Long lists go through AsyncReload with row culling in DisableScrollCB.
	/// Both paths then scroll to the base and report an empty list to AtelierLogic.
	/// </summary>
	private void ScrollViewReload()
	{
		this._cellList.Clear();
		if (this._isFixedPosition) {
			this.scrollView.SetCellDisableScroll(true, new Action<Vector2, List<GameObject>, int>(this.DisableScrollCB));
			this.scrollView.AsyncReload(50, delegate
			{
				this.MoveCellAtIndex();
			});
		}
		else
		{
			this.scrollView.SetCellDisableScroll(false, null);
			this.scrollView.reload(delegate
			{
				this.MoveCellAtIndex();
			}, false);
		}
		MonoSingle<AtelierLogic>.mThis.SetNoListObject(this.equipList.Count <= 0);
	}

	/// <summary>
	/// Scrolls to the base only in base-selection mode, and only when the base is still in the
	/// current list.
	/// </summary>
	private void MoveCellAtIndex()
	{
		if (this._leftEquipData == null || !this._isTouchLeft)
		{
			return;
		}
		if (this.equipList.Contains(this._leftEquipData))
		{
			this.scrollView.MoveCellAtIndex(this.equipList.IndexOf(this._leftEquipData));
		}
	}

	/// <summary>
	/// EndEffectAnimation is called by name after 2.8 seconds, so renaming that method breaks this
	/// delay.
	/// </summary>
	private void StartEffectAnimation(StrengthenResultType type)
	{
		TutorialManager.inst.NextSetpTutorial(null);
		Sounds.se_ui_craft();
		this.makeEffectPopup.SetData(AtelierState.Strenthen, type);
		base.Invoke("EndEffectAnimation", 2.8f);
	}

	/// <summary>
	/// Shows the result popup. A base that reached ItemStrengthenMax is dropped and the screen
	/// returns to base selection. Otherwise the same base stays and material selection reopens. The
	/// back button, locked while the request ran, is released here.
	/// </summary>
	private void EndEffectAnimation()
	{
		TutorialManager.inst.NextSetpTutorial(null);
		this.atlierResultPopup.SetData(false, this._leftEquipData, this._strengthenResultType, null, null, delegate
		{
			TutorialManager.inst.NextSetpTutorial(null);
		}, new Action(this.EquipComparePopupCB), false);
		if (this._leftEquipData.strengthen >= GameSetting.Inst.ItemStrengthenMax) {
			this._leftEquip = null;
			this._leftEquipData = null;
			MonoSingle<AtelierLogic>.mThis.strengthEquip = null;
			this._isTouchLeft = true;
			this.ObjectsInit();
			this.strengthenInfo.SetCancelCheckButtonColor(false);
		} else {
			this._isTouchLeft = false;
			this.SetStrengthenInfo(true);
			this.strengthenInfo.SetState(true);
		}
		MonoSingle<AtelierLogic>.mThis.isUseBackButton = true;
	}

	/// <summary>
	/// Runs from the result or detail popup. An equipped base (useCharacterId not 0) is taken off
	/// its character through OnEquip, and the open popup and cells are refreshed with the updated
	/// record. An unequipped base opens EquipComparePopup so it can be equipped.
	/// </summary>
	private void EquipComparePopupCB()
	{
		if (this._leftEquipData.useCharacterId != 0) {
			this.OnEquip(this._leftEquipData, delegate {
				// The updated record is read from EquipmentsSet if the id is there, otherwise from
				// Equipments.
				this._leftEquipData = (!LDHandler.Inst.m_PlayUser.EquipmentsSet.ContainsKey(this._leftEquipData.id)) ? LDHandler.Inst.m_PlayUser.Equipments[this._leftEquipData.id] : LDHandler.Inst.m_PlayUser.EquipmentsSet[this._leftEquipData.id];
				if (this.atlierResultPopup.gameObject.activeSelf) {
					this.atlierResultPopup.SetData(false, this._leftEquipData, this._strengthenResultType, null, null, null, new Action(EquipComparePopupCB), true);
				} else if (this.equipDetailInfoPopup.gameObject.activeSelf) {
					this.equipDetailInfoPopup.SetData(this._leftEquipData, null, delegate (int id) {
						if (MonoSingle<AtelierLogic>.mThis != null) {
							MonoSingle<AtelierLogic>.mThis.TouchEnchentButton(this._leftEquipData);
						}
					}, null, MonoSingle<AtelierLogic>.mThis, this._leftEquipData.useCharacterId != 0, false, -1, new Action(this.EquipComparePopupCB), true);
				}
				this.strengthenInfo.UpdateCellData();
				if (this._leftEquip != null) {
					this._leftEquip.SetEquipData(this._leftEquipData, new Action<StrengthenCell>(this.TouchEquipItem));
				}
			});
		} else {
			// Keeps the selection if this screen is disabled and re-enabled while the compare
			// popup is open.
			this.isNoInitSene = true;
			EquipComparePopup.ShowEquipInfo(this._leftEquipData, MonoSingle<AtelierLogic>.mThis, delegate (EquipComparePopup obj) {
				this._leftEquipData = obj.targetEquip;
				this.strengthenInfo.UpdateCellData();
				if (this._leftEquip != null) {
					this._leftEquip.SetEquipData(this._leftEquipData, new Action<StrengthenCell>(this.TouchEquipItem));
				}
				// A different item that was taken off to make room gets its cell refreshed from
				// Equipments. The loop stops at the first null cell.
				if (obj.offEquipId != 0) {
					foreach (StrengthenCell cell in this._cellList) {
						if (cell == null) return;
						if (cell.equipData.id == obj.offEquipId) {
							cell.SetEquipData(LDHandler.Inst.m_PlayUser.Equipments[cell.equipData.id], new Action<StrengthenCell>(this.TouchEquipItem));
						}
					}
				}
			}, null);
			this.atlierResultPopup.gameObject.SetActive(false);
			this.equipDetailInfoPopup.gameObject.SetActive(false);
		}
	}

	private Coroutine StrengthenEquip()
	{
		return base.StartCoroutine(this.StrengthenEquipRoutine());
	}

	/// <summary>
	/// The back button stays locked from here until EndEffectAnimation on success, or until the
	/// error callback on failure.
	/// </summary>
	private IEnumerator StrengthenEquipRoutine()
	{
		MonoSingle<AtelierLogic>.mThis.isUseBackButton = false;
		LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
		// A tutorial sequence id is sent only while the tutorial is not cleared; otherwise 0 is
		// sent.
		int tutorialId = (!TutorialManager.inst.isClearTutorial) ? 9021 : 0;
		Debug.LogWarning("Strengthen Send...Start", null);
		ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.strengthenEquipment).AddParam("uidUser", EditUser.uidUser).AddParam("baseEquipId", this._leftEquipData.id).AddParam("materialEquipId", this._rightEquip.equipData.id).AddParam("tutorialSeq", tutorialId);
		using (PacketHandler hander = PacketHandler.Request(ReqAccout, delegate(RecvData recv)
		{
			Debug.LogWarning("Strengthen complete...", null);
			IDictionary data = recv.GetData(RES_CMDS.User);
			LDHandler.Inst.UpdateUser(data);
			IDictionary data2 = recv.GetData(RES_CMDS.StrengthenEquipment);
			object baseEquipData = data2["baseEquipment"];
			object materialEquipData = data2["materialEquipment"];
			Debug.LogWarning(data2["successType"].ToString(), null);
			string text = (string)data2["successType"];
			// Any successType other than these three leaves the previous result value in place.
			if (text == "fail")
			{
				this._strengthenResultType = StrengthenResultType.Fail;
			}
			else if (text == "success")
			{
				this._strengthenResultType = StrengthenResultType.Success;
			}
			else if (text == "great")
			{
				this._strengthenResultType = StrengthenResultType.Greate;
			}
			// The server's copies replace local data. The material is removed from Equipments, and
			// the base is stored in EquipmentsSet if it is equipped, otherwise in Equipments.
			LDHandler.Equipment equipment = new LDHandler.Equipment();
			Util.GetFields(equipment, baseEquipData);
			LDHandler.Equipment equipment2 = new LDHandler.Equipment();
			Util.GetFields(equipment2, materialEquipData);
			EditUser.Equipments.Remove(equipment2.id);
			if (EditUser.EquipmentsSet.ContainsKey(equipment.id))
			{
				EditUser.EquipmentsSet[equipment.id] = equipment;
			}
			else
			{
				EditUser.Equipments[equipment.id] = equipment;
			}
			this._leftEquipData = equipment;
			this._rightEquip = null;
			this.equipList.Remove(equipment2);
			this.StartEffectAnimation(this._strengthenResultType);
		}, delegate(object obj)
		{
			Debug.LogError(obj);
			MonoSingle<AtelierLogic>.mThis.isUseBackButton = true;
		}, true, true))
		{
			// Polls once per frame until the request finishes. The using block then disposes the
			// handler.
			while (!hander.isDone)
			{
				yield return null;
			}
			if (hander.isSucess)
			{
				Debug.LogWarning("sucess", null);
			}
			else
			{
				Debug.LogWarning("fail", null);
			}
		}
		yield break;
	}

	private Coroutine OnEquip(LDHandler.Equipment equip, Action endCB)
	{
		return base.StartCoroutine(this.OnEquipRoutine(equip, endCB));
	}

	/// <summary>
	/// Takes the equipment off its character by sending setEquipment with equipmentId 0 for the
	/// slot that holds it. The slot is found by scanning the character's slot map; for {1: 501, 2:
	/// 777} and id 777 the slot is 2. A result of 0 means no slot was found, and then no request is
	/// sent.
	/// </summary>
	private IEnumerator OnEquipRoutine(LDHandler.Equipment equip, Action endCB)
	{
		LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
		LoadingManager.inst.ShowSoftLoading(0.3f);
		Debug.LogWarning("OnEquip Send...Start", null);
		int tutorialId = (!TutorialManager.inst.isClearTutorial) ? 1207 : 0;
		LDHandler.CharacterInfo charInfo = LDHandler.Inst.m_PlayUser.Characters[equip.useCharacterId];
		int index = 0;
		foreach (int key in charInfo.equipments.Keys) {
			if (charInfo.equipments[key] == equip.id)
			{
				index = key;
			}
		}
		if (index == 0)
		{
			Debug.LogWarning("off equip index error!!", null);
		}
		else
		{
			ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.setEquipment).AddParam("uidUser", EditUser.uidUser).AddParam("characterId", equip.useCharacterId).AddParam("slotId", index).AddParam("equipmentId", 0).AddParam("tutorialSeq", tutorialId);
			using (PacketHandler hander = PacketHandler.Request(ReqAccout, delegate(RecvData recv)
			{
				Debug.LogWarning("OnEquip complete...", null);
				IDictionary data = recv.GetData(RES_CMDS.Equipments);
				// Merges the returned equipment maps and character, then resets that character's
				// passives before endCB sees the new data.
				EditUser.Equipments.UpdateValues(data, null);
				data = recv.GetData(RES_CMDS.EquipmentsSet);
				EditUser.EquipmentsSet.UpdateValues(data, null);
				IDictionary data2 = recv.GetData(RES_CMDS.Character);
				LDHandler.CharacterInfo charInfo2 = new LDHandler.CharacterInfo();
				Util.GetFields(charInfo2, data2);
				EditUser.Characters.UpdateValue(charInfo2.id, data2, null);
				EditUser.Characters[charInfo2.id].MyJob.ResetPassives();
				if (endCB != null)
				{
					endCB();
				}
				LoadingManager.inst.HideSoftLoading();
			}, delegate(object obj)
			{
				Debug.LogError(obj);
			}, true, true))
			{
				while (!hander.isDone)
				{
					yield return null;
				}
				if (hander.isSucess)
				{
					Debug.LogWarning("sucess", null);
				}
				else
				{
					Debug.LogWarning("fail", null);
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Opens the type popup. The chosen type comes back through TouchTypeFilterItemActionCB.
	/// </summary>
	public void TouchTypeFilterButton(int index)
	{
		this.filterPopup.ShowTypeFilterPopup(new Action<EquipType>(this.TouchTypeFilterItemActionCB), false, MonoSingle<AtelierLogic>.mThis);
	}

	/// <summary>
	/// Opens the sub-type popup limited to the current `_type`.
	/// </summary>
	public void TouchSubTypeFilterButton(int index)
	{
		this.filterPopup.ShwoSubTypeFilterPopup(this._type, new Action<EquipTypeSub>(this.TouchSubTypeFilterItemActionCB), MonoSingle<AtelierLogic>.mThis);
	}

	/// <summary>
	/// A cell tap in base mode selects the base, unless the item is at ItemStrengthenMax, where
	/// only the max animation plays. In material mode the tap selects the material. Either way only
	/// the info panel is refreshed, not the list.
	/// </summary>
	public void TouchEquipItem(StrengthenCell cell)
	{
		if (this._isTouchLeft && cell.equipData.strengthen >= GameSetting.Inst.ItemStrengthenMax) {
			cell.ShowMaxAnimation();
			return;
		}
		TutorialManager.inst.NextSetpTutorial(null);
		if (this._isTouchLeft) {
			if (this._leftEquip != null) {
				this._leftEquip.SetCheckImage(false);
			}
			this._leftEquip = cell;
			this._leftEquipData = cell.equipData;
			this._leftEquip.SetCheckImage(true);
			// Recorded so that the check mark follows the base across list rebuilds.
			this._targetEquipId = cell.equipData.id;
			this.SetStrengthenInfo(false);
			this.strengthenInfo.SetState(true);
		} else {
			if (this._rightEquip != null) {
				this._rightEquip.SetCheckImage(false);
			}
			this._rightEquip = cell;
			this._rightEquip.SetCheckImage(true);
			this.SetStrengthenInfo(false);
			this.strengthenInfo.SetState(false);
			if (this._rightEquip.equipData.dtData.group == 13 || this._rightEquip.equipData.dtData.group == 14) {
				Sounds.se_ui_setEquip1();
			} else {
				Sounds.se_ui_setEquip2();
			}
		}
	}

	public void TouchDoButton()
	{
	}

	/// <summary>
	/// Opens details for the base. The popup's enchant action hands the base to AtelierLogic, and
	/// its equip action runs EquipComparePopupCB.
	/// </summary>
	public void TouchLeftEquipInfoButton()
	{
		if (this._leftEquipData != null) {
			this.equipDetailInfoPopup.SetData(this._leftEquipData, null, delegate (int id) {
				if (MonoSingle<AtelierLogic>.mThis != null) {
					MonoSingle<AtelierLogic>.mThis.TouchEnchentButton(this._leftEquipData);
				}
			}, null, MonoSingle<AtelierLogic>.mThis, this._leftEquipData.useCharacterId != 0, false, -1, new Action(this.EquipComparePopupCB), true);
		}
	}

	public void TouchRightEquipInfoButton()
	{
		if (this._rightEquip != null && this._rightEquip.equipData != null) {
			this.equipDetailInfoPopup.AtlierEquipInfoSet(this._rightEquip.equipData);
		}
	}

	/// <summary>
	/// Leaves material selection and keeps the current base highlighted once the full list is
	/// rebuilt.
	/// </summary>
	public void CancelCheckEquip()
	{
		if (!this._isTouchLeft) {
            this._targetEquipId = _leftEquipData.id;
            _isTouchLeft = true;
            this.ReturnSelectEquip();
			strengthenInfo.SetState(true);
			strengthenInfo.SetCancelCheckButtonColor(false);
		}
	}

	private void TouchLeftCell(StrengthenCell leftCell)
	{
		if (this._isTouchLeft) {
		}
	}

	/// <summary>
	/// Moves from base to material selection once a base cell exists. The list is rebuilt to the
	/// base's type and group, and the cancel button takes its active color.
	/// </summary>
	private void TouchRightCell(StrengthenCell rightCell)
	{
		if (this._leftEquip == null) {
			return;
		}
		if (!TutorialManager.inst.isClearTutorial) {
			if (TutorialManager.inst.CurrentTutorialId == 1111) {
				TutorialManager.inst.NextSetpTutorial(null);
			}
		}
		this._isTouchLeft = false;
		this.SetStrengthenInfo(true);
		this.strengthenInfo.SetState(false);
		this.strengthenInfo.SetCancelCheckButtonColor(true);
	}

	/// <summary>
	/// Picking a type resets the sub-type to all. The sub-type button is enabled only if that
	/// type's typeSub lists more than one entry: "1,2" enables it, while "3" or a missing row
	/// disables it.
	/// </summary>
	private void TouchTypeFilterItemActionCB(EquipType _EquipType)
	{
		int type = (int)_EquipType;
		this._type = (EquipType)type;
		this._subType = EquipTypeSub.all;
		if (!Datatable.Inst.dtItemEquipType.ContainsKey(type) || Datatable.Inst.dtItemEquipType[type].typeSub.Split(',').Length <= 1) {
			this.subTypeFilterButton.SetEnable(false);
		} else {
			this.subTypeFilterButton.SetEnable(true);
		}
		this.equipList = this.FilterList();
		this.rankSortButton.SortDirection = SortButton.SortDirectionType.None;
		this.rankSortButton.SortDirection = SortButton.SortDirectionType.DownDirection;
		this.SetFilterButton();
	}

	private void TouchSubTypeFilterItemActionCB(EquipTypeSub _sub)
	{
		this._subType = _sub;
		this.equipList = this.FilterList();

		this.rankSortButton.SortDirection = SortButton.SortDirectionType.None;
		this.rankSortButton.SortDirection = SortButton.SortDirectionType.DownDirection;
		this.SetFilterButton();
	}

	/// <summary>
	/// Refreshes both filter buttons with the label and icon for the current type and sub-type.
	/// Each table key is a prefix plus the upper-cased enum name.
	/// </summary>
	private void SetFilterButton()
	{
		string mLString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, string.Format("{0}{1}", Strings.Prefix.enumEquipType, this._type.ToString().ToUpper()));
		this.typeFilterButton.SetFilterButton(0, TableExtendsMethods.GetML(Datatable.Inst.dtUIText, string.Format("{0}{1}", this.typeDTString, (object)this._type.ToString().ToUpper())), MonoSingle<AtelierLogic>.mThis.GetSprite(GameExtendsMethod.GetAtlasName(mLString), GameExtendsMethod.GetSpriteName(mLString)), TouchTypeFilterButton);

        mLString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, string.Format("{0}{1}", Strings.Prefix.enumEquipSubType, this._subType.ToString().ToUpper()));
        this.subTypeFilterButton.SetFilterButton(1, TableExtendsMethods.GetML(Datatable.Inst.dtUIText, string.Format("{0}{1}", this.subTypeDTString, (object)this._subType.ToString().ToUpper())), MonoSingle<AtelierLogic>.mThis.GetSprite(GameExtendsMethod.GetAtlasName(mLString), GameExtendsMethod.GetSpriteName(mLString)), TouchSubTypeFilterButton);
    }

	/// <summary>
	/// Base mode lists unequipped items (Equipments) and equipped ones (EquipmentsSet). Material
	/// mode lists only unequipped items and leaves out the base, so `_leftEquipData` must be set. A
	/// type other than all keeps matching types, and a sub-type other than all also requires a
	/// matching group. The final count decides fixed positioning.
	/// </summary>
	private List<LDHandler.Equipment> FilterList()
	{
		LDHandler.User playUser = LDHandler.Inst.m_PlayUser;
        List<LDHandler.Equipment> list = new List<LDHandler.Equipment>();
        List<LDHandler.Equipment> list2 = new List<LDHandler.Equipment>();

        int[] array = playUser.Equipments.Keys.ToArray();
        for (int i = 0; i < playUser.Equipments.Count; i++) {
            if (!this._isTouchLeft && array[i] == this._leftEquipData.id) {
                continue;
            }
            list2.Add(playUser.Equipments[array[i]]);
        }

        if (this._isTouchLeft) {
			array = playUser.EquipmentsSet.Keys.ToArray();
			for (int j = 0; j < array.Length; j++) {
				list2.Add(playUser.EquipmentsSet[array[j]]);
            }
		}

        if (this._type == EquipType.all) {
            this.CheckFixedPosition(list2.Count);
            return list2;
        } else {
            for (int k = 0; k < list2.Count; k++) {
                if (list2[k].itemEquip.type == (int)this._type) {
                    if (this._subType == EquipTypeSub.all) {
                        list.Add(list2[k]);
                    } else if (list2[k].itemEquip.group == (int)this._subType) {
                        list.Add(list2[k]);
                    }
                }
            }

            this.CheckFixedPosition(list.Count);
            return list;
        }
	}

	/// <summary>
	/// For example, 49 items keep the grid layout, while 50 switch to manual placement with row
	/// culling.
	/// </summary>
	private void CheckFixedPosition(int count)
	{
		this._isFixedPosition = (count >= 50);
		if (this._isFixedPosition) {
			this.scrollView.gridLayoutGroup.enabled = false;
			this.scrollView.SetCellDisableScroll(true, null);
		} else {
			this.scrollView.gridLayoutGroup.enabled = true;
			this.scrollView.SetCellDisableScroll(false, null);
		}
	}

	/// <summary>
	/// Returns early on None. Otherwise it sorts, clears the grade button's direction and reloads,
	/// so only one sort is shown as active.
	/// </summary>
	private void OnSortRank(SortButton.SortDirectionType _sortDir)
	{
		if (_sortDir != SortButton.SortDirectionType.None) {
			this.LevelSort(ref this.equipList, _sortDir);
			this.gradeSortButton.SortDirection = SortButton.SortDirectionType.None;
			this.ScrollViewReload();
		}
	}

	private void OnSortGrade(SortButton.SortDirectionType _sortDir)
	{
		if (_sortDir != SortButton.SortDirectionType.None) {
			this.GradeSort(ref this.equipList, _sortDir);
			this.rankSortButton.SortDirection = SortButton.SortDirectionType.None;
			this.ScrollViewReload();
		}
	}

	/// <summary>
	/// Sorts in place. While the tutorial is not cleared, a higher id always comes first. Otherwise
	/// items in equipNewList come first, then level in the chosen direction, then higher
	/// dtItemEquipId, then lower id. The last key makes every order strict.
	/// </summary>
	public void LevelSort(ref List<LDHandler.Equipment> _source, SortButton.SortDirectionType _type)
	{
        _source.Sort(delegate (LDHandler.Equipment left, LDHandler.Equipment right) {
            if (!TutorialManager.inst.isClearTutorial) {
                if (left.id > right.id) {
                    return -1;
                }

                if (left.id < right.id) {
                    return 1;
                }
            }

            bool flag = GameDataManager.inst.equipNewList.Contains(left.id);
            bool flag2 = GameDataManager.inst.equipNewList.Contains(right.id);
            if (flag && !flag2) {
                return -1;
            } else if (!flag) {
                if (flag2) {
                    return 1;
                }
            }

            if (_type == SortButton.SortDirectionType.DownDirection) {
                if (left.dtData.level > right.dtData.level) {
                    return -1;
                }
                if (left.dtData.level < right.dtData.level) {
                    return 1;
                }
            } else if (_type == SortButton.SortDirectionType.UpDirection) {
                if (left.dtData.level > right.dtData.level) {
                    return 1;
                }
                if (left.dtData.level < right.dtData.level) {
                    return -1;
                }
            }

            if (left.dtItemEquipId > right.dtItemEquipId) {
                return -1;
            }
            if (left.dtItemEquipId < right.dtItemEquipId) {
                return 1;
            }

            if (left.id < right.id) {
                return -1;
            }
            if (left.id > right.id) {
                return 1;
            }
            return 0;
        });
    }

	/// <summary>
	/// Same ordering as LevelSort, but with grade in place of level and no tutorial rule.
	/// </summary>
	public void GradeSort(ref List<LDHandler.Equipment> _source, SortButton.SortDirectionType _type)
	{
        _source.Sort(delegate (LDHandler.Equipment left, LDHandler.Equipment right) {
            bool flag = GameDataManager.inst.equipNewList.Contains(left.id);
            bool flag2 = GameDataManager.inst.equipNewList.Contains(right.id);
            if (flag && !flag2) {
                return -1;
            } else if (!flag) {
                if (flag2) {
                    return 1;
                }
            }

            if (_type == SortButton.SortDirectionType.DownDirection) {
                if (left.grade > right.grade) {
                    return -1;
                }
                if (left.grade < right.grade) {
                    return 1;
                }
            } else if (_type == SortButton.SortDirectionType.UpDirection) {
                if (left.grade > right.grade) {
                    return 1;
                }
                if (left.grade < right.grade) {
                    return -1;
                }
            }

            if (left.dtItemEquipId > right.dtItemEquipId) {
                return -1;
            }
            if (left.dtItemEquipId < right.dtItemEquipId) {
                return 1;
            }

            if (left.id < right.id) {
                return -1;
            }
            if (left.id > right.id) {
                return 1;
            }
            return 0;
        });
    }

    /// <summary>
    /// Derives the visible row from the normalized scroll position and keeps active only the cells
    /// from four rows above it to two rows below it. With lineCount 20 and y 0.75, the row is 20 -
    /// 15 = 5, so rows 1 to 7 stay active, which is cells 5 to 39.
    /// </summary>
    private void DisableScrollCB(UnityEngine.Vector2 position, List<GameObject> cellList, int lineCount)
    {
        int num = lineCount - (int)(position.y * (float)lineCount);
        for (int i = 0; i < cellList.Count; i++) {
            if (i / 5 >= num - 4 && i / 5 <= num + 2) {
                cellList[i].gameObject.SetActive(true);
            } else {
                cellList[i].gameObject.SetActive(false);
            }
        }
    }
}
