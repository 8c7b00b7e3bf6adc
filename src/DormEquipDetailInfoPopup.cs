/*
 * Shows a pop-up card for one equipment item: rank, name with its strengthen level, stars, type
 * and attribute icons, three stat lines scaled by the strengthen table, and enchant slots. SetData
 * stores three action callbacks plus an optional compare callback, and the Touch handlers call
 * them with the stored equipment id. Most of them then hide the card. The card has two button
 * layouts. SetAtelierButtons switches between them, AtlierEquipInfoSet uses the second one as a
 * plain info view, and OnDisable restores the first one when the card is closed from the second.
 * When the back-scene list is not empty, the strengthen and enhance buttons are turned off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class DormEquipDetailInfoPopup : PopupUI {
	[SerializeField] private Text rareText;//#102121 룸 장비 희귀도 03
	[SerializeField] private Text nameText;//#102124 룸 장비 장비명 03
	[SerializeField] private Text strengthenText;
	[SerializeField] private Text kindText;//#102027 룸 장비 종류
	[SerializeField] private Text jobText;// #102127 장비 사용 직업(텍스트형)
	[SerializeField] private Text etcText;//#102130 룸 장비 (대템) 룸 장비 설명
	[SerializeField] private Text stat1TitleText;//#102133 룸 장비 (대템) 아이템 수치 타이틀
	[SerializeField] private Text stat2TitleText;//#102133 룸 장비 (대템) 아이템 수치 타이틀
	[SerializeField] private Text stat3TitleText;//#102133 룸 장비 (대템) 아이템 수치 타이틀
	[SerializeField] private Text stat1ValueText;//#102136 룸 장비(대템) 아이템 수치 value
	[SerializeField] private Text stat2ValueText;//#102136 룸 장비(대템) 아이템 수치 value
	[SerializeField] private Text stat3ValueText;//#102136 룸 장비(대템) 아이템 수치 value
	[SerializeField] private Text equipButtonText;
	[SerializeField] private Text equipCompareButtonText;
	[SerializeField] private Image typeImage;//#102118 아이템 장비 공격 타입 
	[SerializeField] private Image attributeImage;//#102118 아이템 장비 공격 속성
	[SerializeField] private Image thumbImage;//#102115 룸 장비 썸네일
	[SerializeField] private Image[] starImages;//#102115 룸 장비 썸네일,
	[SerializeField] private EnchanceInfoCell[] enhanceInfos;//#102142 룸 장비 보석
	[SerializeField] private Button strengthenButton1;//#102148 장비 정보창에서 강화 실행 버튼
	[SerializeField] private Button enhanceButton1;//#102149 장비 정보창에서 마법부여 실행 버튼
	[SerializeField] private Button equipCompareButton1;
	[SerializeField] private Button closeButton1;
	[SerializeField] private Button strengthenButton2;//#102148 장비 정보창에서 강화 실행 버튼
	[SerializeField] private Button enhanceButton2;//#102149 장비 정보창에서 마법부여 실행 버튼
	[SerializeField] private Button equipButton2;
	[SerializeField] private Button closeButton3;
	[SerializeField] private SpriteChangebyLevel levelBack;//#101585, 101586, -> #102240
	[SerializeField] private SpriteChangebyLevel levelFrame;//#101665, 101666, -> #102240
	[SerializeField] private GameObject euqipListObject;//#102335
	[SerializeField] private GameObject euqipedObject;//#102337
	[SerializeField] private RectTransform popObject;
	[SerializeField] private Image backEffectImage;
	[SerializeField] private GameObject frontEffectObject;
	[SerializeField] private EnableJobObject enableJobObject;
	[SerializeField] private Text charNameText;

	/// <summary>
	/// Called with the equipment id by the strengthen button.
	/// </summary>
	private Action<int> _cb1;
	/// <summary>
	/// Called with the equipment id by the enhance button.
	/// </summary>
	private Action<int> _cb2;
	/// <summary>
	/// Called with no arguments by the equip button, and also by the close button while the
	/// tutorial is not cleared.
	/// </summary>
	private Action _cb3;
	/// <summary>
	/// Called by the compare button. Unlike the other callbacks, it leaves the card open.
	/// </summary>
	private Action _equipCompareCB;

	private int _equipId;

	/// <summary>
	/// Key prefixes joined with an upper-cased enum or stat name to look up localized labels in the
	/// UI text table.
	/// </summary>
	string uiEquipTextPrefix = "ENUM_EQUIPTYPE_";
	string uiJobListTextPrefix = "ENUM_JOBLIST_";
	string _uiStatTextPrefix = "ENUM_STAT_";

	Color tempColor = new Color(0, 1, 0, 1);

	/// <summary>
	/// When closeButton3 is showing, the card is in the atelier info layout. Switching back to the
	/// result layout before disabling means the next SetData starts from that layout.
	/// </summary>
	protected override void OnDisable() {

		if (closeButton3 != null && closeButton3.gameObject.activeSelf)
			SetAtelierButtons(true);

		base.OnDisable();
	}

	public void SetData(LDHandler.Equipment equip,
		Action<int> cb1, Action<int> cb2, Action cb3, ISceneLogic _logic, bool isEuqipList = false, 
		bool isEnableEquip = true, int newEnchantIndex = -1, Action comparePopupCB = null, bool isNoResult = false) {

		// Without isNoResult, the card scales from zero to full size over 0.3 seconds. In
		// no-result mode it appears at its current scale.
		if (!isNoResult) {
			popObject.localScale = new Vector3(0f, 0f, 0f);
			LeanTween.scale(popObject.gameObject, new Vector3(1f, 1f, 1f), 0.3f);
		}


		if(backEffectImage != null) {

			if (isNoResult) {
				backEffectImage.gameObject.SetActive(false);
				frontEffectObject.SetActive(false);
			} else {
				backEffectImage.gameObject.SetActive(true);
				frontEffectObject.SetActive(true);

				// The glow starts at a random angle. The earlier tween on the same object is
				// cancelled first, so repeated SetData calls do not stack spinners. The new tween
				// turns one full circle every 20 seconds, and a repeat of -1 loops it without end.
				// Each update sets an absolute rotation, so the Rotate call only affects the
				// frames before the first update.
				var randomRot = UnityEngine.Random.Range(0f, 360f);
				backEffectImage.transform.Rotate(0f, 0f, randomRot);
				LeanTween.cancel(backEffectImage.gameObject);
				LeanTween.value(backEffectImage.gameObject, randomRot, randomRot + 360f, 20f)
					.setOnUpdate((float obj) => {
						backEffectImage.transform.rotation = Quaternion.Euler(0, 0, obj);
					}).setRepeat(-1);
			}	

		}

		// A useCharacterId of 0 means no character uses the item, so the owner label is blanked.
		// Any other id must exist in the user's Characters.
		if(charNameText != null && equip.useCharacterId != 0) {
			charNameText.text = LDHandler.Inst.m_PlayUser.Characters[equip.useCharacterId].UnitName;
		} else if (charNameText != null) {
			charNameText.text = string.Empty;
		}

		gameObject.SetActive(true);

		// Later Touch callbacks report this id, so it must be stored before any button can be
		// pressed.
		_equipId = equip.id;
		_Datatable.ItemEquip data = equip.itemEquip;

		//#102121 룸장비 희귀도 등급 텍스트
		rareText.text = string.Format("{0} {1}", TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_RANK), data.level);

		//#102124 강화된 장비는 이름과 레벨이 함게 표기되도록 합니다.
		if (equip.strengthen == 0)
			nameText.text = data.itemName;
		else {
			// At the maximum strengthen level, the number is shown in red without a plus sign.
			// Below it, the number is green with a plus sign, so strengthen 3 shows the name
			// followed by "+3".
			if (equip.strengthen >= GameSetting.Inst.ItemStrengthenMax)//#102497 장비 최대 강화 레벨이 표기되지 않음 보완
				nameText.text = string.Format("{0}  <color=\"#FF3D38\">{1}</color>", data.itemName, equip.strengthen);
			else
				nameText.text = string.Format("{0}  <color=\"#0AE61E\">+{1}</color>", data.itemName, equip.strengthen);
		}

		//#101585, 101586, 101665, 101666
		levelBack.SetLevel(equip.itemEquip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);//#102240
		levelFrame.SetLevel(equip.itemEquip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);//#102240

		//#102115 썸네일은 아래 리소스 변경 기획서 참조
		string tempString = equip.itemEquip.thumbnail;
		thumbImage.sprite = _logic.GetSprite(
			GameExtendsMethod.GetAtlasName(tempString),
			GameExtendsMethod.GetSpriteName(tempString));

		//#102115 csv의 Star Number(1~6) 번호의 별이 나타나도록 표기
		for (int i = 0; i < starImages.Length; i++) {
			starImages[i].gameObject.SetActive(i == (equip.grade - 1));
		}

		_cb1 = cb1;
		_cb2 = cb2;
		_cb3 = cb3;
		_equipCompareCB = comparePopupCB;

		// A non-empty back-scene list turns off strengthen and enhance. Each button pair is
		// updated only when its strengthen button is active, and the enhance button of that pair
		// is expected to exist alongside it.
		if(GameDataManager.inst.m_BackSceneList.Count > 0) {
			if (strengthenButton1 != null && strengthenButton1.IsActive()) {
				strengthenButton1.interactable = false;
				GameExtendsMethod.SetButtonEnableColor(strengthenButton1, false);
				enhanceButton1.interactable = false;
				GameExtendsMethod.SetButtonEnableColor(enhanceButton1, false);
			}
			if (strengthenButton2 != null && strengthenButton2.IsActive()) {
				strengthenButton2.interactable = false;
				GameExtendsMethod.SetButtonEnableColor(strengthenButton2, false);
				enhanceButton2.interactable = false;
				GameExtendsMethod.SetButtonEnableColor(enhanceButton2, false);
			}
        } else {
			if (strengthenButton1 != null && strengthenButton1.IsActive()) {
				strengthenButton1.interactable = true;
				GameExtendsMethod.SetButtonEnableColor(strengthenButton1, true);
				enhanceButton1.interactable = true;
				GameExtendsMethod.SetButtonEnableColor(enhanceButton1, true);
			}
			if (strengthenButton2 != null && strengthenButton2.IsActive()) {
				strengthenButton2.interactable = true;
				GameExtendsMethod.SetButtonEnableColor(strengthenButton2, true);
				enhanceButton2.interactable = true;
				GameExtendsMethod.SetButtonEnableColor(enhanceButton2, true);
			}
		}
		
		// isEuqipList swaps the two labels: the equip button reads "unequip" in list mode and
		// "equip" otherwise, and the compare button reads the opposite.
		if (equipButtonText != null) {
			equipButtonText.text = isEuqipList ? TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_ITEM_BUTTON_EQUIP) :
				TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_ITEM_BUTTON_UNEQUIP);
		}

		if (equipCompareButtonText != null) {
			equipCompareButtonText.text = isEuqipList ? TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_ITEM_BUTTON_UNEQUIP) :
				TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.DORMITORY_ITEM_BUTTON_EQUIP);
		}

		if(equipButton2 != null) {
			GameExtendsMethod.SetButtonEnableColor(equipButton2, isEnableEquip);
			equipButton2.interactable = isEnableEquip;
		}
		if (equipButton2 != null) {
			GameExtendsMethod.SetButtonEnableColor(equipButton2, isEnableEquip);
			equipButton2.interactable = isEnableEquip;
		}

		//#101108 TEXT
		kindText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText,
			string.Format("{0}{1}", uiEquipTextPrefix, ((EquipType)data.type).ToString().ToUpper()));

		//#101111 TEXT
		enableJobObject.SetData(equip.dtData.equipJob, equip.dtData.unequipJob);

		//#101114 TEXT
		etcText.text = data.tag;

		tempString = data.thumbnail;
		thumbImage.sprite = _logic.GetSprite(
			GameExtendsMethod.GetAtlasName(tempString),
			GameExtendsMethod.GetSpriteName(tempString));

		//상세정보 타입/속성
		if (equip.itemEquip.typeId == 0) {
			typeImage.gameObject.SetActive(false);
		} else {
			typeImage.gameObject.SetActive(true);
			tempString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage,
				string.Format("{0}{1}", Strings.Prefix.enumAttackType, ((AttackType)equip.itemEquip.typeId).ToString().ToUpper()));
			typeImage.sprite = _logic.GetSprite(
				GameExtendsMethod.GetAtlasName(tempString),
				GameExtendsMethod.GetSpriteName(tempString));
		}

		// An attribute id of 0 hides the attribute icon, with the same key scheme using the
		// attribute prefix.
		if (equip.itemEquip.attrId == 0) {
			attributeImage.gameObject.SetActive(false);
		} else {
			attributeImage.gameObject.SetActive(true);
			tempString = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage,
				string.Format("{0}{1}", Strings.Prefix.enumAttr, ((Attr)equip.itemEquip.attrId).ToString().ToUpper()));
			attributeImage.sprite = _logic.GetSprite(
				GameExtendsMethod.GetAtlasName(tempString),
				GameExtendsMethod.GetSpriteName(tempString));
		}

		// The strengthen table is indexed by the equipment's strengthen level. Its value
		// multiplies all three stats, so a main stat of 100 with a modifier of 1.2 is formatted as
		// 120.
		float _modify = (float)Datatable.Inst.dtStrengthen[equip.strengthen].value;//#102493 강화 배율 수치에 오류가 발생합니다.

		stat1TitleText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, 
			string.Format("{0}{1}", _uiStatTextPrefix, equip.mainStatString.ToUpper()));
		stat1ValueText.text = Strings.GetStatValueString(equip.mainStatEnum, equip.mainStat * _modify);

		// A sub-stat enum of 0 means the slot is empty, so its title and value are blanked instead
		// of looked up.
		if (equip.subStatEnum1 != 0) {
			stat2TitleText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText,
				string.Format("{0}{1}", _uiStatTextPrefix, equip.subStat1String.ToUpper()));
			stat2ValueText.text = Strings.GetStatValueString(equip.subStatEnum1, equip.subStat1 * _modify);
		} else
		{
			stat2TitleText.text = string.Empty;
			stat2ValueText.text = string.Empty;
		}

		if (equip.subStatEnum2 != 0) {
			stat3TitleText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText,
				string.Format("{0}{1}", _uiStatTextPrefix, equip.subStat2String.ToUpper()));
			stat3ValueText.text = Strings.GetStatValueString(equip.subStatEnum2, equip.subStat2 * _modify);
		}
		else
		{
			stat3TitleText.text = string.Empty;
			stat3ValueText.text = string.Empty;
		}

		//#102142 장비 마법 부여 슬롯
		for (int i = 0; i < enhanceInfos.Length; i++) {
			if(i < equip.enchantSlots.Count) {
				enhanceInfos[i].SetData(equip.enchantSlots[i].gemId , equip.enchantSlots[i].enchantEffectId, _logic);
			} else {
				if (enhanceInfos[i] != null) {
					enhanceInfos[i].SetData(-1, -1, _logic);
				}
			}
		}

		// A fresh enchant result uses the result button layout and highlights the new slot.
		// newEnchantIndex must be below the length of enhanceInfos.
		if (newEnchantIndex != -1 && !isNoResult) {
			SetAtelierButtons(true);
			enhanceInfos[newEnchantIndex].SetNewEnchant();
		}
	}

	/// <summary>
	/// Shows the card as a plain info view: only closeButton3 is visible, no callbacks are stored,
	/// and isNoResult skips the pop-in and the effects. SetAtelierButtons runs first so the layout
	/// is already switched when SetData runs.
	/// </summary>
	public void AtlierEquipInfoSet(LDHandler.Equipment equip) {
		SetAtelierButtons(false);
		SetData(equip, null, null, null, MonoSingle<AtelierLogic>.mThis, false, true, -1, null, true);
	}

	/// <summary>
	/// true shows the strengthen, enhance, compare and close buttons plus both effects, and hides
	/// closeButton3. false does the reverse.
	/// </summary>
	public void SetAtelierButtons(bool isEnchantResut) {
		strengthenButton1.gameObject.SetActive(isEnchantResut);
		enhanceButton1.gameObject.SetActive(isEnchantResut);
		equipCompareButton1.gameObject.SetActive(isEnchantResut);
		closeButton1.gameObject.SetActive(isEnchantResut);
		backEffectImage.gameObject.SetActive(isEnchantResut);
		frontEffectObject.gameObject.SetActive(isEnchantResut);
		closeButton3.gameObject.SetActive(!isEnchantResut);
	}

	/// <summary>
	/// Hide deactivates the card, which runs OnDisable. Any button press can therefore restore the
	/// result layout.
	/// </summary>
	public void TouchStrengthenButton() {
		if (_cb1 != null)
			_cb1(_equipId);
		Hide();
	}

	public void TouchEnhanceButton() {
		if (_cb2 != null)
			_cb2(_equipId);
		Hide();
	}

	public void TouchEequipButton() {
		if (_cb3 != null)
			_cb3();
		Hide();
	}

	public void TouchEquipCompareButton() {
		if(_equipCompareCB != null) {
			_equipCompareCB();
		}
	}

	//#102148
	public void TouchCloseButton() {

		// While the tutorial is not cleared, closing also runs the equip callback, so the tutorial
		// flow moves on even when the player closes the card.
		if (!TutorialManager.inst.isClearTutorial && _cb3 != null) {
			_cb3();
		}

		Hide();
	}

	private void Hide() {
		gameObject.SetActive(false);
	}
}
