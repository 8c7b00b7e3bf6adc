using UnityEngine;
using UnityEngine.UI;
using System;
using static LDHandler;
using static _Datatable;

/// <summary>
/// Result popup for crafting and strengthening: title, item, stat values with gains, effects and
/// four action buttons.
/// </summary>
public class AtlierResultPopup : PopupUI {

	[SerializeField]
	private Text titleText;
	// 장비 이름
	[SerializeField]
	private Text itemNameText;
	// 등급별 이미지 표시
	[SerializeField]
	private Image[] gradImages;
	// 장비 아이콘
	[SerializeField]
	private Image itemThumbImage;
	// 이펙트 재생위치
	[SerializeField]
	private GameObject effectPosition;
	[SerializeField]
	private Button leftButton;
	[SerializeField]
	private Button centerButton;
	[SerializeField]
	private Button rightButton;
	[SerializeField]
	private Button equipButton;
	[SerializeField]
	private Text leftButtonText;
	[SerializeField]
	private Text equipButtonText;
	[SerializeField]
	private Text statTitleText0;
	[SerializeField]
	private Text statTitleText1;
	[SerializeField]
	private Text statTitleText2;
	[SerializeField]
	private Text statValueText0;
	[SerializeField]
	private Text statValueText1;
	[SerializeField]
	private Text statValueText2;
	[SerializeField]
	private Text statAddValueText0;
	[SerializeField]
	private Text statAddValueText1;
	[SerializeField]
	private Text statAddValueText2;
	[SerializeField]
	private RectTransform popObject;
	[SerializeField]
	private Image backEffectImage;
	[SerializeField]
	private Image equipNameBackImage;
	[SerializeField]
	private GameObject frontEffectObject;
	[SerializeField]
	private GameObject greatEffectPosition;
	[SerializeField]
	private GameObject greatEffectObject;
	[SerializeField]
	private Text charNameText;
	
	// 왼버튼 클릭
	private Action _leftCB;
	// 중간버튼 클릭
	private Action _centerCB;
	// 우측버튼 클릭
	private Action _rightCB;
	// 장착 버튼 클릭시 콜백
	private Action _comparePopupCB;

	// 스텟 접두사
	private string _uiTextPrefix = "ENUM_STAT_";
	// 결과 장비 데이터
	private Equipment _resultEquip;
    // 등급업 강화시 사용을 위해 GreatEffect 오브젝트 임시 초기화
	private GameObject _greatEffectInstanceObject;
	// 강화인지 제작인지
	private bool _isCraft;
	// 착용중인지
	private bool _isEquiped;
	// 제작 팝업 타이틀 색상
	private Color _goldColor = new Color(1f, 0.82352941176470588235294117647059f, 0f);

    /// <summary>
    /// Stops the looping background tween and any pending delayed effect, and destroys a spawned
    /// great effect so none carries into the next opening.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();

        backEffectImage.gameObject.LeanCancel();
        // Cancels the delayed call that would spawn the great effect after the popup has closed.
        greatEffectPosition.LeanCancel();
        
