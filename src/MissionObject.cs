/*
 * Drives the mission screen: one tab per mission type, a header showing the selected type's
 * completion reward and progress, and a scroll list of that type's missions. ListInit groups the
 * player's missions by type once, and Init wires the tabs and scroll delegates. A tab change only
 * updates _index, refreshes the header and reloads the list. Server calls that refresh the list or
 * claim a reward run as coroutines and call Init again on success, so the header and the new
 * markers follow the new data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MissionObject : MonoBehaviour 
{
	[SerializeField]
	private Button reciveButton;
	[SerializeField]
	private Text gaugeBarText;
	[SerializeField]
	private Text rewardText;

	[SerializeField]
	private GaugeBar currentGaugeBar;
	[SerializeField]
	private Image completeGaugeBar;

	[SerializeField]
	private Image rewardThumbImage;
	[SerializeField]
	private Text rewardCountText;

	[SerializeField]
	private ScrollView scrollView;

	[SerializeField]
	private TapButtons tapButtons;

	[SerializeField]
	private RewardPopupScroll rewardPopup;

	[SerializeField]
	private Image[] newImages;

	[SerializeField]
	private GameObject clockObject;

	private List<String> _buttonNames = new List<string>();
	private List<RewardObject> _achievementRewardList = new List<RewardObject>();
	private Dictionary<int, List<int>> _sortedDic;
	private Dictionary<int, int> _missionsCountDic = new Dictionary<int, int>();
	/// <summary>
	/// One-based type key: tab index i maps to key i+1. The same value is used as the mission id of
	/// the type's completion mission in Missions.
	/// </summary>
	private int _index = 1;

	public void Init()
	{
		ListInit();
		RewardUIInit();
		ScrollViewInit();
		// Reselects the last chosen tab, so re-running Init after a server update keeps the player
		// on the same type.
		tapButtons.SetData(_buttonNames.ToArray(), _index - 1, TapButtonTouchCB);
		GameDataManager.inst.isNewMission = false;
	}

	public void TapButtonTouchCB(int index, bool isInit) 
	{
		_index = index + 1;
		// The clock is shown only on the first tab.
		clockObject.gameObject.SetActive(_index == 1);
		RewardUIInit();
		// The cell and count delegates read _index when called, so reload shows the new type's
		// list.
		scrollView.reload(()=>{
			MonoSingle<AchievementLogic>.mThis.RunUIAnimationSetter();
		});
	}

	public void ReciveCB(int id)
	{
		MissionReciveReward(id);
	}

	void RewardUIInit() 
	{
		reciveButton.onClick.RemoveAllListeners();
		reciveButton.onClick.AddListener(() => {
			MissionReciveReward(_index);
			Sounds.click();
		});

		rewardText.text = Datatable.Inst.dtUIText.GetML(TextConst.MISSION_PROGRESS);
		var mission = LDHandler.Inst.m_PlayUser.Missions[_index];
		var dtReward = Datatable.Inst.dtMissionCompleteReward[mission.id];
		// A nonzero timestamp means done: completeAt marks completion and receivedAt marks a
		// claimed reward.
		bool isComplete = mission.completeAt != 0;
		bool isRecive = mission.receivedAt != 0;

		rewardThumbImage.gameObject.SetActive(true);
		rewardThumbImage.sprite = MonoSingle<AchievementLogic>.mThis.GetSprite(dtReward.thumbnail.GetAtlasName(), dtReward.thumbnail.GetSpriteName());
		rewardCountText.text = dtReward.count.ToString();

		completeGaugeBar.gameObject.SetActive(isComplete);
		currentGaugeBar.gameObject.SetActive(!isComplete);
		// The target is the number of this type's missions counted in ListInit; with 3 missions
		// and a count of 2, the text reads "2/3".
		currentGaugeBar.SetGauge(mission.count, _missionsCountDic[_index]);
		gaugeBarText.text = !isComplete ? 
			String.Format("{0}/{1}", mission.count, _missionsCountDic[_index]) :
			Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_COMPLETE);

		reciveButton.interactable = (isComplete && !isRecive);
		reciveButton.SetButtonEnableColor((isComplete && !isRecive));
		// The marker is only turned on here, never off, so a marker set by CheckNewImages stays
		// visible.
		newImages[_index - 1].gameObject.SetActive(
			newImages[_index - 1].gameObject.activeSelf || (isComplete && !isRecive)
		);
	}

	private void ListInit() 
	{
		var handler = LDHandler.Inst;
		var m_User = handler.m_PlayUser;

		// After the first build, later calls only refresh the new markers; _sortedDic and
		// _missionsCountDic keep their first contents.
		if(_sortedDic != null) {
			CheckNewImages();
			return;
		}
		_sortedDic = new Dictionary<int, List<int>>();

		// Enum index i is used as the type key, so skipping none and clear leaves those keys
		// out of _sortedDic.
		if (_buttonNames.Count == 0) 
		{
			var names = System.Enum.GetNames(typeof(MissionType));
			for (int i = 0; i < names.Length; i++) 
			{
				if (i == (int)MissionType.none 
					|| i == (int)MissionType.clear) continue;

				_buttonNames.Add(Datatable.Inst.dtUIText.GetML("MISSION_MENU_" + names[i].ToUpper()));
				_sortedDic.Add(i, new List<int>());
			}
		}
		var missionKeys = m_User.Missions.Keys.ToArray();

		for (int i = 0; i < missionKeys.Length; i++)
		{
			// Missions missing from the mission table are neither counted nor listed.
			if (Datatable.Inst.dtMission.ContainsKey(missionKeys[i]))
			{
				int missionType = m_User.Missions[missionKeys[i]].missionType;
				if (missionType == (int)MissionType.clear) continue;

				if (_missionsCountDic.ContainsKey(missionType)) {
					_missionsCountDic[missionType] = _missionsCountDic[missionType] + 1;
				} else {
					_missionsCountDic.Add(missionType, 1);
				}
				_sortedDic[missionType].Add(missionKeys[i]);
			}
		}
		CheckNewImages();

		foreach(var item in _sortedDic.Values)
		{
			// Ascending id order sets the order of cells in the list.
			item.Sort();
		}
	}

	void CheckNewImages()
	{
		for (int i = 0; i < _buttonNames.Count; i++) {
			// Marker i belongs to tab i, which is type key i+1.
			newImages[i].gameObject.SetActive(
				CheckEnableRecive(i+1)
			);
		}
	}

	void ScrollViewInit()
	{
		scrollView.countOfCellDelegate = () => 
		{
			return _sortedDic[_index].Count;
		};

		scrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) => 
		{
			var cell = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.AchievementCellPrefab);
			cell.GetComponent<AchievementCell>().SetMissionData(_sortedDic[_index][index], MonoSingle<AchievementLogic>.mThis, ReciveCB);
			contentsRectTransform.AddChild(cell);

			return cell;
		};
	}

	/*
 * desc : 받을 수 있는 업적이 있는지 확인
 */
	bool CheckEnableRecive(int typeId) 
	{
		var mission = LDHandler.Inst.m_PlayUser.Missions[typeId];
		if (mission.completeAt != 0 && mission.receivedAt == 0)
			return true;

		// Checks the type's completion mission first, then each listed mission the player still
		// has.
		foreach (var id in _sortedDic[typeId]) 
		{
			if (!LDHandler.Inst.m_PlayUser.Missions.ContainsKey(id))
				continue;
			
			var missions = LDHandler.Inst.m_PlayUser.Missions[id];
			if(missions.completeAt != 0 && missions.receivedAt == 0) 
				return true;
		}
		return false;
	}

	public Coroutine UpdateMissionList()
	{
		return StartCoroutine(UpdateMissionListRoutine());
	}

	IEnumerator UpdateMissionListRoutine()
	{
		var EditUser = LDHandler.Inst.m_PlayUser;

		Debug.LogWarning("UpdateMissionList Send...Start");
		ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.getMissionList).AddParam("uidUser", EditUser.uidUser);

		using (PacketHandler hander = PacketHandler.Request(ReqAccout, (RecvData recv) =>
			{
				Debug.LogWarning("UpdateMissionList complete...");
				var buff = recv.GetData(RES_CMDS.Missions);
				// The list is replaced by a fresh dictionary rather than merged, which drops
				// missions the server no longer sends.
				EditUser.Missions = new AL.NetDictionary<int, LDHandler.Mission>();
				EditUser.Missions.UpdateValues(buff);
				buff = recv.GetData(RES_CMDS.User);
				Init(); 
			}
			, obj => { Debug.LogError(obj); }
			, true, true))
		{
			// Polls once per frame until the request finishes; the using block then disposes the
			// handler.
			while (!hander.isDone)
			{
				yield return null;
			}
			if (hander.isSucess) Debug.LogWarning("sucess");
			else Debug.LogWarning("fail");

		}

	}

	Coroutine MissionReciveReward(int missionId)
	{
		return StartCoroutine(MissionReciveRewardRoutine(missionId));
	}

	IEnumerator MissionReciveRewardRoutine(int missionId)
	{
		var EditUser = LDHandler.Inst.m_PlayUser;

		Debug.LogWarning("MissionReciveRewardRoutine Send...Start");
		ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.receiveMissionReward).AddParam("uidUser", EditUser.uidUser).AddParam("missionId", missionId);

		using (PacketHandler hander = PacketHandler.Request(ReqAccout, (RecvData recv) =>
			{
				Debug.LogWarning("MissionReciveRewardRoutine complete...");
				var buff = recv.GetData(RES_CMDS.Missions);
				// Claiming merges the changed missions into the existing dictionary instead of
				// replacing it.
				LDHandler.Inst.m_PlayUser.Missions.UpdateValues(buff);


				buff = recv.GetData(RES_CMDS.MissionReward);
				rewardPopup.SetData(
						AchievementObjects.CheckRewardDic(buff), 
						Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_REWARDTITLE_MISSION), 
						MonoSingle<AchievementLogic>.mThis
				);
				Sounds.se_ui_fanfare1();
				Init(); 
			}
			, obj => { Debug.LogError(obj); }
			, true, true))
		{
			while (!hander.isDone)
			{
				yield return null;
			}
			if (hander.isSucess) Debug.LogWarning("sucess");
			else Debug.LogWarning("fail");

		}
	}

}
