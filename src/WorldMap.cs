/*
 * Builds the world map screen for one area. LoadArea starts a routine that sets the title and
 * difficulty label, swaps in a cached background and an atlas sprite, then places a fixed pool of
 * dungeon buttons at positions from the data table. It also picks where the player marker and
 * material box go. Each placed button sends clicks to CheckDungeonPopupType, which opens the
 * dungeon info or reward info popup from a settings flag. Every popup receives the shared
 * OnDungeonButtonClick callback. The routine does all of its work before its single yield, so the
 * area is fully laid out by the time LoadArea returns.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

using Common.ResourceManager;
using static _Datatable;

public class WorldMap : MonoBehaviour
{
    /// <summary>
    /// The n-th entry shows dungeon number n of the area; entries past the last dungeon are hidden.
    /// </summary>
    [SerializeField] private GameObject[] dungeonButtonObjs;
    [SerializeField] private GameObject LoadingObj;
    [SerializeField] private DungeonInfoPopup dungeonInfoPopup;
    [SerializeField] private RewardInfoPopup rewardInfoPopup;
    [SerializeField] private FriendChoicePopup friendChoicePopup;
    [SerializeField] private WorldMapMaterialBox worldMapMaterialBox;
    [SerializeField] private WorldMapDifficultPanel worldMapDifficultPanel;
    [SerializeField] private Button difficultButton;
    [SerializeField] private Text worldNameText;
    [SerializeField] private Image bossImage;

    /// <summary>
    /// Rebuilt on each load and holds only the buttons that got a dungeon.
    /// </summary>
    private List<DungeonButton> dungeonButtons;
    public GameObject playerMarker;
    [SerializeField] private Image m_WorldImage;

    /// <summary>
    /// Passed unchanged to each popup's SetData; this class never invokes it.
    /// </summary>
    public Action<long, int> OnDungeonButtonClick;
    /// <summary>
    /// The background of the area now on screen; it is hidden before the next area's background is
    /// shown.
    /// </summary>
    private GameObject m_CurrentWorldBG = null;
    private int areaId = 0;
    /// <summary>
    /// Set during the load routine and cleared just before its only yield.
    /// </summary>
    private bool bLoadingArea = false;

    /// <summary>
    /// Background objects by name; each is created once and then reused when an area comes back.
    /// </summary>
    private Dictionary<string, GameObject> m_WorldBGList = new Dictionary<string, GameObject>();
    private Dictionary<int, SpineActor> m_BossData = new Dictionary<int, SpineActor>();

    void Start()
    {

    }

    /// <summary>
    /// Returns null instead of a Coroutine while bLoadingArea is set, so callers must accept a null
    /// result.
    /// </summary>
    public Coroutine LoadArea(int areaId, int level)
    {
        if (!bLoadingArea)
        {
            return StartCoroutine(LoadAreaRoutine(areaId, level));
        }
        return null;
    }

    /// <summary>
    /// Used as every button's OnClick: when the SettingManager flag is true it opens dungeon info,
    /// otherwise reward info.
    /// </summary>
    public void CheckDungeonPopupType(int dungeonId)
    {
        if(SettingManager.Inst.isWorldMapDungeonFlag)
        {
            ShowDungonInfoPopup(dungeonId);
        }
        else
        {
            ShowRewardInfoPopup(dungeonId);
        }
    }

    public void ShowRewardInfoPopup(int dungeonId)
    {
		// Calls NextSetpTutorial before the popup is activated and then filled by SetData.
		TutorialManager.inst.NextSetpTutorial();
        rewardInfoPopup.gameObject.SetActive(true);
        rewardInfoPopup.SetData(dungeonId, OnDungeonButtonClick);
    }

	public void ShowDungonInfoPopup(int dungeonId)
	{
        // Same order as the reward popup: tutorial call, then activation, then SetData.
        TutorialManager.inst.NextSetpTutorial();
        dungeonInfoPopup.gameObject.SetActive(true);
		dungeonInfoPopup.SetData(dungeonId, OnDungeonButtonClick);
	}

	/// <summary>
	/// Unlike the other two popups, this one makes no TutorialManager call.
	/// </summary>
	public void ShowFriendChoicePopup(int dungeonId)
	{
		friendChoicePopup.gameObject.SetActive(true);
		friendChoicePopup.SetData(dungeonId, OnDungeonButtonClick);
	}

    /// <summary>
    /// The first request for a name creates the object through ObjectFactory and stores it; later
    /// requests return that same object, so no duplicates are made.
    /// </summary>
    GameObject GetBG(string _bgName)
    {
        if(!m_WorldBGList.ContainsKey(_bgName))
        {
            GameObject temp = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.WorldBG, _bgName));
            m_WorldBGList.Add(_bgName, temp);
        }
        return m_WorldBGList[_bgName];
    }

    IEnumerator LoadAreaRoutine(int areaId, int level)
    {
        // Only the user's CurrentDungeons is read, to decide which buttons can be pressed.
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
        bLoadingArea = true;
        this.areaId = areaId;
		
		// The title comes out as "3. name" for area 3; dtArea must contain areaId.
		worldNameText.text = string.Format("{0}. {1}", areaId, Datatable.Inst.dtArea[areaId].name);

		// Levels 1, 2 and 3 choose the easy, normal and hard labels; any other value leaves the
		// button text as it was before.
		if (GameDataManager.inst.m_DifficultyLevel == 1)
        {
            difficultButton.GetComponentInChildren<Text>().text = Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_DIFFICULTY_EASY);
        }
        else if (GameDataManager.inst.m_DifficultyLevel == 2)
        {
            difficultButton.GetComponentInChildren<Text>().text = Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_DIFFICULTY_NORMAL);
        }
        else if (GameDataManager.inst.m_DifficultyLevel == 3)
        {
            difficultButton.GetComponentInChildren<Text>().text = Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_DIFFICULTY_HARD);
        }

        // A fresh list on every load, so buttons from the previous area are dropped.
        dungeonButtons = new List<DungeonButton>();
        bossImage.gameObject.SetActive(false);

        // The old background is hidden first; if the new area uses the same name, GetBG returns
        // the same object and it is switched back on below.
        if (m_CurrentWorldBG != null)
        {
            m_CurrentWorldBG.SetActive(false);
        }
        
        var bgName = Datatable.Inst.dtArea.GetWorldBgName(areaId);
        var bgNameSpriteName = Datatable.Inst.dtArea.GetWorldBgSpriteName(areaId);

        // The atlas is looked up by the sprite name, and the image is then forced to a fixed
        // 1280x740 size.
        Sprite[] sprites = Singleton<ObjectFactory>.Instance.LoadAtlas(Strings.GetResourcePath(Strings.Path.WorldBGSprite, bgNameSpriteName));
        m_WorldImage.sprite = sprites.FindSprite(bgNameSpriteName);
        (m_WorldImage.transform as RectTransform).sizeDelta = new Vector2(1280, 740);

        m_CurrentWorldBG = GetBG(bgName);
        m_CurrentWorldBG.SetActive(true);
        
        // no increases only for buttons that got a dungeon, because the null branch continues
        // before the increment.
        int no = 1;
        // Stays hidden unless one of the rules below calls SetPlayerMarker.
        playerMarker.SetActive(false);

        bool isMaterialPopupEnabel = false;
        foreach (var button in dungeonButtonObjs)
        {
            var dungeon = GameDataManager.GetDungeonByAreaNo(areaId, no, level);
            // The first missing dungeon number ends the layout, so numbers must be contiguous.
            // Buttons past that point are hidden.
            if(dungeon == null)
            {
                button.SetActive(false);
                continue;
            }

            // The table's posX and posY become the button's anchored position.
            button.GetComponent<RectTransform>().anchoredPosition = new Vector2(dungeon.posX, dungeon.posY);
            button.SetActive(true);

            var dungeonButton = button.GetComponent<DungeonButton>();
            // The label reads "area-no", for example "2-5"; BossImageCB lets the button place the
            // shared boss image.
            dungeonButton.SetDungeon(dungeon.uid, string.Format("{0}-{1}", dungeon.area, dungeon.no), BossImageCB);
            dungeonButtons.Add(dungeonButton);
            dungeonButton.OnClick = CheckDungeonPopupType;

			// Before the tutorial is cleared, the marker goes on dungeon 110101 while the step id
			// is below 204 and on 110102 for ids 205 to 905; at exactly 204, or at 906 or later,
			// no marker is placed. After the tutorial is cleared, it follows the last played
			// dungeon.
			if (!TutorialManager.inst.isClearTutorial)
			{
				if (TutorialManager.inst.CurrentTutorialId < 204 && dungeon.uid == 110101)
				{
					SetPlayerMarker(dungeon, dungeonButton);
				}
				else if (TutorialManager.inst.CurrentTutorialId > 204 && TutorialManager.inst.CurrentTutorialId < 906 && dungeon.uid == 110102)
				{
					SetPlayerMarker(dungeon, dungeonButton);
				}
			}
			else
			{
				if (dungeon.uid == GameDataManager.inst.m_LastDungeonId)
				{
					SetPlayerMarker(dungeon, dungeonButton);
				}
			}

            // The material box moves to the button of the dungeon the player was sent to, and is
            // shown only if such a button exists in this area.
            if(dungeon.uid == GameDataManager.inst.m_MoveToDungeonId)
            {
                worldMapMaterialBox.transform.position = dungeonButton.GetMaterialBoxPosition();
                isMaterialPopupEnabel = true;
            }

			SimulationDungeon tDungeon;
			// A button can be pressed only if its uid is in the user's CurrentDungeons.
			if (EditUser.CurrentDungeons.TryGetValue(dungeon.uid, out tDungeon))
            {
                button.GetComponent<Button>().interactable = true;
            }
            else
            {
                button.GetComponent<Button>().interactable = false;
            }

            ++no;
        }

        worldMapMaterialBox.gameObject.SetActive(isMaterialPopupEnabel);

        LoadingObj.SetActive(false);

        // A nonzero pending id opens the friend choice popup once after layout; it is then reset
        // to 0 so later loads don't open it again.
        if(GameDataManager.inst.m_WorldMapPopupDungeonId != 0)
        {
            this.friendChoicePopup.gameObject.SetActive(true);
            this.friendChoicePopup.SetData(GameDataManager.inst.m_WorldMapPopupDungeonId, this.OnDungeonButtonClick);
            GameDataManager.inst.m_WorldMapPopupDungeonId = 0;
        }
        bLoadingArea = false;
        yield return null;
    }

    /// <summary>
    /// Places the marker at the dungeon's table position, turns its Spine actor to the dungeon's
    /// dir value and scales it by WorldMapPlayerSize, then calls DeleteBoss on that dungeon's
    /// button.
    /// </summary>
    private void SetPlayerMarker(_Datatable.Dungeon dungeon, DungeonButton dungeonButton)
    {
        playerMarker.GetComponent<RectTransform>().anchoredPosition = new Vector2(dungeon.posX, dungeon.posY);
        playerMarker.SetActive(true);
        var playerSpineActor = playerMarker.GetComponentInChildren<SpineActor>();
        if(playerSpineActor != null)
        {
            // dir is cast straight to GObject.Direction, so the table value must be a valid
            // member.
            playerSpineActor.LookDirection = (GObject.Direction)(dungeon.dir);
            playerSpineActor.gameObject.transform.localScale = new Vector3(GameSetting.Inst.WorldMapPlayerSize, GameSetting.Inst.WorldMapPlayerSize, 1f);
        }

        dungeonButton.DeleteBoss();
    }

	/// <summary>
	/// Called back by a DungeonButton with a world position. There is only one boss image, so a
	/// later call moves it; each load hides it again.
	/// </summary>
	public void BossImageCB(Vector3 targetPosition)
    {
        bossImage.gameObject.SetActive(true);
        bossImage.gameObject.transform.position = targetPosition;
    }

    public void TouchDifficultButton()
    {
        // Toggles the panel based on whether it is currently active and enabled.
        worldMapDifficultPanel.gameObject.SetActive(!worldMapDifficultPanel.isActiveAndEnabled);
    }

    public void UpdateAtelierQuickLink()
    {
        // The count is refreshed only while the box is shown; when hidden it is refreshed by its
        // own OnEnable.
        if(worldMapMaterialBox.isActiveAndEnabled)
        {
            worldMapMaterialBox.UpdateMaterialCount();
        }
    }

	void Update()
	{

	}
}
