/*
 * Lists a character's job skills in a scroll view, switching between active and passive lists, and
 * sends server requests to equip, swap, clear or level up a skill. SetData must run first: it
 * stores the character and change callback, loads the cell prefab, wires the scroll view delegates
 * and reloads. Touching a cell records _selectSkill and opens SkillInfoPopup with this class's
 * handlers. Each successful response reloads the list, refreshes the popup and invokes the change
 * callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static LDHandler;

public class DormSkillList : MonoBehaviour
{
	[SerializeField]
	private ScrollView scrollView;

	[SerializeField]
	private SkillInfoPopup skillInfoPopup;

	[SerializeField]
	private Button activeButton;

	[SerializeField]
	private Button passiveButton;

	[SerializeField]
	private Button selectIndexButton;

	[SerializeField]
	private Image activeSelectImage;

	[SerializeField]
	private Image passiveSelectImage;

	[SerializeField]
	private Camera uiEffectCamera;

	[SerializeField]
	private Text goldText;

	private LDHandler.CharacterInfo _charInfo;
	private Action _skillChangeCB;

	private Dictionary<int, SimulationSkill> _skillDic;
	/// <summary>
	/// Built on first access from the active or passive list, whichever isActiveSkillList picks,
	/// and cached until TableViewReload sets _skillDic back to null.
	/// </summary>
	private Dictionary<int, SimulationSkill> skillDic
	{
		get {
			if (_skillDic != null)
				return _skillDic;

			return _skillDic = isActiveSkillList ? _charInfo.MyJob.GetActiveSkillWithSkillSetId() : _charInfo.MyJob.GetPassiveSkillWithSkillSetId();
		}
	}

	/// <summary>
	/// Snapshot of skillDic's keys taken when the first cell is built; a cell's index maps to
	/// keys[index], and TouchSkillCB uses the same mapping to find the touched skill.
	/// </summary>
	private int [] keys;

	private SimulationSkill _selectSkill;
	private bool isActiveSkillList;

	/// <summary>
	/// Kept from the last touch so the popup is refreshed with the same weapon flag after a request
	/// completes.
	/// </summary>
	private bool _isWeaponLimitOK;

	private GameObject _cellObject;

	public void SetData(LDHandler.CharacterInfo charInfo, Action skillChangeCB)
	{
		Singleton<SubTutorialManager>.Instance.RunSkillLeanSubTutorial ();

		_charInfo = charInfo;
		_skillChangeCB = skillChangeCB;
		_cellObject = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>(Strings.Path.DormSkillInfoCellPrefab);
		// Every SetData starts on the active list, whatever was shown before.
		isActiveSkillList = true;
		activeSelectImage.gameObject.SetActive(isActiveSkillList);
		passiveSelectImage.gameObject.SetActive(!isActiveSkillList);

		_isWeaponLimitOK = true;
		// Thousands separators and no decimals, e.g. 1234567 shows as "1,234,567" and 0 as "0".
		goldText.text = string.Format("{0:#,##0}", LDHandler.Inst.m_PlayUser.Gold);

		TableViewDelegateInit();
		TableViewReload();
	}

	public void TouchSkillCB(int index, bool isWeaponOK)
	{
		skillInfoPopup.gameObject.SetActive(true);
		_selectSkill = skillDic[keys[index]];
		_isWeaponLimitOK = isWeaponOK;
		skillInfoPopup.SetData(skillDic[keys[index]], _charInfo, isWeaponOK,
			TouchChangeButtonCB, TouchChoiceButtonCB, TouchUnChoiceButtonCB, TouchStrengthenCB);

		Singleton<SubTutorialManager>.Instance.RunSkillLeanSubTutorial ();
	}

	/// <summary>
	/// 0 selects active and 1 passive; any other index keeps the current list but still redraws it.
	/// </summary>
	public void TouchTypeToggleButton(int index)
	{
		if (index == 0)
			isActiveSkillList = true;
		else if (index == 1)
			isActiveSkillList = false;

		activeSelectImage.gameObject.SetActive(isActiveSkillList);
		passiveSelectImage.gameObject.SetActive(!isActiveSkillList);
		TableViewReload();

		if (index == 1) {
			Singleton<SubTutorialManager>.Instance.RunSkillLeanSubTutorial ();
		}
	}

	/// <summary>
	/// Swaps the two equipped slots, e.g. setSkills {12, 34} is sent as {34, 12}.
	/// </summary>
	public void TouchChangeButtonCB()
	{
		int [] array = new int[2] {
			_charInfo.MyJob.setSkills [1],
			_charInfo.MyJob.setSkills [0]
		};

		SetSkill (array);
	}

	/// <summary>
	/// Only shows the slot picker; the skill is assigned when TouchSkill1Button or
	/// TouchSkill2Button is pressed.
	/// </summary>
	public void TouchChoiceButtonCB()
	{
		selectIndexButton.gameObject.SetActive(true);
	}

	public void TouchUnChoiceButtonCB(bool isSkill1)
	{
		// Sends 0 in the cleared slot and keeps the other, e.g. with {12, 34}, isSkill1 true sends
		// {0, 34} and false sends {12, 0}.
		int [] array = isSkill1 ? new int [2] {0, _charInfo.MyJob.setSkills [1]} : new int [2] {_charInfo.MyJob.setSkills [0], 0};
		SetSkill (array);
	}

	public void TouchStrengthenCB(int cost)
	{
		StrengthenSkill(cost);
	}

	public void TouchChoiceCancelButton()
	{
		selectIndexButton.gameObject.SetActive (false);
	}

	/// <summary>
	/// Puts the selected skill into the first slot and keeps the second, e.g. selecting 56 with
	/// {12, 34} sends {56, 34}.
	/// </summary>
	public void TouchSkill1Button()
	{
		int [] array = new int[2] {
			_selectSkill.id,
			_charInfo.MyJob.setSkills [1]
		};

		SetSkill(array);
		selectIndexButton.gameObject.SetActive(false);
	}

	public void TouchSkill2Button()
	{
		int [] array = new int[2] {
			_charInfo.MyJob.setSkills [0],
			_selectSkill.id
		};

		SetSkill(array);
		selectIndexButton.gameObject.SetActive(false);
	}

	private Coroutine StrengthenSkill(int cost)
	{
		return StartCoroutine (StrengthenSkillRoutine(cost));
	}

	private IEnumerator StrengthenSkillRoutine(int cost)
	{
		User EditUser = LDHandler.Inst.m_PlayUser;

		Debug.LogWarning("Skill levelup Send...Start");

		var subTutorialId = Singleton<SubTutorialManager>.Instance.leanSkillId;
		// The tutorial id is sent only while the user's subTutorialSeq does not yet contain it;
		// otherwise 0 is sent.
		subTutorialId = LDHandler.Inst.m_PlayUser.subTutorialSeq.Contains (subTutorialId) ? 0 : subTutorialId; 

		ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.levelupSkill)
			.AddParam("uidUser", EditUser.uidUser)
			.AddParam("skillId" , _selectSkill.id)
			.AddParam("jobId", _charInfo.jobId)
			.AddParam("tutorialSeq", subTutorialId);

		using (PacketHandler hander = PacketHandler.Request(ReqAccout, (RecvData recv) => 
			{	
				Singleton<SubTutorialManager>.Instance.RunSkillLeanSubTutorial ();
				var skill = (IDictionary) recv.GetData(RES_CMDS.Skill)["skill"];
				// The stored skill is replaced and _selectSkill re-read from the user's collection
				// so the popup shows the new level; only the passive branch calls OnUpdated.
				if(_selectSkill.IsPassive)
				{
					EditUser.PassiveSkills.UpdateValue(_selectSkill.id, skill);
					_charInfo.MyJob.OnUpdated();
					_selectSkill = EditUser.PassiveSkills[_selectSkill.id];
				}
				else
				{
		         	EditUser.ActiveSkills.UpdateValue(_selectSkill.id, skill);		
					_selectSkill = EditUser.ActiveSkills[_selectSkill.id];
				}

				TableViewReload();

				// With user data in the response the whole user is updated; otherwise the cost is
				// subtracted locally, e.g. 5000 gold and cost 1200 leaves 4200.
				var user = recv.GetData(RES_CMDS.User);
				if (user != null)
				{
					LDHandler.Inst.UpdateUser(user);
				}
				else
				{
					EditUser.Gold -= cost;
				}
				goldText.text = string.Format("{0:#,##0}", EditUser.Gold);

				skillInfoPopup.ShowLevelUpEffect();
				skillInfoPopup.SetData(_selectSkill, _charInfo, _isWeaponLimitOK
                                        , TouchChangeButtonCB, TouchChoiceButtonCB, TouchUnChoiceButtonCB, TouchStrengthenCB);

				if(_skillChangeCB != null)
					_skillChangeCB();

				Debug.LogWarning("Skill levelup complete...");
			}, (obj) => {
					Debug.LogError(obj);
			}))
		{
			// Polls each frame until the request finishes; the handler is disposed only after
			// that, and the outcome is only logged here.
			while(hander.isDone == false)
				yield return null;

			if (hander.isSucess)
				Debug.LogWarning("sucess");
			else
				Debug.LogWarning("fail");
		}
	}

	/// <summary>
	/// Soft loading is hidden in both the success and the error callback.
	/// </summary>
	private Coroutine SetSkill(int [] keys)
	{
		LoadingManager.inst.ShowSoftLoading (0.3f); 
		return StartCoroutine(SetSkillRoutine(keys));
	}

	private IEnumerator SetSkillRoutine(int [] skillIds)
	{
		User EditUser = LDHandler.Inst.m_PlayUser;

		Debug.LogWarning("Set Skill Send...Start");

		ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.changeSkill)
			.AddParam("uidUser", EditUser.uidUser)
			.AddParam("characterId", _charInfo.id)
			.AddParam("jobId" , _charInfo.jobId)
			.AddParam("setSkills", skillIds);

		using (PacketHandler hander = PacketHandler.Request(ReqAccout, (RecvData recv) => 
			{	
				Debug.LogWarning("Set Skill complete...");
				// The returned job replaces this character's job in JobBag before the list and
				// popup are redrawn.
				var job = recv.GetData(RES_CMDS.Job);
				EditUser.JobBag.UpdateValue(_charInfo.MyJob.id, job);	

				TableViewReload();
				skillInfoPopup.SetData(_selectSkill, _charInfo, _isWeaponLimitOK
                                        , TouchChangeButtonCB, TouchChoiceButtonCB, TouchUnChoiceButtonCB, TouchStrengthenCB);

				if(_skillChangeCB != null)
					_skillChangeCB();

				Sounds.se_ui_skillEquip();

				LoadingManager.inst.HideSoftLoading();
			}, (obj) => {
					Debug.LogError(obj);
					LoadingManager.inst.HideSoftLoading();
			}))
		{
			while(hander.isDone == false)
				yield return null;

			if (hander.isSucess)
				Debug.LogWarning("sucess");
			else
				Debug.LogWarning("fail");
		}
	}

	private void TableViewDelegateInit()
	{
		scrollView.SetContentLocalPositionX (1.0f);
		scrollView.SetContentViewWidth (560.0f);
		scrollView.SetScrollViewValue(128.0f, 128.0f, 14.0f, 14.0f, 4);

		// Reads skillDic, so after a reload the count comes from whichever list is now selected.
		scrollView.countOfCellDelegate = delegate {
			return skillDic.Count;
		};

		// cellPreb is not used; every cell is cloned from _cellObject loaded in SetData.
		scrollView.makeCellDelegate = delegate(RectTransform contentsRectTransform, GameObject cellPreb, int index) {			
			var cell = GameObject.Instantiate(_cellObject) as GameObject;
			
			if (keys == null) {
				keys = skillDic.Keys.ToArray();
			}
			
			cell.GetComponent<DormSkillCell>().SetData(skillDic[keys[index]], _charInfo, index, TouchSkillCB);
			contentsRectTransform.AddChild(cell);		
			
			return cell;
		};
	}

	private void TableViewReload()
	{
		// Clearing both caches makes the count and cells re-read the job; without it a toggle or
		// server update would keep showing the old list.
		_skillDic = null;
		keys = null;

		scrollView.reload();		
	}
}
