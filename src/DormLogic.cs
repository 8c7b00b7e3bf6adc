/*
 * Runs the dormitory scene, switching between a party-edit view and a fitting room for equipping a
 * unit. Start wires the party editor's equip request to TouchChangeEquipCB, which hides party
 * editing and opens the fitting room. TouchCloseButton switches back and refreshes the chosen
 * unit's info. ChangeObjects is the one toggle for both groups and always sets them to opposite
 * states.
 */
using UnityEngine;
using UnityEngine.UI;

public class DormLogic : SceneLogic<DormLogic>
{
    [SerializeField]
    private SceneTitle sceneTitle;

    [SerializeField]
    private DormPartyEdit dormPartyEdit;

    [SerializeField]
    private GameObject partyScrollView;

    [SerializeField]
    private GameObject leftBGObject;

    [SerializeField]
    private FittingRoom fittingRoom;

    [SerializeField]
    private GameObject equipScrollView;

    [SerializeField]
    private GameObject charObject;

    [SerializeField]
    private NewFellowAnimation newFellowAnimation;

    /// <summary>
    /// Public tutorial panel references; this class itself never reads them.
    /// </summary>
    public GameObject partyJoinTutorialPanel;
    public GameObject partyPositionTutorialPanel;
    public GameObject homeButtonTutorialPanel;
    public GameObject CharacterEditTutorialPanel;
    public GameObject equipWeaponTutorialPanel;
    public GameObject CloseCharacterTutorialPanel;
    public GameObject equipedConfirmTutorialPanel;
    public GameObject skillTapTutorialPanel;
    public GameObject passiveTapTutorialPanel;
    public GameObject touchSkillTutorialPanel;
    public GameObject leanSkillTutorialPanel;
    public GameObject jobTapTurorialPanel;

    /// <summary>
    /// Last unit id passed to TouchCloseButton; here it is only used to refresh the party editor's
    /// unit info.
    /// </summary>
    private int _unitInfoId;
    protected override void Start()
    {
        base.Start();
        this.sceneTitle.SetTitleImage(SceneName.dormitory, this);

        this.dormPartyEdit.SetData(this.TouchChangeEquipCB);

        TutorialManager.inst.NextSetpTutorial();

        ChangeObjects(true);

        ShowNewFellowAnimation();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        GameDataManager.inst.InitNewList();
        Singleton<CharacterCache>.Instance.ReCallCacheCharacters();
        GameDataManager.inst.isDormPVPParty = false;
    }

    private void ShowNewFellowAnimation()
    {
        // Passes itself as the completion callback and always shows element 0. The animations
        // therefore chain until the list is null or empty, and only then does the dorm
        // sub-tutorial check run.
        if (GameDataManager.inst.newFellowList != null && GameDataManager.inst.newFellowList.Count > 0)
        {
            newFellowAnimation.SetData(GameDataManager.inst.newFellowList[0], this, ShowNewFellowAnimation);
        }
        else
        {
            Singleton<SubTutorialManager>.Instance.CheckDorm(this);
        }
    }

	public void TouchCloseButton(int unitInfoId)
    {
        this._unitInfoId = unitInfoId;
        ChangeObjects(true);
        dormPartyEdit.UpdateUnitInfomation(_unitInfoId);
    }

    public void SetChangeSelectChar(int dtCharId)
    {
        dormPartyEdit.ChangeSelectChar(dtCharId);
    }

    private void TouchChangeEquipCB(LDHandler.Unit info)
    {

        ChangeObjects(false);
        fittingRoom.SetData(info, FittingRoom.FittingRoomState.equip);
    }

	private void ChangeObjects(bool isPartyEdit)
	{
		partyScrollView.gameObject.SetActive(isPartyEdit);
        leftBGObject.SetActive(isPartyEdit);
		dormPartyEdit.gameObject.SetActive(isPartyEdit);

        fittingRoom.gameObject.SetActive(!isPartyEdit);
		equipScrollView.SetActive(!isPartyEdit);

		// The character object belongs to the fitting-room side and is shown only while equipping.
		charObject.SetActive(!isPartyEdit);
	}
}
