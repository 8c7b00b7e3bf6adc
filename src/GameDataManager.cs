using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// What the screens hand to each other across scene loads: the items marked new, the scene
/// history for the back button, the open popups, the letter box, the last dungeon and the targets
/// that the world map, the atelier and the quests pass on.
/// </summary>
public class GameDataManager
{
    static GameDataManager _inst = new GameDataManager();

    public static GameDataManager inst
    {
        get { return _inst; }
    }

    #region new marks
    public List<int> equipNewList = new List<int>();
    public List<int> materialNewList = new List<int>();
    public List<int> recipeNewList = new List<int>();
    public List<int> useItemNewList = new List<int>();
    public List<int> newFellowList = new List<int>();

    public bool isNewPostal;
    public bool isNewMission;
    public bool isNewAchievement;

    public void AddEquipNewList(int id) { AddNew(equipNewList, id); }
    public void AddMaterialNewList(int id) { AddNew(materialNewList, id); }
    public void AddRecipeNewList(int id) { AddNew(recipeNewList, id); }
    public void AddUseItemNewList(int id) { AddNew(useItemNewList, id); }

    static void AddNew(List<int> list, int id)
    {
        if (!list.Contains(id))
            list.Add(id);
    }

    /// <summary>
    /// Clears the new marks of the lists the player has seen; with no arguments, all of them.
    /// </summary>
    public void InitNewList(bool useItem = true, bool material = true, bool equip = true, bool recipe = true)
    {
        if (useItem) useItemNewList.Clear();
        if (material) materialNewList.Clear();
        if (equip) equipNewList.Clear();
        if (recipe) recipeNewList.Clear();
    }
    #endregion

    #region scenes and popups
    public List<string> m_BackSceneList = new List<string>();
    public List<_UI> m_PopupList = new List<_UI>();
    public List<NoticeAlertInfo> m_NoticeLogs = new List<NoticeAlertInfo>();
    public LetterBox letterBox;
    public AchievementSceneType m_AchievementSceneType = AchievementSceneType.Achivement;
    public bool isDormPVPParty;
    public bool isCheckedLogin;
    public bool isUseNetwork;
    public bool isRunSubTutorial;

    /// <summary>
    /// The back key: closes the front popup; else goes back a scene (the history, else Home);
    /// at Home or Title it asks whether to quit.
    /// </summary>
    public void DefaultBackButtonCB()
    {
        if (m_PopupList.Count > 0)
        {
            // The front popup leaves the list, as its close button takes it off (the mailbox's and the shop's Hide keep it).
            _UI front = m_PopupList[m_PopupList.Count - 1];
            m_PopupList.RemoveAt(m_PopupList.Count - 1);
            front.Hide();
            return;
        }

        string scene = SceneManager.GetActiveScene().name;
        if (scene == "Home" || scene == "Title")
        {
            AlertManager.inst.ShowAlertView(TextConst.COMMON_POPUP_QUIT_TITLE, TextConst.COMMON_POPUP_QUIT_TEXT,
                new TextConst[] { TextConst.COMMON_POPUP_QUIT_BUTTON, TextConst.COMMON_POPUP_CANCEL }, false,
                (view, button) => Application.Quit());
        }
        else if (m_BackSceneList.Count > 0)
        {
            string back = m_BackSceneList[m_BackSceneList.Count - 1];
            m_BackSceneList.RemoveAt(m_BackSceneList.Count - 1);
            Singleton<GameSceneManager>.Instance.LoadSceneLevel(back);
        }
        else
        {
            Singleton<GameSceneManager>.Instance.GoHome();
        }
    }
    #endregion

    /// <summary>
    /// After a login's user data arrives: the tutorial takes the user's step, the quest manager
    /// starts, and the world map opens on the user's last dungeon.
    /// </summary>
    public void InitManagerInit()
    {
        TutorialManager.inst.Init();
        if (QuestManager.inst == null)
            new GameObject("QuestManager", typeof(QuestManager));
        SetLastDungeon();
    }

    #region world map
    public int m_AreaID = 1;
    public int m_DifficultyLevel = 1;
    public int m_LastDungeonId;
    public int m_WorldMapPopupDungeonId;
    public int m_MoveFromDungoenId;

    // Set by the atelier, the library and the quests before they send the player to the world map.
    public int m_MoveToDungeonId;
    public bool isMaterialToWorld;
    public int m_TargetMaterialId;
    public int m_MaterialReaminCount;
    public int m_TargetCraftRecipeId;
    public int m_TargetStrengthenEquipId;
    public int m_TargetEnhanceEquipId;

    public Action<bool> changeRepeatDungeonFlagDelegate;

    public int areaMin
    {
        get { return 1; }
    }

    public int areaMax
    {
        get { return Datatable.Inst.dtArea.GetLastArea(); }
    }

    /// <summary>
    /// The dungeon the user reached last (hard before normal before easy), else the first one.
    /// </summary>
    public void SetLastDungeon()
    {
        SimulationDungeon last = LDHandler.Inst.m_PlayUser.FindLastDungeon();
        m_LastDungeonId = last != null ? last.id : Datatable.Inst.dtDungeon.GetFirstDungeon().uid;
    }

    /// <summary>
    /// A material to gather: the world map opens on the dungeon that drops it and counts it
    /// against remainCount; the recipe waits in the atelier.
    /// </summary>
    public void SetMaterialToWorld(int level, int area, int dungeonId, int materialId, int remainCount, int recipeId)
    {
        m_DifficultyLevel = level;
        m_AreaID = area;
        m_LastDungeonId = m_MoveToDungeonId = dungeonId;
        m_TargetMaterialId = materialId;
        m_MaterialReaminCount = remainCount;
        m_TargetCraftRecipeId = recipeId;
        isMaterialToWorld = true;
    }

    public void SetRecipeToWorld(int dungeonId, int recipeId)
    {
        m_LastDungeonId = m_MoveToDungeonId = dungeonId;
        m_TargetCraftRecipeId = recipeId;
        isMaterialToWorld = false;
    }

    public void SetQuestToWorld(int dungeonId)
    {
        m_LastDungeonId = m_MoveToDungeonId = dungeonId;
        isMaterialToWorld = false;
    }

    /// <summary>
    /// Drops the target that was handed to the world map.
    /// </summary>
    public void SetDefaultFindToWorld()
    {
        m_MoveToDungeonId = 0;
        isMaterialToWorld = false;
        m_TargetMaterialId = 0;
        m_MaterialReaminCount = 0;
        m_TargetCraftRecipeId = 0;
    }

    /// <summary>
    /// Repeating stops: every listener but the caller hears false.
    /// </summary>
    public void SetNoRepeatDungeon(Action<bool> caller)
    {
        changeRepeatDungeonFlagDelegate -= caller;
        if (changeRepeatDungeonFlagDelegate != null)
            changeRepeatDungeonFlagDelegate(false);
    }

    public static _Datatable.Dungeon GetDungeonByAreaNo(int area, int no, int level)
    {
        foreach (_Datatable.Dungeon dungeon in Datatable.Inst.dtDungeon.Values)
        {
            if (dungeon.mode == 1 && dungeon.area == area && dungeon.no == no && dungeon.level == level)
                return dungeon;
        }
        return null;
    }
    #endregion
}
