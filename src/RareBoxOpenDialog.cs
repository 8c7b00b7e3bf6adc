/*
 * Asks the player whether to keep a rare box or open it with gold keys. Show fills in the text and
 * key count, activates the dialog, and returns a coroutine that waits until a choice is made; the
 * caller then reads selectType and calls Close, which resets the choice. Choosing keys without
 * enough of them opens an alert that can lead to the key shop, and the dialog is shown again after
 * the shop closes.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using System.Collections.Generic;
using static _Datatable;

public class RareBoxOpenDialog : MonoBehaviour {

	[SerializeField] Text DialogText;
	[SerializeField] Button m_Button1;
	[SerializeField] Button m_Button2;

	[SerializeField] Text m_KeyCountText;
	[SerializeField] LocalTextSetter m_Button1TextSetter;
	[SerializeField] LocalTextSetter m_Button2TextSetter;

	[SerializeField] Image m_KeyImage;

	public enum SelectType
	{
		None = 0,
		SaveBack,
		UseKey
	}
	SelectType m_SelectType;

	SelectType m_Button1Type;
	SelectType m_Button2Type;

	int m_NeedKey;
	// Set by OpenRewardGroup for the boxes that the clear gave beyond those found on the board.
	public bool IsBonus;

	public SelectType selectType
	{
		get { return m_SelectType;}
	}


	void Start()
	{
		m_Button1.onClick.AddListener(OnBtn1);
		m_Button2.onClick.AddListener(OnBtn2);

		// The key icon comes from the item table entry for the gold key id.
		ItemUse _Key = Datatable.Inst.dtItemUse[GameSetting.Inst.GoldKey];
		m_KeyImage.sprite = SceneLogicInfo.current.GetSprite(_Key.thumbnail.GetAtlasName(), _Key.thumbnail.GetSpriteName());
	}

	void OnEnable()
	{
		// The buttons are re-enabled each time the object activates, because making a choice
		// disables them.
		EnableButtons(true);
	}


	public Coroutine Show(int _needGoldKey)
	{
		SettingContion(_needGoldKey);
		this.gameObject.SetActive(true);
		return StartCoroutine(ShowRoutine());
	}

	
	
	private void SettingContion(int _needGoldKey)
	{

		LDHandler.User userData = LDHandler.Inst.m_PlayUser;

		m_Button1Type = SelectType.SaveBack;
		m_Button2Type = SelectType.UseKey;


		m_NeedKey = _needGoldKey;


		DialogText.text = Datatable.Inst.dtUIText.GetML(TextConst.DUNGEON_RESULT_RARE_TEXT_GOLDKEY);
		
		//Have Key of Count =======
		int _haveKeyCount = userData.UseItems.GetCount(ItemUseType.key);
		Debug.Log("Have Key Count.." + _haveKeyCount);
		// For example, "2 / 3" when the player holds 2 of the 3 keys needed.
		m_KeyCountText.text = string.Format("{0} / {1}", _haveKeyCount, m_NeedKey);
		
		//Text Setting!!!
		m_Button1TextSetter.textConst = TextConst.DUNGEON_RESULT_RARE_BUTTON_INVENTORY;
		m_Button2TextSetter.textConst = TextConst.DUNGEON_RESULT_RARE_BUTTON_GOLDKEY;
	}

	IEnumerator ShowRoutine()
	{
		transform.SetAsLastSibling();
		// The wait ends as soon as a button sets a choice. The choice stays set until Close, so
		// Close has to run before the next Show for the wait to block again.
		while(m_SelectType == SelectType.None)
		{
			yield return null;
		}
	}

	private void EnableButtons(bool _Enable)
	{
		m_Button1.interactable = _Enable;
		m_Button2.interactable = _Enable;
	}

	private void OnBtn1()
	{
		m_SelectType = m_Button1Type;
		EnableButtons(false);
	}

	private void OnBtn2()
	{
		LDHandler.User userData = LDHandler.Inst.m_PlayUser;
		
		EnableButtons(false);

		//Have Key보유 갯수
		if( userData.UseItems.GetCount(ItemUseType.key) >= m_NeedKey ) 
		{
			m_SelectType = m_Button2Type;
		}
		else
		{

			// Both buttons stay disabled while the alert is up; the cancel handler re-enables
			// them.
			StartCoroutine(ShowAlertRoutine());
		}
	}

	IEnumerator ShowAlertRoutine()
	{
		AlertView alert = AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.DUNGEON_RESULT_KEY_TITLE),
			Datatable.Inst.dtUIText.GetML(TextConst.DUNGEON_RESULT_KEY_TEXT),
			new string[] { Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CANCEL), Datatable.Inst.dtUIText.GetML(TextConst.DUNGEON_RESULT_KEY_BUTTON) },
			false,
			delegate(AlertView view, Button btn) {
				EnableButtons(true);
			}, delegate(AlertView view, Button btn) {
				//====================================================================================
				//Open To Inventory
				//위치 번호를 잊으면 안됨
				ShopObject.ShowInventory(SceneLogicInfo.current, ShopType.key, delegate() {
					
					// Show refreshes the key count and starts a new wait. m_SelectType is still
					// None here, because this path never set it.
					Show(m_NeedKey);
					EnableButtons(true);
					
				});
				//====================================================================================
			}, null, false);
		while(alert != null)
		{
			yield return null;
		}
	}

	public void Close()
	{
		// Resetting all three to None lets the next Show wait for a fresh choice.
		m_Button1Type = m_Button2Type = m_SelectType = SelectType.None;
		this.gameObject.SetActive(false);
	}
}