        if (null != _greatEffectInstanceObject)
        {
            Destroy(_greatEffectInstanceObject.gameObject);
            _greatEffectInstanceObject = null;
        }
    }

    /// <summary>
    /// resultType counts only when isCraft is false; isNoResult skips the open animation, the
    /// background effects and the great effect.
    /// </summary>
    public void SetData(bool isCraft, Equipment resultEquip, AtlierStrengthenList.StrengthenResultType resultType = AtlierStrengthenList.StrengthenResultType.Fail,
		Action leftCB = null, Action centerCB = null, Action rightCB = null, Action comparePopupCB = null,
		bool isNoResult = false)
	{
		// 강화 인지 확인
		_isCraft = isCraft;
		// 콜백 함수 저장
		_leftCB = leftCB;
		_centerCB = centerCB;
		_rightCB = rightCB;
		_comparePopupCB = comparePopupCB;


		// Scales from zero to full size over 0.3 seconds; skipped when no result is shown.
		if(isNoResult == false)
		{
			// 팝업 애니메이션 초기 세팅
			popObject.localScale = new Vector3(0, 0, 0);
			// 팝업 열림 모션 재생
			LeanTween.scale(popObject.gameObject, new Vector3(1, 1, 1), 0.3f);
		}

		// 강화 성공여부 (0 = 실패, 1 = 등급업)
		int isStrengthenSuccess = (int)resultType == 0 ? 0 : 1;

		// 배경이펙트 재생
		if ((isCraft == false && (int)resultType == 0) || isNoResult == true)
		{
			// A failed strengthen (resultType 0) or a no-result opening shows no background or
			// front effect.
			backEffectImage.gameObject.SetActive(false);
            frontEffectObject.SetActive(false);
        }
		else
		{
			frontEffectObject.SetActive(true);
			backEffectImage.gameObject.SetActive(true);

			// Random start angle, then a 20 second full turn repeated forever; OnDisable cancels
			// it.
			float rotateZ = UnityEngine.Random.Range(0.0f, 360.0f);
			// Rotate adds to the current rotation, but the tween sets the absolute angle on every
			// update, so it starts from rotateZ.
			backEffectImage.transform.Rotate(0.0f, 0.0f, rotateZ);
			LeanTween.value(backEffectImage.gameObject, rotateZ, rotateZ + 360, 20.0f)
				.setOnUpdate((float obj) =>
					{
						backEffectImage.transform.rotation = Quaternion.Euler(0.0f, 0.0f, obj);
					})
				.setRepeat(-1);
		}
		
		// A useCharacterId of 0 means nobody wears the item, so the name is cleared; charNameText
		// may be unassigned.
		if (charNameText != null && resultEquip.useCharacterId != 0)
			charNameText.text = LDHandler.Inst.m_PlayUser.Characters[resultEquip.useCharacterId].UnitName;
		else if (charNameText != null)
			charNameText.text = string.Empty;

		// 장비 데이터 초기화
		_resultEquip = resultEquip;

		// 타이틀 설정
		if (isCraft == true)
		{
			// A crafted item with a grade other than 1 to 3 keeps the previous title text.
			titleText.color = _goldColor;
			// 등급 확인
			if (_resultEquip.grade == 1)
				titleText.text = Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_CRAFT_ITEM_POPUP_HEAD_01);
			else if (_resultEquip.grade == 2)
				titleText.text = Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_CRAFT_ITEM_POPUP_HEAD_02);
			else if (_resultEquip.grade == 3)
				titleText.text = Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_CRAFT_ITEM_POPUP_HEAD_03);
		}
		else
		{
			// Any result except 0 counts as success; only Success shows the normal text, anything
			// else shows the great text.
			if (isStrengthenSuccess == 1)
			{
				titleText.color = _goldColor;
				titleText.text = resultType == AtlierStrengthenList.StrengthenResultType.Success
								     ? Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_STRENGTHEN_RESULT_SUCCESS)
					                 : Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_STRENGTHEN_RESULT_SUCCESS_GREAT);
				// The great effect is spawned 0.3 seconds in, when the open scale has finished, as
				// a fresh copy under greatEffectPosition.
				if (resultType == AtlierStrengthenList.StrengthenResultType.Greate &&
				    isNoResult == false)
				{
					// 등급업의 경우 황금색에 이펙트 재생
					LeanTween.delayedCall(greatEffectPosition, 0.3f, () =>
						{
							// GreatEffect 초기화 후 이펙트 재생 시키기(같은 오브젝트 한번에 두번 재생하면 덜덜덜 경고)
							_greatEffectInstanceObject = Instantiate(greatEffectObject) as GameObject;
							greatEffectPosition.AddChild(_greatEffectInstanceObject);
							_greatEffectInstanceObject.transform.localPosition = new Vector3(0f, 0f, 0f);
						});
				}
			}
			else
			{
				titleText.color = Color.red;
				titleText.text = Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_STRENGTHEN_RESULT_FAIL);
			}
		}
		
		// 장비 아이콘
		string thumbName = resultEquip.itemEquip.thumbnail;
		// The icon comes from the equipment's own row, so crafting and strengthening show it the
		// same way.
		itemThumbImage.sprite =
			AtelierLogic.mThis.GetSprite(GameExtendsMethod.GetAtlasName(thumbName), GameExtendsMethod.GetSpriteName(thumbName));

		// 강화 수치가 있으면 장비 이름 바꾸기
		if (_resultEquip.strengthen == 0)
		{
			itemNameText.text = _resultEquip.itemEquip.itemName;
		}
		else if (_resultEquip.strengthen >= GameSetting.Inst.ItemStrengthenMax)
		{
			// At or above the strengthen cap the level is shown in red without a plus sign,
			// otherwise in green with one.
			itemNameText.text = string.Format ("{0}  <color=\"#FF3D38\">{1}</color>", _resultEquip.itemEquip.itemName, _resultEquip.strengthen);
		}
		else
		{
			itemNameText.text = string.Format ("{0}  <color=\"#0AE61E\">+{1}</color>", _resultEquip.itemEquip.itemName, _resultEquip.strengthen);
		}

		// Name 배경 길이 조절
		equipNameBackImage.rectTransform.SetSizeDeltaX(itemNameText.preferredWidth + 30f);
		// 아이템 등급별 배경 해제 하기
		for (int i = 0; i < gradImages.Length; i++)
		{
			// Grade is 1-based: grade 1 shows gradImages[0]; a grade outside the array shows none.
			gradImages[i].gameObject.SetActive(i + 1 == _resultEquip.grade);
		}

		// ||====== 장비 수치 설정 ======||
		// 무기 계열에 따라 주무기 타입이 다르니 key 값으로
		statTitleText0.text = Datatable.Inst.dtUIText.GetML(string.Format("{0}{1}", _uiTextPrefix, _resultEquip.mainStatString.ToUpper()));
		// Shown stats are base value times multiple; gains appear only after a successful
		// strengthen.
		statValueText0.text = Strings.GetStatValueString((Stat) _resultEquip.mainStatEnum, _resultEquip.mainStat * _resultEquip.multiple);
		if (isCraft == false && isStrengthenSuccess == 1)
			statAddValueText0.text = string.Format("+{0}", _resultEquip.GetStrengthenStatAddValue(0));
		else
			statAddValueText0.text = string.Empty;

		// 부스탯
		if (_resultEquip.subStatEnum1 != (int) Stat.none)
		{
			// A sub stat equal to Stat.none clears its three texts so the row disappears.
			statTitleText1.text = Datatable.Inst.dtUIText.GetML(
				string.Format("{0}{1}", _uiTextPrefix, _resultEquip.subStat1String.ToUpper()));
			statValueText1.text = Strings.GetStatValueString((Stat) _resultEquip.subStatEnum1, _resultEquip.subStat1 * _resultEquip.multiple);
			if (isCraft == false && isStrengthenSuccess == 1)
				statAddValueText1.text = string.Format("+{0}", _resultEquip.GetStrengthenStatAddValue(1));
			else
				statAddValueText1.text = string.Empty;
		}
		else
		{
			statTitleText1.text = string.Empty;
			statValueText1.text = string.Empty;
			statAddValueText1.text = string.Empty;
		}

		if (_resultEquip.subStatEnum2 != (int) Stat.none)
		{
			statTitleText2.text = Datatable.Inst.dtUIText.GetML(
				string.Format("{0}{1}", _uiTextPrefix, _resultEquip.subStat2String.ToUpper()));
			statValueText2.text = Strings.GetStatValueString((Stat) _resultEquip.subStatEnum2, _resultEquip.subStat2 * _resultEquip.multiple);
			if (isCraft == false && isStrengthenSuccess == 1)
				statAddValueText2.text = string.Format("+{0}", _resultEquip.GetStrengthenStatAddValue(2));
			else
				statAddValueText2.text = string.Empty;
		}
		else
		{
			statTitleText2.text = string.Empty;
			statValueText2.text = string.Empty;
			statAddValueText2.text = string.Empty;
		}

		// 일반 / 년말 캐릭 강화, 착용여부 노출
		if (_resultEquip.strengthen >= GameSetting.Inst.ItemStrengthenMax)
		{
			// At max strengthen the left button is greyed but stays clickable.
			leftButton.image.color = Color.gray;
			leftButtonText.color = Color.gray;
		}
		else
		{
			leftButton.image.color = Color.white;
			leftButtonText.color = Color.white;
		}
		
		
		// The button reads Equip or Unequip based on whether a character owns the item.
		if (_resultEquip.useCharacterId == 0)
		{
			equipButtonText.text = Datatable.Inst.dtUIText.GetML(TextConst.DORMITORY_ITEM_BUTTON_EQUIP);
			_isEquiped = false;
		}
		else
		{
			equipButtonText.text = Datatable.Inst.dtUIText.GetML(TextConst.DORMITORY_ITEM_BUTTON_UNEQUIP);
			_isEquiped = true;
		}

		// 팝업 활성화
		gameObject.SetActive(true);
	}



	/// <summary>
	/// 왼쪽 버튼 클릭
	/// </summary>
	public void TouchLeftButton()
	{
		// 왼쪽버튼 콜백함수 호출
		if (_leftCB != null)
			_leftCB();

		// 제작팝업인경우 캐릭터정보 다시 갱신
		if (AtelierLogic.mThis != null && _isCraft == true)
			AtelierLogic.mThis.TouchStrengthenButton(_resultEquip);
		
		// 팝업 닫기
		gameObject.SetActive(false);

	}

	/// <summary>
	/// 중앙 버튼 클릭
	/// </summary>
	public void TouchCenterButton()
	{
		// 가운데 버튼 콜백함수 호출
		if (_centerCB != null)
			_centerCB();
		
		// 캐릭터정보 갱신, 캐릭터 정보 갱신
		if (AtelierLogic.mThis != null)
			AtelierLogic.mThis.TouchEnchentButton(_resultEquip);
		
		// 팝업 닫기
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 우측 버튼 클릭
	/// </summary>
	public void TouchRightButton()
	{
		// 우측 버튼 콜백함수 호출
		if (_rightCB != null)
			_rightCB();

		// Clearing the result here means a later left or center touch passes null until SetData
		// runs again.
		_resultEquip = null;
		// 팝업 닫기
		gameObject.SetActive(false);
	}

	/// <summary>
	/// 착용 버튼 클릭
	/// </summary>
	public void TouchEquipButton()
	{
		// 장비 착용 팝업 호출 -> 현재 강화 팝업 갱신 -> 이후 캐릭터정보 갱신시 착용 정보 변경
		if (_comparePopupCB != null)
			_comparePopupCB();
	}
}
