/*
 * Runs the screen where one player unit's equipment, skills, job and promotion are viewed and
 * changed, with a spine model of the character in the middle. SetData is the entry point: it
 * rebuilds the top and bottom info boxes, the actor, the equipment buttons, the page counter and
 * the "new" markers, then selects a tab through tapButtons, whose callback TapButtonCB shows one
 * of the four panels. The panels report server results through ONEquipCB, ChangeSkillCB,
 * ChangeJobCB and ChangeGradeCB, and each of these re-reads _charInfo from the play user because
 * the stored entry is replaced. Paging between units goes through SetUIByUnitId, which shows a
 * soft loading indicator; SetData hides it when it finishes. Unequipping runs as a coroutine that
 * sends a setEquipment request with equipment id 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using static _Datatable;
using System.Collections;

/// <summary>
/// 전용 방 씬 클래스
/// </summary>
public class FittingRoom : MonoBehaviour {
    /// <summary>
    /// The tab indexes passed to tapButtons and TapButtonCB are these values cast to int, so their
    /// order matters: equip 0, skill 1, job 2, promotion 3; none (4) matches no case in TapButtonCB
    /// and leaves the panels as they are.
    /// </summary>
    public enum FittingRoomState {
        equip,
        skill,
        job,
        promotion,
        none
    }

    /// <summary>
    /// 장비 버튼 , 인덱스는 1,2부터 시작
    /// </summary>
    [SerializeField]
    private EquipButton[] equipbuttons;
    /// <summary>
    /// 위에 유닛 정보
    /// </summary>
    [SerializeField]
    private CharacterInfoTopBox characterInfoTopBox;
    /// <summary>
    /// 밑에 유닛 상세정보
    /// </summary>
    [SerializeField]
    private CharacterInfoBottomBox characterInfoBottomBox;

    /// <summary>
    /// 캐릭터 스파인 표현
    /// </summary>
    [SerializeField]
    private GameObject actorPosition;
    /// <summary>
    /// 장비 상세정보
    /// </summary>
    [SerializeField]
    private DormEquipDetailInfoPopup dormEquipDetailInfoPopup;
    /// <summary>
    /// 장비 탭리스트
    /// </summary>
    [SerializeField]
    private EquipList equipList;
    
    /// <summary>
    /// 스킬 탭 리스트
    /// </summary>
    [SerializeField]
    private DormSkillList skillList;
    /// <summary>
    /// 잡 탭 리스트
    /// </summary>
    [SerializeField]
    private DormJobList jobList;
    [SerializeField]
    private DormPromotion promotion;
    /// <summary>
    /// 최하단 탭 버튼
    /// </summary>
    [SerializeField]
    private TapButtons tapButtons;
    /// <summary>
    /// 잡 상세정보 팝업1
    /// </summary>
    [SerializeField]
    private DetailJobPopup detailJobPopup;
    
    /// <summary>
    /// 스킬의 말풍선 툴팁
    /// </summary>
    [SerializeField]
    private DormSkillInfoSpeechPopup speechPopup;

    [SerializeField]
    private SpriteChangebyLevel starImage;
    /// <summary>
    /// 현재 유닛 인덱스
    /// </summary>
    [SerializeField]
    private Text currentIndexText;
    /// <summary>
    /// 최대 유닛 인덱스
    /// </summary>
    [SerializeField]
    private Text maxIndexText;
    /// <summary>
    /// 캐릭터 그림자 이미지
    /// </summary>
    [SerializeField]
    private Image shadowImage;

    [SerializeField]
    Image promotionNewImage;
    [SerializeField]
    Image skillNewImage;

    [SerializeField]
    private ScrollView scrollView;


    /// <summary>
    /// Unit currently shown; replaced by SetData and re-read from the play user in ChangeJobCB.
    /// </summary>
    private LDHandler.Unit _unit;
    /// <summary>
    /// Character data of _unit; re-read by id after every server callback because the user's
    /// Characters entry is replaced.
    /// </summary>
    private LDHandler.CharacterInfo _charInfo;
    /// <summary>
    /// 씬 내에 어떤 유닛인지 정보를 담는이넷
    /// </summary>
    private int _currentUnitID;

    /// <summary>
    /// Unit ids sorted ascending, used for paging and the "n / total" counter; built on the first
    /// SetData only, so later calls reuse the same list.
    /// </summary>
    private List<int> _unitKeys;
    /// <summary>
    /// 씬 내에 어떤 탭인지 정보를 담는 상수
    /// </summary>
    private FittingRoomState _currentState = FittingRoomState.none;

    /// <summary>
    /// 장비 팝업 타겟 셀
    /// </summary>
    private DormEquipInfoCell _targetCell;

    /// <summary>
    /// 캐릭터 모델링 스파인 정보
    /// </summary>
    private DormActor _actor;
    /// <summary>
    /// Speech 프로퍼티
    /// </summary>
    float[] speechPopupPoisitionXs = new float[] {-360f, -250f, -170f };
    /// <summary>
    /// Bubble height shared by all three skill tooltips; the x values above are chosen by button:
    /// index 0 for the normal attack, 1 and 2 for the two job skills.
    /// </summary>
    float speechPopupPoisitionY = 120f;
    
    /// <summary>
    /// Gives control of the z position back to the actor when the room is hidden; SetData turns it
    /// off while the model is shown here.
    /// </summary>
    void OnDisable()
    {
        if (_actor != null)
            _actor.zPositionUpdate = true;
    }

    /// <summary>
    /// 핸들러 유닛 정보 받아와서 유닛 창 설정
    /// </summary>
    /// <param name="unitInfo"></param>
    public void SetData(LDHandler.Unit unitInfo, FittingRoomState state = FittingRoomState.equip)
    {
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
        _unit = unitInfo;
        _currentUnitID = _unit.unitId;
        // Built once so that paging keeps a stable order; with keys {12, 3, 7} the list becomes
        // [3, 7, 12].
        if (_unitKeys == null)
        {
            _unitKeys = EditUser.Units.Keys.ToList();
            _unitKeys.Sort();
        }
        _charInfo = _unit.CharacterInformation;

        // 상단 유닛 이름 , 등급 바
        characterInfoTopBox.SetData(_charInfo, MonoSingle<DormLogic>.mThis);
        // 하단 유닛 이름 , 스킬 , 각 속성값
        characterInfoBottomBox.SetData(_charInfo);

        // 캐릭터 월드 이미지는 커졌다가 상단에 가려지는 버그가 생겨서 아틀라스와 스파인 둘다 조정하기로 했음
        actorPosition.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        // 캐릭터 스파인 생성
        foreach (Transform child in actorPosition.transform)
        {
            // _actor here is still the previous model, so its z updating is restored before its
            // object is destroyed.
            if (_actor != null)
                _actor.zPositionUpdate = true;

            GameObject.Destroy(child.gameObject);
        }

        // A new actor is made for every SetData; the old character is sent back through
        // RecallCharacter by the callers (SetUIByUnitId, ChangeJobCB) before they call this
        // method.
        _actor = Singleton<CharacterCache>.Instance.CreateSpineActor<DormActor>(EditUser, _charInfo);
        _actor.SetWeponAtlas(_charInfo.FindWeaponEquipData());
        _actor.PlayAni(_charInfo.FindAniClipName(Strings.AniType.idle), true);
        // Turned off while the model sits in this UI; OnDisable and the destroy loop above turn it
        // back on.
        _actor.zPositionUpdate = false;

        actorPosition.AddChild(_actor);

        // 장비버튼 셋팅
        for (int i = 1; i <_charInfo.equipments.Count+1; i++)
        {
            // Equipment slots are looked up by keys 1 to Count while buttons are zero-based, so
            // slot 1 drives equipbuttons[0]; a slot id of 0 or one not found in EquipmentsSet
            // shows an empty button.
            if (_charInfo.equipments[i] != 0 && EditUser.EquipmentsSet.ContainsKey(_charInfo.equipments[i]))
                equipbuttons[i-1].SetData(EditUser.EquipmentsSet[_charInfo.equipments[i]], i, MonoSingle<DormLogic>.mThis, TouchEquipButton);
            else
                equipbuttons[i-1].SetData(null, i, MonoSingle<DormLogic>.mThis, TouchEquipButton);
        }

		starImage.SetLevel(_charInfo.MyJob.Grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);

		// Shows the 1-based position in the sorted ids: with [3, 7, 12] and unit 7 the texts read
		// "2" and "/3".
		currentIndexText.text = (_unitKeys.IndexOf(_currentUnitID)+1).ToString();
        maxIndexText.text = string.Format("/{0}", _unitKeys.Count());

        promotionNewImage.gameObject.SetActive(unitInfo.CheckEnablePromotion());
        skillNewImage.gameObject.SetActive(unitInfo.CheckEnableLevelUpSkill());

        // The callback is set before the tab is touched so the chosen tab's panel gets its data.
        tapButtons.touchTabCB = TapButtonCB;
        tapButtons.TouchTapButton((int)state, true);

        // Closes the loading indicator opened by SetUIByUnitId; on the first SetData it is called
        // without a matching show.
        LoadingManager.inst.HideSoftLoading();
    }
    

    /// <summary>
    /// 다음 유닛 버튼 터치
    /// </summary>
    public void TouchNextUnitButton()
    {
        // Steps forward and wraps: with [3, 7, 12] at unit 12 the index becomes 3, which is past
        // the end, so it goes to 0 and unit 3 is shown.
        int currentIndex = _unitKeys.IndexOf(_currentUnitID);
        currentIndex = currentIndex + 1;
        if (currentIndex > _unitKeys.Count - 1)
            currentIndex = 0;
        SetUIByUnitId(_unitKeys[currentIndex]);
    }
    
    /// <summary>
    /// 이전 유닛 버튼 터치
    /// </summary>
    public void TouchPreUnitButton()
    {
        // Steps back and wraps: with [3, 7, 12] at unit 3 the index becomes -1, so it goes to the
        // last entry and unit 12 is shown.
        int currentIndex = _unitKeys.IndexOf(_currentUnitID);
        currentIndex = currentIndex - 1;
        if (currentIndex < 0)
            currentIndex = _unitKeys.Count - 1;
        SetUIByUnitId(_unitKeys[currentIndex]);
    }

    /// <summary>
    /// 잡변경하러 갈 수 있는 버튼 터치
    /// </summary>
    public void TouchChangeJobButton()
    {
        // Switches the lower panel to the job tab, then closes the job detail popup.
        tapButtons.TouchTapButton((int)FittingRoomState.job, false);
        detailJobPopup.Hide(true, false);
    }

    void SetUIByUnitId(int unitId)
    {
        // Returns the current character to the cache before SetData creates the actor for the next
        // unit, then keeps the tab that was open.
        Singleton<CharacterCache>.Instance.RecallCharacter(_charInfo);
        LoadingManager.inst.ShowSoftLoading(0);
        SetData(LDHandler.Inst.m_PlayUser.Units[unitId], _currentState);
        TapButtonCB((int)_currentState, true);
    }

    /// <summary>
    /// 탭 버튼 터치 
    /// </summary>
    /// <param name="index"></param>
    void TapButtonCB(int index, bool isInit = false)
    {
        // The current state is stored even when the index matches no case, so paging later reopens
        // whatever was chosen last.
        FittingRoomState state = ((FittingRoomState)index);
        _currentState = state;
        switch (state)
        {
            case FittingRoomState.equip:
                equipList.gameObject.SetActive(true);
                skillList.gameObject.SetActive(false);
                jobList.gameObject.SetActive(false);
                promotion.gameObject.SetActive(false);
                shadowImage.gameObject.SetActive(true);
                equipList.SetData(_charInfo, equipbuttons, ONEquipCB);
                break;
            case FittingRoomState.skill:
                equipList.gameObject.SetActive(false);
                skillList.gameObject.SetActive(true);
                jobList.gameObject.SetActive(false);
                promotion.gameObject.SetActive(false);
                shadowImage.gameObject.SetActive(true);
                skillList.SetData(_charInfo, ChangeSkillCB);
                break;
            case FittingRoomState.job:
                equipList.gameObject.SetActive(false);
                skillList.gameObject.SetActive(false);
                jobList.gameObject.SetActive(true);
                promotion.gameObject.SetActive(false);
                shadowImage.gameObject.SetActive(true);
                jobList.SetData(_charInfo.FindHandlerUnit(), ChangeJobCB);
                break;
            case FittingRoomState.promotion:
                equipList.gameObject.SetActive(false);
                skillList.gameObject.SetActive(false);
                jobList.gameObject.SetActive(false);
                promotion.gameObject.SetActive(true);
                // Only the promotion tab hides the character shadow; the other three tabs show it.
                shadowImage.gameObject.SetActive(false);

                promotion.SetData(_charInfo, ChangeGradeCB);
                break;
        }
    }
    
    /// <summary>
    /// 서버에 설정하고 결과값 받았을떄 호출될 장비 변경 함수
    /// </summary>
    /// <param name="onEquipIndex">몇번째 장비칸이냐</param>
    /// <param name="equipId">어떤 장비</param>
    void ONEquipCB(int onEquipIndex, int equipId)
    {
        // onEquipIndex is the 1-based slot number and equipId 0 means the slot is now empty; the
        // actor's weapon atlas is refreshed because the weapon may have changed.
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;

        _charInfo = EditUser.Characters[_charInfo.id];
        characterInfoBottomBox.SetData(_charInfo);
        characterInfoTopBox.UpdateTypeAttributeIcon();

        if (equipId == 0)
            equipbuttons[onEquipIndex - 1].SetData(null, onEquipIndex, MonoSingle<DormLogic>.mThis, TouchEquipButton);
        else
            equipbuttons[onEquipIndex - 1].SetData(EditUser.EquipmentsSet[equipId], onEquipIndex, MonoSingle<DormLogic>.mThis, TouchEquipButton);

        _actor.SetWeponAtlas(_charInfo.FindWeaponEquipData());
        _actor.PlayAni(_charInfo.FindAniClipName(Strings.AniType.idle), true);
    }

    /// <summary>
    /// 서버에 설정하고 결과값 받았을떄 호출될 스킬 변경 함수
    /// </summary>
    void ChangeSkillCB()
    {
        // Refreshes stats and re-checks whether any skill can still level up, which drives the
        // skill tab's "new" marker.
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
        _charInfo = EditUser.Characters[_charInfo.id];
        characterInfoBottomBox.SetData(_charInfo);
        skillNewImage.gameObject.SetActive(_charInfo.ParentUnit.CheckEnableLevelUpSkill());
    }
    /// <summary>
    /// 서버에 설정 하고 결과값 받았을떄 호출될 잡 변경 함수
    /// </summary>
    void ChangeJobCB()
    {
        // A job change gives the unit a different CharacterInformation, so the old one is recalled
        // to the cache before the whole screen is rebuilt on the job tab.
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
        _unit = EditUser.Units[_unit.unitId];
        Singleton<CharacterCache>.Instance.RecallCharacter(_charInfo);
        _charInfo = _unit.CharacterInformation;
        SetData(_unit, FittingRoomState.job);
    }

    /// <summary>
    /// 유닛 성급 조절함수
    /// </summary>
    void ChangeGradeCB()
    {
        // Refreshes both info boxes, the star sprite and the promotion "new" marker after a grade
        // change.
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
        _charInfo = EditUser.Characters[_charInfo.id];
        characterInfoTopBox.SetData(_charInfo, MonoSingle<DormLogic>.mThis);
        characterInfoBottomBox.SetData(_charInfo);
        SetRankStar(_charInfo.MyJob.Grade);
        promotionNewImage.gameObject.SetActive(_charInfo.ParentUnit.CheckEnablePromotion());
    }

    /// <summary>
    /// 유닛 스킨 변경
    /// </summary>
    void ChangeSkinCB()
    {

    }
    #region 장비 탭 버튼 터치 콜백 함수 모음

    /// <summary>
    /// 상단 장비버튼 터치눌렀을때
    /// </summary>
    /// <param name="button">어떤 장비</param>
    public void TouchEquipButton(EquipButton button)
    {
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
        // Does nothing for an empty slot or one whose equipment id is not in EquipmentsSet, the
        // same test SetData uses to show an empty button.
        if (_charInfo.equipments[button.buttonIndex] == 0 || !EditUser.EquipmentsSet.ContainsKey(_charInfo.equipments[button.buttonIndex]))
            return;

        dormEquipDetailInfoPopup.gameObject.SetActive(true);
        // The popup gets three actions: open the strengthen screen, open the enchant screen, and
        // unequip this slot through OffEquip, which captures the button's slot index.
        dormEquipDetailInfoPopup.SetData( EditUser.EquipmentsSet[_charInfo.equipments[button.buttonIndex]], 
                                          MoveStrengthenEquip, 
                                          MoveEnhanceEquip, 
                                          delegate () { OffEquip(button.buttonIndex); }, 
                                          MonoSingle<DormLogic>.mThis );
    }

    /// <summary>
    /// 강화 씬으로 이동 버튼의 콜백
    /// </summary>
    /// <param name="equipId"></param>
    public void MoveStrengthenEquip(int equipId)
    {
        // The target equipment is handed over through GameDataManager before the "Atelier" scene
        // loads; MoveEnhanceEquip does the same with a different field.
        GameDataManager.inst.m_TargetStrengthenEquipId = equipId;
        Singleton<GameSceneManager>.Instance.LoadSceneLevel("Atelier");
    }

    /// <summary>
    /// 인챈트 씬으로 이동 버튼의 콜백
    /// </summary>
    /// <param name="equipId"></param>
    public void MoveEnhanceEquip(int equipId)
    {
        GameDataManager.inst.m_TargetEnhanceEquipId = equipId;
        Singleton<GameSceneManager>.Instance.LoadSceneLevel("Atelier");
    }
    #endregion
    
    #region 스킬 탭 버튼 터치 콜백 함수 모음
    /// <summary>
    /// 일반공격 스킬 버튼(무기 스킬임) 터치
    /// </summary>
    public void TouchNormalAttackButton()
    {
        // The normal attack tooltip uses the weapon's default attack skill, looked up in the skill
        // table with "LV1" added to its key.
        speechPopup.SetData(Datatable.Inst.dtSkill[_charInfo.FindWeaponEquipData().defaultAttack + "LV1"], new Vector2(speechPopupPoisitionXs[0], speechPopupPoisitionY));
    }
    /// <summary>
    /// 1번쨰 스킬 보여줌
    /// </summary>
    public void TouchSkill1Button()
    {
        // The tooltip opens only when the job's first set skill is among the user's active skills;
        // otherwise the touch does nothing.
        if (LDHandler.Inst.m_PlayUser.ActiveSkills.ContainsKey(_charInfo.MyJob.setSkills[0]))
            speechPopup.SetData(LDHandler.Inst.m_PlayUser.ActiveSkills[_charInfo.MyJob.setSkills[0]], new Vector2(speechPopupPoisitionXs[1], speechPopupPoisitionY));
    }
    /// <summary>
    /// 2번쨰 스킬 보여줌
    /// </summary>
    public void TouchSkill2Button()
    {
        // Same as the first skill button, but for the second set skill and the third bubble
        // position.
        if (LDHandler.Inst.m_PlayUser.ActiveSkills.ContainsKey(_charInfo.MyJob.setSkills[1]))
            speechPopup.SetData(LDHandler.Inst.m_PlayUser.ActiveSkills[_charInfo.MyJob.setSkills[1]], new Vector2(speechPopupPoisitionXs[2], speechPopupPoisitionY));
    }
    /// <summary>
    /// 유닛 성급 스프라이트 변경
    /// </summary>
    /// <param name="grade">성급</param>
    public void SetRankStar(int grade)
    {
		starImage.SetLevel(grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
	}
    #endregion
    #region 잡 상세정보 팝업 터치함수
    /// <summary>
    /// 상세정보 팝업1을 눌렀을때 호출될 함수
    /// </summary>
    public void TouchDetailInfoButton()
    {
        detailJobPopup.gameObject.SetActive(true);
        detailJobPopup.SetData(_charInfo);
    }
    #endregion

    public void TouchCloseButton()
    {
        // Advances the tutorial before DormLogic closes the room for this unit.
        TutorialManager.inst.NextSetpTutorial();
        MonoSingle<DormLogic>.mThis.TouchCloseButton(_charInfo.unitId);
    }

    private Coroutine OffEquip(int index)
    {
        // Unequipping is sent as a setEquipment request with equipment id 0 for the given slot.
        return StartCoroutine(OnEquipRoutine(index, 0));
    }

    IEnumerator OnEquipRoutine(int index, int equipId)
    {
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;

        Debug.LogWarning("Off Equip Send...Start");

        // The request carries the user, the character, the 1-based slot and the equipment id to
        // put there.
        ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.setEquipment)
            .AddParam("uidUser", EditUser.uidUser)
            .AddParam("characterId", _charInfo.id)
            .AddParam("slotId", index)
            .AddParam("equipmentId", equipId);
        // On success the response's character is first read into a new object only to learn its
        // id, then the user's entry is updated from the raw data and re-read, and its passives are
        // reset before the equipment tables are updated and the UI is redrawn.
        using (PacketHandler hander = PacketHandler.Request(ReqAccout, (recv) =>
        {
            Debug.LogWarning("Off Equip complete...");

            IDictionary characterInfo = recv.GetData(RES_CMDS.Character);
            LDHandler.CharacterInfo newCharacterInfo = new LDHandler.CharacterInfo();
            AL.Util.GetFields(newCharacterInfo, characterInfo);
            EditUser.Characters.UpdateValue(newCharacterInfo.id, characterInfo);
            _charInfo = EditUser.Characters[newCharacterInfo.id];
            _charInfo.MyJob.ResetPassives();

            IDictionary equipments = recv.GetData(RES_CMDS.Equipments);
            EditUser.Equipments.UpdateValues(equipments);
            equipments = recv.GetData(RES_CMDS.EquipmentsSet);
            EditUser.EquipmentsSet.UpdateValues(equipments);
            ONEquipCB(index, 0);

            // The equipment list is reloaded only when its tab is the one showing.
            if (equipList.isActiveAndEnabled)
                equipList.ReloadScrollView();
        }, (obj) =>
        {
            Debug.LogError(obj);
        }))
        {
            // Waits one frame at a time until the request ends; the using block disposes the
            // handler after the result is logged.
            while (!hander.isDone)
                yield return null;
            if (hander.isSucess)
                Debug.LogWarning("sucess");
            else
                Debug.LogWarning("fail");
        }

    }
}
