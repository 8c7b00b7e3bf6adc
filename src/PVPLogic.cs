/*
 * Sets up the PVP scene. Start switches the shared HUD to PVP-coin and infinite-dungeon mode,
 * clears any friend player, and sets the title. It then builds two tabs that switch between the
 * all-player ranking and the friend ranking, and prepares the history panel's start button.
 */
using UnityEngine;
using LitJson;
using System.Security.Cryptography;

public class PVPLogic : SceneLogic<PVPLogic> {
	
    [SerializeField]
	private WorldMapHUD commonHUD;

	[SerializeField] SceneTitle sceneTitle;
    [SerializeField] TapButtons tapButtons;

	[SerializeField] RankingObject rankingGameObject;
	[SerializeField] FriendRankingObject friendRankingGameObject;

    [SerializeField] PVPHistoryObject historyObject;

	protected override void Start() {
		base.Start();
        commonHUD.isUsePVPCoin = true;
        commonHUD.isInfiniteDungeonHuD = true;
		
		// The friend player kept on the shared handler is cleared each time this scene starts.
		LDHandler.Inst.m_FriendPlayer = null;

		sceneTitle.SetTitleImage(SceneName.pvp, this);

        // Tab 0 is the all-player ranking and tab 1 the friend ranking; the 0 argument selects the
        // first tab at start.
        tapButtons.SetData(new string[] {
			TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.PVP_RANK_LIST_ALL),
			TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.PVP_RANK_LIST_FRIENDS)
		}, 0, TouchTapButtonCB);
		PVPStartButtonInit();
	}

    /// <summary>
    /// The dorm's party editor edits the versus party while isDormPVPParty is set (the dorm clears it
    /// on leaving); its back button comes back here.
    /// </summary>
    public void TouchPartyButton() {
        GameDataManager.inst.isDormPVPParty = true;
        GameDataManager.inst.m_BackSceneList.Add("PVP");
        Singleton<GameSceneManager>.Instance.LoadSceneLevel("Dorm");
    }

    public void TouchTapButtonCB(int index, bool isForceInit) {
        // Index 0 or 1 activates exactly one ranking object; any other index hides both.
        rankingGameObject.gameObject.SetActive(index == 0);
        friendRankingGameObject.gameObject.SetActive(index == 1);
	}

    public void PVPStartButtonInit() {
        historyObject.StartButtonInit();
    }
}
