/*
 * Builds the atelier crafting recipe list and handles crafting from it. OnEnable wires a scroll
 * view to cell delegates that read tempKeys, which FilterTypeList fills from the recipe table
 * after applying the type, sub-type, owned-recipe and craftable filters and the sort. Tapping an
 * owned recipe cell fills the info panel and wires the craft button. That button runs a confirm
 * popup, an inventory-space check, a server request coroutine, a timed effect and finally the
 * result popup. The selected cell and id, the filter flags, tempKeys, _isFixedPosition and
 * makeEquip are shared across these steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using AL;

public class AtlierCraftList : MonoBehaviour
{
	[SerializeField]
	ScrollView scrollView;
	[SerializeField]
	FilterButton typeFilterButton;
	[SerializeField]
	FilterButton subTypeFilterButton;
	[SerializeField]
	Button haveRecipeButton;
	[SerializeField]
	Button craftOKButton;
	[SerializeField]
	Button levelSortButton;
	[SerializeField]
	Image haveRecipeSelectImage;
	[SerializeField]
	Image craftOKSelectImage;
	[SerializeField]
	Image levelSortSelectImage;
	[SerializeField]
	AtlierCharacter atlierCharater;
	[SerializeField]
	GameObject leftBGGameObject;
	[SerializeField]
	AtlierRecipeInfo recipeInfo;
	[SerializeField]
	GameObject strengthenInfo;
	[SerializeField]
	GameObject enchantInfo;
	[SerializeField]
	Button doButton;
	[SerializeField]
	Text buttonLeftText;
	[SerializeField]
	Text buttonRightText;
	[SerializeField]
	Image goldIconImage;
	[SerializeField]
	FilterPopup filterPopup;
	[SerializeField]
	AtlierConfirmPopup atlierConfirmPopup;
	[SerializeField]
	AtlierResultPopup atlierResultPopup;
	[SerializeField]
	AtelierMakeEffectPopup effectAnimationObject;

	/// <summary>
	/// Current filters; "all" in FilterTypeList skips type and sub-type matching entirely.
	/// </summary>
	EquipType _type = EquipType.all;
	EquipTypeSub _subType = EquipTypeSub.all;

	bool _isHaveRecipeOnly = true;
	AtlieRecipeCell _targetRecipeCell;

	/// <summary>
	/// Id of the selected recipe, kept so the highlight can be restored on cells rebuilt by a
	/// reload; 0 means none.
	/// </summary>
	int _targetRecipeId;
	Dictionary<int, _Datatable.ItemRecipe> _filterDTRecipeDictionary;
	/// <summary>
	/// Sorted keys of the filtered recipes; the scroll view delegates index into this list, so
	/// FilterTypeList must run before any reload.
	/// </summary>
	List<int> tempKeys;
	bool _isMakeOK;
	bool _isLevelSorting;

	string typeDTString = "ENUM_EQUIPTYPE_";
	string subTypeDTString = "ENUM_EQUIPTYPESUB_";

	Color selectedColor = new Color (0, 0, 0);

	/// <summary>
	/// True when the list has 50 or more entries, switching cells from the grid layout to manual
	/// positions with off-screen rows hidden.
	/// </summary>
	bool _isFixedPosition = false;
	/// <summary>
	/// Equipment returned by the last successful craft, shown by the result and compare popups.
	/// </summary>
	LDHandler.Equipment makeEquip = null;

	GameObject _cellObject = null;

	/// <summary>
	/// Set before opening the equipment compare popup so the next OnEnable returns at once instead
	/// of rebuilding the list; that OnEnable resets it.
	/// </summary>
	public static bool isNoInit = false;

	void Awake ()
	{
		isNoInit = false;
		haveRecipeButton.onClick.AddListener (TouchHaveRecipeButton);
		craftOKButton.onClick.AddListener (TouchCraftOKButton);
		levelSortButton.onClick.AddListener (TouchLevelSortButton);
	}

	void OnEnable ()
	{
		if (isNoInit) {
			isNoInit = false;
			return;
		}

		Debug.LogWarning ("start : " + LDHandler.Inst.clientTime);

		if (MonoSingle<AtelierLogic>.mThis != null)
		{
			MonoSingle<AtelierLogic>.mThis.isShowCraft = true;
		}
		LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
		_targetRecipeId = 0;


		_cellObject = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>(Strings.Path.RecipeCellPrefab, false);

		haveRecipeSelectImage.gameObject.SetActive (_isHaveRecipeOnly);
		craftOKSelectImage.gameObject.SetActive (_isMakeOK);
		levelSortSelectImage.gameObject.SetActive (_isLevelSorting);

		// With no target recipe, show the NPC panel and a grayed button with no listener;
		// otherwise take the type and sub-type from the target recipe's crafted item so the
		// filtered list contains it.
		if (MonoSingle<AtelierLogic>.mThis.targetRecipe == null) {
			atlierCharater.Show ();

			string value = Datatable.Inst.dtUIImage.GetML ("NPC_ATELIER");

			atlierCharater.SetData (value.GetAtlasName(), value.GetSpriteName(),
			                         Datatable.Inst.dtUIText.GetML (TextConst.ATELIER_NPC_NAME),
			                         					Datatable.Inst.dtUIText.GetML (TextConst.ATELIER_NPC_CRAFT_TEXT),
			                         					Datatable.Inst.dtUIText.GetML (TextConst.ATELIER_NPC_CRAFT_HINT));
			recipeInfo.gameObject.SetActive (false);
			leftBGGameObject.gameObject.SetActive (false);
			enchantInfo.SetActive (false);
			strengthenInfo.SetActive (false);
			doButton.onClick.RemoveAllListeners ();
			doButton.GetComponent<Image> ().color = Color.gray;
			buttonLeftText.color = Color.gray;
			buttonRightText.color = Color.gray;
			goldIconImage.color = Color.gray;
			buttonLeftText.text = "0";
		}
		else{
			_type = (EquipType)Datatable.Inst.dtItemEquip[MonoSingle<AtelierLogic>.mThis.targetRecipe.dtRecipe.craftItemId].type;
			_subType = (EquipTypeSub)Datatable.Inst.dtItemEquip[MonoSingle<AtelierLogic>.mThis.targetRecipe.dtRecipe.craftItemId].group;
		}

		int key = (int)_type;

		// The sub-type filter is enabled only when the type row lists more than one
		// comma-separated sub-type, e.g. "1,2" splits into 2 and enables it, while "3" disables
		// it.
		if (Datatable.Inst.dtItemEquipType.ContainsKey (key) == true
			&& Datatable.Inst.dtItemEquipType[key].typeSub.Split(',').Length > 1) {
			subTypeFilterButton.SetEnable (true);
		} else {
			subTypeFilterButton.SetEnable (false);
		}
		buttonRightText.text = Datatable.Inst.dtUIText.GetML (TextConst.ATELIER_CRAFT_BUTTON);

		SetFilterButton ();
		_filterDTRecipeDictionary = FilterTypeList ();

		Debug.LogWarning ("list Init : " + LDHandler.Inst.clientTime);

		// The cell size 142 by 208, spacing 3 and 7, and 5 per row passed here match the constants
		// the manual placement below uses.
		scrollView.SetContentViewWidth(732.5f);
		scrollView.SetScrollViewValue (142f, 208f, 3f, 7f, 5);
		scrollView.countOfCellDelegate = delegate() {
			return tempKeys.Count;
		};
		// Owned recipes get data and the tap callback; unowned ones only get a back image and no
		// callback.
		scrollView.makeCellDelegate = (RectTransform contentsRectTransform, GameObject cellPreb, int index) => {
			GameObject cell = Object.Instantiate(_cellObject) as GameObject;

			if(EditUser.Recipes.ContainsKey(tempKeys[index])){
				cell.GetComponent<AtlieRecipeCell>().SetRecipeData(EditUser.Recipes[tempKeys[index]], TouchItemActionCB);
				// A cell for AtelierLogic's target recipe is auto-selected and the target cleared,
				// so this happens once rather than on every rebuild.
				if(MonoSingle<AtelierLogic>.mThis.targetRecipe != null && MonoSingle<AtelierLogic>.mThis.targetRecipe.id == tempKeys[index]){
					TouchItemActionCB(cell.GetComponent<AtlieRecipeCell>());
					MonoSingle<AtelierLogic>.mThis.targetRecipe = null;
					GameDataManager.inst.SetDefaultFindToWorld();
				}
				// Restores the highlight on the selected recipe after a reload recreated its cell.
				if(_targetRecipeId != 0 && _targetRecipeId == tempKeys[index]){
					_targetRecipeCell = cell.GetComponent<AtlieRecipeCell>();
					cell.GetComponent<AtlieRecipeCell>().SetSelectImage();
				}
			}
			else{
				cell.GetComponent<AtlieRecipeCell>().SetBackImage();
			}

			contentsRectTransform.AddChild(cell);

			//위치값 수정
			if(_isFixedPosition){
				int count = tempKeys.Count / 5;
				int remainCount = (tempKeys.Count % 5 <= 0) ? 0 : 1;
				count = count + remainCount;

				// Places cells in rows of five below a 10-unit top margin; e.g. index 7 is column
				// 2, row 1: x = 2*142 + 2*3 = 290, y = -10 - 208 - 7 = -225.
				cell.GetComponent<RectTransform>().SetAnchoredPosXY(index % 5 * 142 + index % 5 * 3, -10 - index / 5 * 208 - index / 5 * 7);
			}
				
			return cell;
		};

		ScrollViewReload ();
	}

	void OnDisable(){
		scrollView.SetCellDisableScroll(false, null);
	}
	
	/// <summary>
	/// Large lists reload asynchronously in steps of 50; small ones reload at once and then run the
	/// UI animation. Either way the empty-list object is toggled from tempKeys.
	/// </summary>
	void ScrollViewReload ()
	{
		if(_isFixedPosition){
			scrollView.AsyncReload(50, () => { });
		}
		else{
			scrollView.reload(() => {
				MonoSingle<AtelierLogic>.mThis.RunUIAnimationSetter();
			}, false);  
		}

		MonoSingle<AtelierLogic>.mThis.SetNoListObject(tempKeys.Count <= 0);
	}

	public void TouchTypeFilterButton(int index)
	{
		filterPopup.ShowTypeFilterPopup(TouchTypeFilterItemActionCB, false, MonoSingle<AtelierLogic>.mThis);
	}

	public void TouchSubTypeFilterButton(int index)
	{
		filterPopup.ShwoSubTypeFilterPopup (_type, TouchSubTypeFilterItemActionCB, MonoSingle<AtelierLogic>.mThis);
	}

	/// <summary>
	/// Each toggle flips its flag, updates its indicator image, rebuilds the filtered list and
	/// reloads.
	/// </summary>
	public void TouchHaveRecipeButton ()
	{
		_isHaveRecipeOnly = !_isHaveRecipeOnly;
		haveRecipeSelectImage.gameObject.SetActive (_isHaveRecipeOnly);
		_filterDTRecipeDictionary = FilterTypeList ();
		ScrollViewReload ();
	}

	public void TouchCraftOKButton ()
	{
		_isMakeOK = !_isMakeOK;
		craftOKSelectImage.gameObject.SetActive (_isMakeOK);
		_filterDTRecipeDictionary = FilterTypeList ();
		ScrollViewReload ();
	}

	public void TouchLevelSortButton ()
	{
		_isLevelSorting = !_isLevelSorting;
		levelSortSelectImage.gameObject.SetActive (_isLevelSorting);
		_filterDTRecipeDictionary = FilterTypeList ();
		ScrollViewReload ();
	}

	/// <summary>
	/// Moves the highlight to the tapped cell, hides the NPC, fills the info panel and shows the
	/// price. The price is the table gold times goldBonus from the bonus row at the recipe's Count
	/// - 1, truncated to int; e.g. 1000 * 0.9 shows 900. Count must be at least 1 for that index.
	/// </summary>
	void TouchItemActionCB (AtlieRecipeCell recipeCell)
	{
		if (_targetRecipeCell != null) {
			_targetRecipeCell.SetNormalImage ();
		}

		_targetRecipeCell = recipeCell;
		_targetRecipeId = recipeCell.recipeData.id;
		_targetRecipeCell.SetSelectImage ();

		if (atlierCharater.gameObject.activeSelf) {
			atlierCharater.Hide ();
		}
		leftBGGameObject.gameObject.SetActive (true);
		recipeInfo.gameObject.SetActive (true);
		recipeInfo.SetData (_targetRecipeCell.recipeData);
		buttonLeftText.text = ((int)(Datatable.Inst.dtItemRecipe[_targetRecipeCell.recipeData.id].gold * Datatable.Inst.dtRecipeBonus[_targetRecipeCell.recipeData.Count - 1].goldBonus)).ToString ();
		CheckCraftEnable ();
		TutorialManager.inst.NextSetpTutorial ();
	}

	/// <summary>
	/// Wires the craft button only when IsMakeRecipe passes. RemoveAllListeners comes first in both
	/// branches so repeated calls never stack listeners.
	/// </summary>
	void CheckCraftEnable ()
	{
		LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;

		if (IsMakeRecipe (_targetRecipeCell.recipeData.id)) {
			doButton.GetComponent<Image> ().color = Color.white;
			doButton.onClick.RemoveAllListeners ();
			doButton.onClick.AddListener (
				delegate() {
					TutorialManager.inst.NextSetpTutorial();
					atlierConfirmPopup.gameObject.SetActive(true);
					// Recomputes the same truncated price as the label for the confirm popup text.
					int value = (int)(_targetRecipeCell.recipeData.dtRecipe.gold * Datatable.Inst.dtRecipeBonus[_targetRecipeCell.recipeData.Count - 1].goldBonus);
					
					atlierConfirmPopup.SetData(Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_CRAFT_BUTTON), string.Format(Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_CRAFT_POPUP_TEXT), value), value,
					                           true, delegate() 
					                           {
						                           // Crafting goes ahead only with a free slot; e.g. 30
						                           // slots and 30 equipments shows the alert, whose
						                           // first button opens the equipment inventory.
						                           if(EditUser.inventoryEquipmentSlot > EditUser.Equipments.Count)
						                           {
							                           TutorialManager.inst.NextSetpTutorial();
							                           CraftEquip();
						                           }
						                           else{
							                           AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_CRAFT_POPUP_INVENTORY_TITLE), 
							                                                           Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_CRAFT_POPUP_INVENTORY_TEXT), 
							                                                           new string[] {Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_CRAFT_POPUP_INVENTORY_BUTTON), Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CLOSE)}, false, 
							                                                           (AlertView view, Button btn) => {
								InventoryUI.ShowInventory(InventoryUI.SelectCategory.Equipment);
							}, null, null, false);
						}
					});
			Sounds.click();
	}
			);
			
			buttonLeftText.color = Color.white;
			buttonRightText.color = Color.white;
			goldIconImage.color = Color.white;
		} else {
			doButton.onClick.RemoveAllListeners ();
			doButton.GetComponent<Image> ().color = Color.gray;
			buttonLeftText.color = Color.gray;
			buttonRightText.color = Color.gray;
			goldIconImage.color = Color.gray;
		}
	}

	/// <summary>
	/// EndMakeAnimation is invoked by name after 2.8 seconds, so renaming it breaks the call
	/// silently.
	/// </summary>
	void StartMakeAnimation(){
		Sounds.se_ui_craft ();
		effectAnimationObject.SetData (AtelierState.Craft, AtlierStrengthenList.StrengthenResultType.Success);
		Invoke ("EndMakeAnimation", 2.8f);
	}

	/// <summary>
	/// Shows the result popup for makeEquip and re-enables the back button that CraftEquipRoutine
	/// disabled.
	/// </summary>
	void EndMakeAnimation(){
		atlierResultPopup.SetData (
			true,
			makeEquip, 
			AtlierStrengthenList.StrengthenResultType.Success, 
			null, 
			null, 
			() => { 
				TutorialManager.inst.NextSetpTutorial ();
			},
			EquipComparePopupCB, false);

		TutorialManager.inst.NextSetpTutorial ();
		MonoSingle<AtelierLogic>.mThis.isUseBackButton = true;
	}

	/// <summary>
	/// Sets isNoInit so that returning from the compare popup does not rebuild the list or lose the
	/// selection.
	/// </summary>
	void EquipComparePopupCB () {
		isNoInit = true;
		EquipComparePopup.ShowEquipInfo (makeEquip, MonoSingle<AtelierLogic>.mThis, null, null);
		atlierResultPopup.gameObject.SetActive (false);
	}

	void CloseMakeAnimation(){
		effectAnimationObject.gameObject.SetActive (false);
	}

	Coroutine CraftEquip(){
		return StartCoroutine(CraftEquipRoutine());
	}

	/// <summary>
	/// Sends the craft request with the back button disabled, then yields once per frame until the
	/// handler is done. The using block disposes the handler afterwards.
	/// </summary>
	IEnumerator CraftEquipRoutine(){
		MonoSingle<AtelierLogic>.mThis.isUseBackButton = false;

		LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
		Debug.LogWarning ("Craft Send...Start");

		// tutorialSeq is 9011 while the tutorial is not cleared, otherwise 0.
		int tutorialId = TutorialManager.inst.isClearTutorial == false ? 9011 : 0;

		ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.makeEquipment)
			.AddParam("uidUser", EditUser.uidUser)
				.AddParam("recipeId", _targetRecipeCell.recipeData.id)
				.AddParam("tutorialSeq", tutorialId);
		
		
		// On success the user is refreshed and the material dictionary is cleared and refilled
		// from the response. The new equipment is added by id; Dictionary.Add throws if that id
		// already exists. Material counts and the button are then refreshed before the effect
		// starts.
		using (PacketHandler hander = PacketHandler.Request(ReqAccout, (RecvData recv) => {
			Debug.LogWarning("Craft Complete...");
			IDictionary data = recv.GetData(RES_CMDS.User);
			LDHandler.Inst.UpdateUser(data);
			
			IDictionary data2 = recv.GetData(RES_CMDS.Materials);
			EditUser.Materials.Clear();
			AL.Util.GetDictFields(EditUser.Materials, data2);

			LDHandler.Equipment _Equipment = new LDHandler.Equipment();
			IDictionary data3 = recv.GetData(RES_CMDS.Equipment);
			
			AL.Util.GetFields(_Equipment, data3);
			EditUser.Equipments.Add (_Equipment.id, _Equipment);

			recipeInfo.UpdateMaterialCount();
			CheckCraftEnable();

			makeEquip = _Equipment;
			GameDataManager.inst.AddEquipNewList(makeEquip.id);

			StartMakeAnimation();
		}, 
		delegate(object obj) {
			Debug.LogError(obj);
			MonoSingle<AtelierLogic>.mThis.isUseBackButton = true;
		},
		true, true)) { 
			while(!hander.isDone){
				yield return null;
			}
			if(hander.isSucess)
				Debug.LogWarning("sucess");
			else
				Debug.LogWarning("fail");
		}
	}

	/// <summary>
	/// A new type resets the sub-type to "all", because sub-types are listed per type.
	/// </summary>
	void TouchTypeFilterItemActionCB (EquipType _equipType)
	{
		int type = (int)_equipType;
		_type = (EquipType)(type);
		_subType = EquipTypeSub.all;
		if (Datatable.Inst.dtItemEquipType.ContainsKey(type) == true 
			&& Datatable.Inst.dtItemEquipType[type].typeSub.Split(',').Length > 1) {
			subTypeFilterButton.SetEnable (true);
		} else {
			subTypeFilterButton.SetEnable (false);
		}
		_filterDTRecipeDictionary = FilterTypeList ();
		ScrollViewReload ();
		SetFilterButton ();
	}

	void TouchSubTypeFilterItemActionCB (EquipTypeSub _EquipTypeSub)
	{
		_subType = _EquipTypeSub;
		_filterDTRecipeDictionary = FilterTypeList ();
		ScrollViewReload ();
		SetFilterButton ();
	}

	/// <summary>
	/// Starts from every recipe or from those whose crafted item matches the type and, unless
	/// "all", the sub-type. It then narrows to owned and craftable recipes, sorts the keys and
	/// picks the layout mode.
	/// </summary>
	Dictionary<int, _Datatable.ItemRecipe> FilterTypeList ()
	{
		Debug.LogWarning ("FilterTypeList");
		Dictionary<int, _Datatable.ItemRecipe> tempDictionary = new Dictionary<int, _Datatable.ItemRecipe> ();

		int[] keyArray = Datatable.Inst.dtItemRecipe.Keys.ToArray ();

		if (_type == EquipType.all) {
			// With type "all" the table dictionary itself is used; the later filters build new
			// dictionaries, so the table is never modified here.
			tempDictionary = Datatable.Inst.dtItemRecipe;

		} else {
			for (int i = 0; i < Datatable.Inst.dtItemRecipe.Count; i++) {
				if(Datatable.Inst.dtItemEquip[Datatable.Inst.dtItemRecipe[keyArray[i]].craftItemId].type == (int)_type){
					if(_subType == EquipTypeSub.all){
						tempDictionary.Add(keyArray[i], Datatable.Inst.dtItemRecipe[keyArray[i]]);
					}
					else if(Datatable.Inst.dtItemEquip[Datatable.Inst.dtItemRecipe[keyArray[i]].craftItemId].group == (int)_subType){
						tempDictionary.Add(keyArray[i], Datatable.Inst.dtItemRecipe[keyArray[i]]);
					}
				}
			}
		}
		
		if (_isHaveRecipeOnly == true) {
			tempDictionary = FilterHaveRecipeList(tempDictionary);
		}

		if (_isMakeOK == true) {
			// The craftable filter always runs on owned recipes, because IsMakeRecipe reads the
			// user's entry for each recipe id.
			if(_isHaveRecipeOnly == false)
				tempDictionary = FilterHaveRecipeList(tempDictionary);

			tempDictionary = FilterMakeList(tempDictionary);
		}

		tempKeys = tempDictionary.Keys.ToList ();
		// After the tutorial: new recipes first, then level descending when level sort is on, then
		// id ascending. During the tutorial: id ascending only. E.g. with level sort, 5 (new,
		// level 10), 3 (level 20) and 8 (level 20) sort to 5, 3, 8.
		tempKeys.Sort (delegate(int x, int y) {
			if(TutorialManager.inst.isClearTutorial){
				bool isXNew = GameDataManager.inst.recipeNewList.Contains(x);
				bool isYNew = GameDataManager.inst.recipeNewList.Contains(y);
				if(isXNew && !isYNew){
					return -1;
				}
				else if(!isXNew && isYNew){
					return 1;
				}
				
				int xLevel = Datatable.Inst.dtItemEquip[tempDictionary[x].craftItemId].level;
				int yLevel = Datatable.Inst.dtItemEquip[tempDictionary[y].craftItemId].level;
				if (_isLevelSorting == true) {
					if (xLevel > yLevel) {
						return -1;
					} else if (xLevel < yLevel) {
						return 1;
					}
				}
				if (x < y) {
					return -1;
				} else if (x > y) {
					return 1;
				}
			}
			else{
				if (x < y) {
					return -1;
				} else if (x > y) {
					return 1;
				}
			}
			return 0;
		});

		// Sets the layout mode here, so every filter change also switches the grid and the scroll
		// culling to match the new count.
		_isFixedPosition = tempKeys.Count >= 50;

		if(_isFixedPosition){
			scrollView.gridLayoutGroup.enabled = false;
			scrollView.SetCellDisableScroll(true, DisableScrollCB);
		}
		else{
			scrollView.gridLayoutGroup.enabled = true;
			scrollView.SetCellDisableScroll(false, null);
		}
		return tempDictionary;
	}

	/// <summary>
	/// Keeps entries whose recipe id the user owns.
	/// </summary>
	Dictionary<int, _Datatable.ItemRecipe> FilterHaveRecipeList (Dictionary<int, _Datatable.ItemRecipe> _dic)
	{
		LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
		Dictionary<int, _Datatable.ItemRecipe> tempDictionary = new Dictionary<int, _Datatable.ItemRecipe> ();
		
		int[] keyArray = _dic.Keys.ToArray ();
		
		for (int i = 0; i < keyArray.Length; i++) {
			if (EditUser.Recipes.ContainsKey(keyArray[i])) {
				tempDictionary.Add(keyArray[i], _dic[keyArray[i]]);
			}
		}
		
		return tempDictionary;
	}

	/// <summary>
	/// Keeps entries that IsMakeRecipe accepts; it expects only owned recipes.
	/// </summary>
	Dictionary<int, _Datatable.ItemRecipe> FilterMakeList (Dictionary<int, _Datatable.ItemRecipe> _dic)
	{
		Dictionary<int, _Datatable.ItemRecipe> tempDictionary = new Dictionary<int, _Datatable.ItemRecipe> ();
		
		int[] keyArray = _dic.Keys.ToArray ();
		
		for (int i = 0; i < keyArray.Length; i++) {
			if (IsMakeRecipe(keyArray[i])) {
				tempDictionary.Add(keyArray[i], _dic[keyArray[i]]);
			}
		}
		
		return tempDictionary;
	}

	/// <summary>
	/// Checks the five material slots, skipping id 0; each material must be owned with at least the
	/// required count. E.g. needing 3 of a material while holding 2 returns false.
	/// </summary>
	public static bool IsMakeRecipe (int recipeId)
	{
		LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
		_Datatable.ItemRecipe data = Datatable.Inst.dtItemRecipe[recipeId];

		int[] materialArray = new int[]
		{ 
			data.materialId_0, data.materialId_1, data.materialId_2, data.materialId_3, data.materialId_4,
		};

		int[] materialCountArray = new int[]{ 
			data.materialCount_0, data.materialCount_1, data.materialCount_2, data.materialCount_3, data.materialCount_4, };

		for (int i = 0; i < materialArray.Length; i ++) {
			if (materialArray [i] == 0)
				continue;
			if (EditUser.Materials.ContainsKey(materialArray[i]) == false
				|| EditUser.Materials[materialArray[i]].count < materialCountArray [i]) {
						return false;
			}
		}

		// Gold is compared with the untruncated bonus price, while the labels show the truncated
		// value.
		return EditUser.Gold >= data.gold * Datatable.Inst.dtRecipeBonus[EditUser.Recipes[recipeId].Count - 1].goldBonus;
	}

	void SetFilterButton ()
	{
		// Text and image keys join a prefix with the upper-cased enum name, e.g. type all gives
		// "ENUM_EQUIPTYPE_ALL".
		string spriteValue = Datatable.Inst.dtUIImage.GetML (Strings.Prefix.enumEquipType + _type.ToString ().ToUpper ());

		typeFilterButton.SetFilterButton (0, 
		                                  Datatable.Inst.dtUIText.GetML (typeDTString + _type.ToString ().ToUpper ()), 
	                                      MonoSingle<AtelierLogic>.mThis.GetSprite(spriteValue.GetAtlasName(), spriteValue.GetSpriteName()), 
		                                  TouchTypeFilterButton);


		spriteValue = Datatable.Inst.dtUIImage.GetML (Strings.Prefix.enumEquipSubType + _subType.ToString ().ToUpper ());

		subTypeFilterButton.SetFilterButton (1, 
		                                     Datatable.Inst.dtUIText.GetML (subTypeDTString + _subType.ToString ().ToUpper ()), 
	                                         MonoSingle<AtelierLogic>.mThis.GetSprite(spriteValue.GetAtlasName(), spriteValue.GetSpriteName()),
		                                     TouchSubTypeFilterButton);
	}

	/// <summary>
	/// Keeps rows from curIndex - 4 to curIndex + 2 active and hides the rest. E.g. lineCount 20
	/// and position.y 0.5 give curIndex 10, so rows 6 to 12 (cells 30 to 64) stay visible.
	/// </summary>
	void DisableScrollCB(Vector2 position, List<GameObject> cellList, int lineCount){
		int curIndex = lineCount - (int)(position.y * lineCount);

		for(int i = 0; i < cellList.Count; i ++){
			if((i / 5) >= curIndex - 4 && (i / 5) <= curIndex + 2){
				cellList[i].gameObject.SetActive(true);
			}
			else{
				cellList[i].gameObject.SetActive(false);
			}
		}
	}
}
