/*
 * Runs a linear tutorial that spans several scenes, as a numbered sequence of step ids grouped by
 * hundreds (101–106, 201–204, up to 1201–1208), and turns each id into UI work in the Home, world
 * map, board, battle, dorm and atelier scenes. The current id comes from the saved user data at
 * construction or Init, with 0 read as 100. NextSetpTutorial advances the id and NextTutorialCB
 * acts on it: it either plays a story and then steps again by itself, or shows a guide panel and
 * waits. Scene code releases those waits through the evt_ methods, whose coroutines step the
 * tutorial and yield until the callback they pass along fires. SaveTutorial reports progress to
 * the server, and once the id reaches EndTutorialId, NextSetpTutorial and the evt_ methods return
 * without acting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : Singleton<TutorialManager> {
    /// <summary>
    /// Names each guide panel that SetTutorialPanelActivity can show or hide. Each value maps to
    /// one GameObject field on the logic object of the Home, world, board, battle, dorm or atelier
    /// scene.
    /// </summary>
    public enum TutorialPanelState {
        HomeGate,
        HomeDorm,
        HomeAteriler,
        WorldMap1_1,
        WorldMap1_2,
        WorldMapDungeonInfo,
        WorldMapFriendChoice,
        WorldMapGoHome,
        BoardDice,
        BoardMove1,
        BoardMove2,
        BoardGoHome,
        BoardGoWorldMap,
        BoardDontTouchPanel,
        BattleSkillNotClick,
        BattleSkillClick,
        BattleChangePosition1,
        BattleChangePosition2,
        DormPartyJoin,
        DormPartyPosition,
        DormGoHome,
        DormCharacterEdit,
        DormEquipWeapon,
        DormEquipedConfirm,
        DormCloseCharterEdit,
        AterilerStrengthenTap,
        AterilerEnchantTap,
        AterilerChoiceRecipe,
        AterilerRightEquip,
        AterilerSelectGem,
        AterilerMake,
        AterilerMakeConfirm,
        AterilerMakeDoneConfirm,
        AterilerEnachantDoneConfirm,
        AterilerGoHome,
    }

    /// <summary>
    /// Step ids in order, with one inner list per hundred. The list at index k holds ids from
    /// (k+1)*100+1 upward, so id 305 belongs to index 2. NextSetpTutorial detects the end of a
    /// group by finding that the incremented id is not in the current list. InitTutorialIds builds
    /// the table once.
    /// </summary>
    private List<List<int>> _tutorialIds;

    /// <summary>
    /// 100 is the state before the first step. Its group index is 0, and a single step moves it to
    /// 101.
    /// </summary>
    private int _currentTutorialId = 100;
    /// <summary>
    /// Index into _tutorialIds for the current id. The CurrentTutorialId setter and
    /// NextSetpTutorial each update it together with _currentTutorialId; the two must stay in step,
    /// or the membership check tests the wrong group.
    /// </summary>
    private int _currentTutotialMainID;
    /// <summary>
    /// Holds a callback across several steps. It is stored at 401, 404 and 408 and invoked at 403,
    /// at 407 and when story 9 closes, so a coroutine waiting from one step is released at a later
    /// one.
    /// </summary>
    private Action _tempCB;

    /// <summary>
    /// Any id at or above this value counts as finished. It is also the sequence sent to the server
    /// when step 1208 is saved, and the id stored once that save succeeds.
    /// </summary>
    public int EndTutorialId = 9999;

    /// <summary>
    /// Counts evt_OneturnEnd calls made while the tutorial is unfinished. Nothing here resets it,
    /// so it keeps counting from every battle turn since the object was created.
    /// </summary>
    private int turnCount;

    /// <summary>
    /// Builds the step table before setting the id, so NextSetpTutorial always has groups to look
    /// in. A saved TutorialSeq of 0 starts the tutorial at 100.
    /// </summary>
    public TutorialManager() {
        InitTutorialIds();
        CurrentTutorialId = LDHandler.Inst.m_PlayUser.TutorialSeq != 0 ? LDHandler.Inst.m_PlayUser.TutorialSeq : 100;
    }

    public static TutorialManager inst {
        get { return Singleton<TutorialManager>.Instance; }
    }

    /// <summary>
    /// Reads the saved sequence the same way the constructor does. Calling it after LDHandler's
    /// user record changes brings the current id and its group index in line with that record.
    /// </summary>
    public void Init() {
        CurrentTutorialId = LDHandler.Inst.m_PlayUser.TutorialSeq != 0 ? LDHandler.Inst.m_PlayUser.TutorialSeq : 100;
    }

    public bool isClearTutorial {
        // True once the id reaches EndTutorialId. Step 1208 stays unfinished until its alert's
        // save succeeds and the id is set to the end value.
        get { return _currentTutorialId >= EndTutorialId; }
    }

    public int CurrentTutorialId {
        get { return _currentTutorialId; }
        // Derives the group index by integer division: 305 / 100 - 1 = 2, and 1127 / 100 - 1 = 10.
        // EndTutorialId (9999) gives 98, which is past the table, but NextSetpTutorial returns
        // before indexing once the tutorial is clear.
        set {
            _currentTutotialMainID = value / 100 - 1;
            _currentTutorialId = value;
        }
    }

    /// <summary>
    /// Advances one step and runs that step's action. cb is handed to NextTutorialCB, and the case
    /// reached there decides whether cb is called, and when.
    /// </summary>
    public void NextSetpTutorial(Action cb = null) {
        if (isClearTutorial) {
            return;
        }
        
        
        // Increments the id in place. If the result is not in the current group, the next group's
        // first id is used instead. Example: at 106, 107 is not in the first list, so the group
        // index becomes 1 and the id becomes 201.
        _currentTutorialId++;
        if (!_tutorialIds[_currentTutotialMainID].Contains(_currentTutorialId)) {
            // On the last group nothing is dispatched and cb is not called, but the id keeps its
            // increment. From 1208, the id becomes 1209 and the group index stays at 11.
            if (_tutorialIds.Count - 1 > _currentTutotialMainID) {
                _currentTutotialMainID++;
                _currentTutorialId = _tutorialIds[_currentTutotialMainID][0];
            }
            else {
                Debug.LogWarning("tutorial Id max");
                return;
            }
        }
        NextTutorialCB(cb);
    }

    /// <summary>
    /// Later calls return early because the table already exists. The lists must be added in the
    /// order of their hundreds, because the setter finds a group by computing id / 100 - 1, not by
    /// searching.
    /// </summary>
    private void InitTutorialIds() {
        if (_tutorialIds != null)
            return;

        _tutorialIds = new List<List<int>>();
        _tutorialIds.Add(new List<int> {101, 102, 103, 104, 105, 106});
        _tutorialIds.Add(new List<int> {201, 202, 203, 204});
        _tutorialIds.Add(new List<int> {301, 302, 303, 304, 305, 306, 307, 308, 309, 310, 311, 312, 313});
        _tutorialIds.Add(new List<int> {401, 402, 403, 404, 405, 406, 407, 408});    // 4
        _tutorialIds.Add(new List<int> {501, 502});       // 5
        _tutorialIds.Add(new List<int> {601, 602});       // 6
        _tutorialIds.Add(new List<int> {701, 702, 703, 704});       // 7
        _tutorialIds.Add(new List<int> {801, 802});       // 8
        _tutorialIds.Add(new List<int> {901, 902, 903, 904, 905, 906});       // 9
        _tutorialIds.Add(new List<int> {1001, 1002});       // 10
        _tutorialIds.Add(new List<int> {1101, 1102, 1103, 1104, 1105, 1106, 1107, 1108, 1109, 1110, 1111, 1112, 1113, 1114, 1115, 1116, 1117, 1118, 1119, 1120, 1121, 1122, 1123, 1124, 1125, 1126, 1127});   // 11
        _tutorialIds.Add(new List<int> {1201, 1202, 1203, 1204, 1205, 1206, 1207, 1208});   // 12
    }

    /// <summary>
    /// The id from which Home goes on: a step of a group played in another scene (a saved step, or
    /// one left by walking home) goes back to the step before the Home panel that leads there
    /// (the gate, the dorm or the atelier panel), so Home shows that panel again.
    /// </summary>
    public int HomeResumeId() {
        // Example: a saved 404, a battle step, falls in the first range and gives 105. Set through
        // CurrentTutorialId, 105 has group index 0, so the next step is 106, which shows the gate
        // panel. The upper bounds are exclusive, so 502, 704, 1002, 1127 and 1207 come back
        // unchanged, as does any id outside every range.
        int id = _currentTutorialId;
        if (id >= 106 && id < 502) return 105;
        if (id >= 602 && id < 704) return 601;
        if (id >= 802 && id < 1002) return 801;
        // 1100 is not in the table, but its group index is 10, so one step from it lands on 1101,
        // the atelier panel on Home.
        if (id >= 1101 && id < 1127) return 1100;
        if (id >= 1202 && id < 1207) return 1201;
        return id;
    }

    /// <summary>
    /// Maps the current id to its action. Story cases call cb when the story closes and then step
    /// again with no callback. A chain of stories and steps therefore runs until it reaches an id
    /// that only changes panels. Those panel cases leave cb uncalled and wait for scene code to
    /// step again.
    /// </summary>
    private void NextTutorialCB(Action cb = null) {
        Debug.LogWarning("_currentTutorialId : " + _currentTutorialId);
        switch (_currentTutorialId) {
            case 101:
                // Stories 1 to 3 play back to back. 101 ends by stepping to 102, which steps at
                // once to 103 and drops the callback it was given.
                TutorialStory.ShowTutorialStory(HomeLogic.mThis, 1, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 102:
                NextSetpTutorial();
                break;
            case 103:
                TutorialStory.ShowTutorialStory(HomeLogic.mThis, 2, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 104:
                // The chain stops at 104: only the popup is shown, and no step is taken here.
                HomeLogic.mThis.tutorialRegistPopup.gameObject.SetActive(true);
                break;
            case 105:
                TutorialStory.ShowTutorialStory(HomeLogic.mThis, 3, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 106:
                // 106 ends the first group, so the next step moves to 201 on the world map.
                SetTutorialPanelActivity(TutorialPanelState.HomeGate, true);
                break;
            case 201:
                // Steps 201 to 204 each hide the previous world map panel and show the next. 204
                // hides the last one and shows nothing, and evt_BoardStart is what steps from 204.
                SetTutorialPanelActivity(TutorialPanelState.WorldMap1_1, true);
                break;
            case 202:
                SetTutorialPanelActivity(TutorialPanelState.WorldMap1_1, false);
                SetTutorialPanelActivity(TutorialPanelState.WorldMapDungeonInfo, true);
                break;
            case 203:
                SetTutorialPanelActivity(TutorialPanelState.WorldMapDungeonInfo, false);
                SetTutorialPanelActivity(TutorialPanelState.WorldMapFriendChoice, true);
                break;
            case 204:
                SetTutorialPanelActivity(TutorialPanelState.WorldMapFriendChoice, false);
                break;
            case 301:
                // Reached from 204 through evt_BoardStart. Calling cb when story 4 closes releases
                // that coroutine, and the follow-up step shows the dice panel at 302.
                TutorialStory.ShowTutorialStory(BoardLogic.mThis, 4, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 302:
                SetTutorialPanelActivity(TutorialPanelState.BoardDice, true);
                break;
            case 303:
                SetTutorialPanelActivity(TutorialPanelState.BoardDice, false);
                // Steps 303 to 305 swap the dice panel with the no-touch panel and back, then
                // replace the dice panel with the first move panel.
                SetTutorialPanelActivity(TutorialPanelState.BoardDontTouchPanel, true);
                break;
            case 304:
                SetTutorialPanelActivity(TutorialPanelState.BoardDontTouchPanel, false);
                SetTutorialPanelActivity(TutorialPanelState.BoardDice, true);
                break;
            case 305:
                SetTutorialPanelActivity(TutorialPanelState.BoardDice, false);
                SetTutorialPanelActivity(TutorialPanelState.BoardMove1, true);
                break;
            case 306:
                // 306 hides the move panel and shows nothing. It is one of the ids evt_BoardStart
                // acts on, and stepping from it reaches 307, which plays story 5 and calls that
                // coroutine's callback.
                SetTutorialPanelActivity(TutorialPanelState.BoardMove1, false);
                break;
            case 307:
                SetTutorialPanelActivity(TutorialPanelState.BoardMove1, false);
                TutorialStory.ShowTutorialStory(BoardLogic.mThis, 5, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 308:
                // 308 to 310 repeat the dice and no-touch swap of 302 to 304 for a second roll.
                SetTutorialPanelActivity(TutorialPanelState.BoardDice, true);
                break;
            case 309:
                SetTutorialPanelActivity(TutorialPanelState.BoardDice, false);
                SetTutorialPanelActivity(TutorialPanelState.BoardDontTouchPanel, true);
                break;
            case 310:
                SetTutorialPanelActivity(TutorialPanelState.BoardDontTouchPanel, false);
                SetTutorialPanelActivity(TutorialPanelState.BoardDice, true);
                break;
            case 311:
                SetTutorialPanelActivity(TutorialPanelState.BoardMove2, false);
                TutorialStory.ShowTutorialStory(BoardLogic.mThis, 6, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 312:
                SetTutorialPanelActivity(TutorialPanelState.BoardDice, false);
                SetTutorialPanelActivity(TutorialPanelState.BoardMove2, true);
                break;
            case 313:
                SetTutorialPanelActivity(TutorialPanelState.BoardMove2, false);
                break;
            case 401:
                // Story 7 steps by itself with no callback, so cb is kept in _tempCB and released
                // only at 403, after both skill panels have run. The no-skill panel is raised in
                // the same call.
                TutorialStory.ShowTutorialStory(BattleLogic.mThis, 7, false, null, () => {
                    NextSetpTutorial();
                });
                _tempCB = cb;
                SetTutorialPanelActivity(TutorialPanelState.BattleSkillNotClick, true);
                break;
            case 402:
                SetTutorialPanelActivity(TutorialPanelState.BattleSkillNotClick, false);
                SetTutorialPanelActivity(TutorialPanelState.BattleSkillClick, true);
                break;
            case 403:
                SetTutorialPanelActivity(TutorialPanelState.BattleSkillClick, false);
                SetTutorialPanelActivity(TutorialPanelState.BattleSkillNotClick, true);
                // Releases the callback stored at 401.
                if (_tempCB != null)
                    _tempCB();
                break;
            case 404:
                // Reached from 403 through evt_SkillEnd. That coroutine's callback is stored here
                // and released only at 407, so the coroutine waits through the whole
                // position-change part.
                _tempCB = cb;
                TutorialStory.ShowTutorialStory(BattleLogic.mThis, 8, false, null, () => {
                    NextSetpTutorial();
                });
                SetTutorialPanelActivity(TutorialPanelState.BattleSkillNotClick, false);
                break;
            case 405:
                // Sets both ground touch objects, indices 0 and 1, to white before the first
                // position-change panel is shown.
                BattleLogic.mThis.SetGroundTouchObjectsColor(0, Color.white);
                BattleLogic.mThis.SetGroundTouchObjectsColor(1, Color.white);
                SetTutorialPanelActivity(TutorialPanelState.BattleChangePosition1, true);
                break;
            case 406:
                SetTutorialPanelActivity(TutorialPanelState.BattleChangePosition1, false);
                SetTutorialPanelActivity(TutorialPanelState.BattleChangePosition2, true);
                break;
            case 407:
                SetTutorialPanelActivity(TutorialPanelState.BattleChangePosition2, false);
                // Releases the callback stored at 404.
                if (_tempCB != null)
                    _tempCB();
                break;
            case 408:
                // Reached from 407 through evt_ChangePosition. Its callback runs when story 9
                // closes, and no step is taken here, so 501 is reached only by another call to
                // NextSetpTutorial.
                _tempCB = cb;
                TutorialStory.ShowTutorialStory(BattleLogic.mThis, 9, false, null, () => {
                    if (_tempCB != null)
                        _tempCB();
                });
                break;
            case 501:
                TutorialStory.ShowTutorialStory(BattleLogic.mThis, 10, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 502:
                SetTutorialPanelActivity(TutorialPanelState.BoardGoHome, true);
                break;
            case 601:
                // 601 and 602 run on Home: story 11, then the dorm panel. HomeResumeId sends ids
                // from 602 up to 703 back to 601 so this pair can run again.
                TutorialStory.ShowTutorialStory(HomeLogic.mThis, 11, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 602:
                SetTutorialPanelActivity(TutorialPanelState.HomeDorm, true);
                break;
            case 701:
                // 701 to 704 run in the dorm. 704 swaps the party position panel for the go-home
                // panel.
                TutorialStory.ShowTutorialStory(DormLogic.mThis, 12, false, null, () => {
                    if (cb != null) cb();
                    NextSetpTutorial();
                });
                break;
            case 702:
                SetTutorialPanelActivity(TutorialPanelState.DormPartyJoin, true);
                break;
            case 703:
                SetTutorialPanelActivity(TutorialPanelState.DormPartyJoin, false);
                SetTutorialPanelActivity(TutorialPanelState.DormPartyPosition, true);
                break;
            case 704:
                SetTutorialPanelActivity(TutorialPanelState.DormPartyPosition, false);
                SetTutorialPanelActivity(TutorialPanelState.DormGoHome, true);
                break;
            case 801:
                // 801 and 802 run on Home: story 13, then the gate panel again, this time leading
                // to the second dungeon at 901.
                TutorialStory.ShowTutorialStory(HomeLogic.mThis, 13, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 802:
                SetTutorialPanelActivity(TutorialPanelState.HomeGate, true);
                break;
            case 901:
                SetTutorialPanelActivity(TutorialPanelState.WorldMap1_2, true);
                break;
            case 902:
                SetTutorialPanelActivity(TutorialPanelState.WorldMap1_2, false);
                SetTutorialPanelActivity(TutorialPanelState.WorldMapDungeonInfo, true);
                break;
            case 903:
                SetTutorialPanelActivity(TutorialPanelState.WorldMapDungeonInfo, false);
                SetTutorialPanelActivity(TutorialPanelState.WorldMapFriendChoice, true);
                break;
            case 904:
                SetTutorialPanelActivity(TutorialPanelState.WorldMapFriendChoice, false);
                break;
            case 905:
                // Reached from 904 through evt_BoardStart. cb releases that coroutine, but no step
                // follows, so 906 needs another call to NextSetpTutorial.
                TutorialStory.ShowTutorialStory(BoardLogic.mThis, 14, false, null, () => {
                    if (cb != null) cb();
                });
                break;
            case 906:
                SetTutorialPanelActivity(TutorialPanelState.BoardGoWorldMap, true);
                break;
            case 1001:
                TutorialStory.ShowTutorialStory(WorldLogic.mThis, 15, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 1002:
                SetTutorialPanelActivity(TutorialPanelState.WorldMapGoHome, true);
                break;
            case 1101:
                // 1101 shows the atelier panel in the Home scene; the atelier steps that follow
                // run on AtelierLogic.
                SetTutorialPanelActivity(TutorialPanelState.HomeAteriler, true);
                break;
            case 1102:
                TutorialStory.ShowTutorialStory(AtelierLogic.mThis, 16, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 1103:
                SetTutorialPanelActivity(TutorialPanelState.AterilerChoiceRecipe, true);
                break;
            case 1104:
                SetTutorialPanelActivity(TutorialPanelState.AterilerChoiceRecipe, false);
                SetTutorialPanelActivity(TutorialPanelState.AterilerMake, true);
                break;
            case 1105:
                SetTutorialPanelActivity(TutorialPanelState.AterilerMake, false);
                SetTutorialPanelActivity(TutorialPanelState.AterilerMakeConfirm, true);
                break;
            case 1106:
                // 1106 hides the confirm panel and shows nothing. CheckTutorialExit sets the id to
                // 1107 directly, which runs no case, so a step from there goes straight to 1108.
                SetTutorialPanelActivity(TutorialPanelState.AterilerMakeConfirm, false);
                break;
            case 1107:
                SetTutorialPanelActivity(TutorialPanelState.AterilerMakeConfirm, false);
                SetTutorialPanelActivity(TutorialPanelState.AterilerMakeDoneConfirm, true);
                break;
            case 1108:
                SetTutorialPanelActivity(TutorialPanelState.AterilerMakeDoneConfirm, false);
                TutorialStory.ShowTutorialStory(AtelierLogic.mThis, 17, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 1109:
                // From 1109 the strengthen pass repeats the recipe, make and confirm panels with
                // an equipment choice in between. 1118 starts the enchant pass, which adds a gem
                // choice.
                SetTutorialPanelActivity(TutorialPanelState.AterilerStrengthenTap, true);
                break;
            case 1110:
                SetTutorialPanelActivity(TutorialPanelState.AterilerStrengthenTap, false);
                SetTutorialPanelActivity(TutorialPanelState.AterilerChoiceRecipe, true);
                break;
            case 1111:
                SetTutorialPanelActivity(TutorialPanelState.AterilerChoiceRecipe, false);
                SetTutorialPanelActivity(TutorialPanelState.AterilerRightEquip, true);
                break;
            case 1112:
                SetTutorialPanelActivity(TutorialPanelState.AterilerRightEquip, false);
                SetTutorialPanelActivity(TutorialPanelState.AterilerChoiceRecipe, true);
                break;
            case 1113:
                SetTutorialPanelActivity(TutorialPanelState.AterilerChoiceRecipe, false);
                SetTutorialPanelActivity(TutorialPanelState.AterilerMake, true);
                break;
            case 1114:
                SetTutorialPanelActivity(TutorialPanelState.AterilerMake, false);
                SetTutorialPanelActivity(TutorialPanelState.AterilerMakeConfirm, true);
                break;
            case 1115:
                SetTutorialPanelActivity(TutorialPanelState.AterilerMakeConfirm, false);
                break;
            case 1116:
                SetTutorialPanelActivity(TutorialPanelState.AterilerMakeDoneConfirm, true);
                break;
            case 1117:
                SetTutorialPanelActivity(TutorialPanelState.AterilerMakeDoneConfirm, false);
                TutorialStory.ShowTutorialStory(AtelierLogic.mThis, 18, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 1118:
                SetTutorialPanelActivity(TutorialPanelState.AterilerEnchantTap, true);
                break;
            case 1119:
                SetTutorialPanelActivity(TutorialPanelState.AterilerEnchantTap, false);
                SetTutorialPanelActivity(TutorialPanelState.AterilerChoiceRecipe, true);
                break;
            case 1120:
                SetTutorialPanelActivity(TutorialPanelState.AterilerChoiceRecipe, false);
                SetTutorialPanelActivity(TutorialPanelState.AterilerRightEquip, true);
                break;
            case 1121:
                SetTutorialPanelActivity(TutorialPanelState.AterilerRightEquip, false);
                SetTutorialPanelActivity(TutorialPanelState.AterilerSelectGem, true);
                break;
            case 1122:
                SetTutorialPanelActivity(TutorialPanelState.AterilerSelectGem, false);
                SetTutorialPanelActivity(TutorialPanelState.AterilerMake, true);
                break;
            case 1123:
                SetTutorialPanelActivity(TutorialPanelState.AterilerMake, false);
                SetTutorialPanelActivity(TutorialPanelState.AterilerMakeConfirm, true);
                break;
            case 1124:
                SetTutorialPanelActivity(TutorialPanelState.AterilerMakeConfirm, false);
                break;
            case 1125:
                SetTutorialPanelActivity(TutorialPanelState.AterilerEnachantDoneConfirm, true);
                break;
            case 1126:
                SetTutorialPanelActivity(TutorialPanelState.AterilerEnachantDoneConfirm, false);
                // Unlike the other story cases, 1126 never calls cb; it only steps to 1127.
                TutorialStory.ShowTutorialStory(AtelierLogic.mThis, 19, false, null, () => NextSetpTutorial());
                break;
            case 1127:
                // 1127 shows the atelier's go-home panel. HomeResumeId leaves 1127 as it is, while
                // ids 1101 to 1126 resume at 1100.
                SetTutorialPanelActivity(TutorialPanelState.AterilerGoHome, true);
                break;
            case 1201:
                // The last group starts on Home with story 20, then the dorm panel at 1202, then
                // character edit and weapon equip inside the dorm.
                TutorialStory.ShowTutorialStory(HomeLogic.mThis, 20, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 1202:
                SetTutorialPanelActivity(TutorialPanelState.HomeDorm, true);
                break;
            case 1203:
                SetTutorialPanelActivity(TutorialPanelState.DormCharacterEdit, true);
                break;
            case 1204:
                SetTutorialPanelActivity(TutorialPanelState.DormCharacterEdit, false);
                SetTutorialPanelActivity(TutorialPanelState.DormEquipWeapon, true);
                break;
            case 1205:
                SetTutorialPanelActivity(TutorialPanelState.DormEquipWeapon, false);
                TutorialStory.ShowTutorialStory(DormLogic.mThis, 21, false, null, () => {
                    if (cb != null)
                        cb();
                    NextSetpTutorial();
                });
                break;
            case 1206:
                SetTutorialPanelActivity(TutorialPanelState.DormCloseCharterEdit, true);
                break;
            case 1207:
                SetTutorialPanelActivity(TutorialPanelState.DormCloseCharterEdit, false);
                SetTutorialPanelActivity(TutorialPanelState.DormGoHome, true);
                break;
            case 1208:
                // The last step. The alert's button saves first, and only the save's success
                // callback sets the id to EndTutorialId and rebuilds Home's UI. A failed request
                // leaves the id at 1208.
                AlertManager.inst.ShowAlertView(
                    Datatable.Inst.dtUIText.GetML(TextConst.TUTORIAL_END_TITLE),
                    Datatable.Inst.dtUIText.GetML(TextConst.TUTORIAL_END_TEXT),
                    new String[] { "ok" }, false, (obj, btn) => {
                        SaveTutorial(() => {
                            CurrentTutorialId = EndTutorialId;
                            HomeLogic.mThis.InitUI();
                        });
                    });
                break;
        }
    }

    /// <summary>
    /// Acts only on ids 9011 and 9021, which belong to no group in the table. After story 300 on
    /// Home, it shows the atelier panel again and sets the id to 1107 or 1116. Setting the id runs
    /// no case, so the next step lands on 1108 or 1117.
    /// </summary>
    public void CheckTutorialExit() {
        if (isClearTutorial) return;
        Debug.LogWarning(_currentTutorialId);
        switch (_currentTutorialId) {
            case 9011:
                TutorialStory.ShowTutorialStory(HomeLogic.mThis, 300, false, null, () => {
                    HomeLogic.mThis.atelierTutorialPanel.SetActive(true);
                    CurrentTutorialId = 1107;
                });
                break;
            case 9021:
                TutorialStory.ShowTutorialStory(HomeLogic.mThis, 300, false, null, () => {
                    HomeLogic.mThis.atelierTutorialPanel.SetActive(true);
                    CurrentTutorialId = 1116;
                });
                break;
        }
    }

    /// <summary>
    /// Shows or hides one panel by reaching into the owning scene's static mThis, so that scene's
    /// logic object must be set whenever the state is used. Some board, battle and dorm panels are
    /// first moved to the last sibling, which in Unity UI draws them above the other children of
    /// their parent.
    /// </summary>
    private void SetTutorialPanelActivity(TutorialPanelState state, bool isActivity) {
        switch (state) {
            case TutorialPanelState.HomeGate:
                HomeLogic.mThis.gateTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.HomeDorm:
                HomeLogic.mThis.dormTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.HomeAteriler:
                HomeLogic.mThis.atelierTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.WorldMap1_1:
                WorldLogic.mThis.dungeon1_1TutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.WorldMap1_2:
                WorldLogic.mThis.dungeon1_2TutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.WorldMapDungeonInfo:
                WorldLogic.mThis.dungeonInfoTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.WorldMapFriendChoice:
                WorldLogic.mThis.friendChoiceTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.WorldMapGoHome:
                WorldLogic.mThis.homeTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.BoardDice:
                BoardLogic.mThis.diceTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.BoardMove1:
                BoardLogic.mThis.move1TutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.BoardMove2:
                BoardLogic.mThis.move2TutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.BoardGoHome:
                BoardLogic.mThis.homeTutorialPanel.transform.SetAsLastSibling();
                BoardLogic.mThis.homeTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.BoardGoWorldMap:
                BoardLogic.mThis.worldMapTutorialPanel.transform.SetAsLastSibling();
                BoardLogic.mThis.worldMapTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.BoardDontTouchPanel:
                BoardLogic.mThis.dontTouchPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.BattleSkillNotClick:
                BattleLogic.mThis.noSkillTutorialPanel.transform.SetAsLastSibling();
                BattleLogic.mThis.noSkillTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.BattleSkillClick:
                BattleLogic.mThis.selectSkillTutorialPanel.transform.SetAsLastSibling();
                BattleLogic.mThis.selectSkillTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.BattleChangePosition1:
                BattleLogic.mThis.changePositionTutorialPanel1.transform.SetAsLastSibling();
                BattleLogic.mThis.changePositionTutorialPanel1.SetActive(isActivity);
                break;
            case TutorialPanelState.BattleChangePosition2:
                BattleLogic.mThis.changePositionTutorialPanel2.transform.SetAsLastSibling();
                BattleLogic.mThis.changePositionTutorialPanel2.SetActive(isActivity);
                break;
            case TutorialPanelState.DormPartyJoin:
                DormLogic.mThis.partyJoinTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.DormPartyPosition:
                DormLogic.mThis.partyPositionTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.DormEquipedConfirm:
                DormLogic.mThis.equipedConfirmTutorialPanel.transform.SetAsLastSibling();
                DormLogic.mThis.equipedConfirmTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.DormGoHome:
                DormLogic.mThis.homeButtonTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.DormCharacterEdit:
                DormLogic.mThis.CharacterEditTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.DormEquipWeapon:
                DormLogic.mThis.equipWeaponTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.DormCloseCharterEdit:
                DormLogic.mThis.CloseCharacterTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.AterilerStrengthenTap:
                AtelierLogic.mThis.strengthenTapTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.AterilerEnchantTap:
                AtelierLogic.mThis.enchantTapTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.AterilerChoiceRecipe:
                AtelierLogic.mThis.choiceRecipeTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.AterilerRightEquip:
                AtelierLogic.mThis.RightEquipTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.AterilerSelectGem:
                AtelierLogic.mThis.SelectGemlTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.AterilerMake:
                AtelierLogic.mThis.MakeButtonTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.AterilerMakeConfirm:
                AtelierLogic.mThis.MakeConfirmTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.AterilerMakeDoneConfirm:
                AtelierLogic.mThis.MakeDoneConfirmTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.AterilerEnachantDoneConfirm:
                AtelierLogic.mThis.EnchantDoneConfirmTutorialPanel.SetActive(isActivity);
                break;
            case TutorialPanelState.AterilerGoHome:
                AtelierLogic.mThis.GoHomeTutorialPanel.SetActive(isActivity);
                break;
        }
    }


    #region  Event

    /// <summary>
    /// Starts the save on this object and returns the coroutine, so a caller can yield on it.
    /// </summary>
    public Coroutine SaveTutorial(Action cb) {
        return StartCoroutine(SaveTutorialRoutine(cb));
    }

    /// <summary>
    /// Sends the current id as the main tutorial sequence, except 1208, which is sent as
    /// EndTutorialId; the 104 case leaves the value unchanged. On a response, the user record is
    /// refreshed from the returned data, the end-of-tutorial event fires for 1208, and cb runs. On
    /// error, the object is logged and cb is not called.
    /// </summary>
    public IEnumerator SaveTutorialRoutine(Action cb) {
        var EditUser = LDHandler.Inst.m_PlayUser;
        int sendId = inst.CurrentTutorialId;
        // Captured before the request, so the 1208 check in the response callback uses the id the
        // save started with.
        int currentId = inst.CurrentTutorialId;
        switch (currentId) {
            case 104:
                sendId = 104;
                break;
            case 1208:
                sendId = EndTutorialId;
                break;
        }
        Debug.LogWarning(sendId);
        Debug.LogWarning("SaveTutorialRoutine Send...Start");
        var ReqAccout = ReqObject.Create(REQ_CMDS.tutorial).AddParam("tutorialType", "main").AddParam("sequence", sendId);
        using (var hander = PacketHandler.Request(ReqAccout, (recv) => {
                   Debug.LogWarning("complete SaveTutorialRoutine");
                   var data = recv.GetData(RES_CMDS.User);
                   LDHandler.Inst.UpdateUser(data);
                   if (currentId == 1208) {
                       Singleton<GameManager>.Instance.evt_EndTutorial(EditUser.uidUser.ToString());
                   }
                   if (cb != null)
                       cb();
               }, (obj) => {
                   Debug.LogError(obj);
               }, true, true)) {
            // Polls once per frame until the request is done; the using block then disposes the
            // handler. The success flag only chooses which line is logged.
            while (!hander.isDone) {
                yield return null;
            }

            if (hander.isSucess) {
                Debug.LogWarning("sucess");
            }
            else {
                Debug.LogWarning("fail");
            }
        }
    }

    /// <summary>
    /// Acts only at 204, 306 and 904, where the previous panel has already been hidden. Stepping
    /// gives 301 (story 4), 307 (story 5) or 905 (story 14), and each of these calls cb when its
    /// story closes, so the returned coroutine finishes then.
    /// </summary>
    public Coroutine evt_BoardStart() {
        if (isClearTutorial) return null;

        if (inst.CurrentTutorialId == 904 || inst.CurrentTutorialId == 204 || inst.CurrentTutorialId == 306) {
            return StartCoroutine(evt_BoardStartRoutine());
        }
        return null;
    }

    private IEnumerator evt_BoardStartRoutine() {
        bool endThisScene = false;
        inst.NextSetpTutorial(() => endThisScene = true);
        while (!endThisScene) {
            yield return null;
        }
    }

    /// <summary>
    /// Below id 900, the routine ends only when the step it takes calls its callback.
    /// </summary>
    public Coroutine evt_BoardMovePoint() {
        if (isClearTutorial) return null;

        return StartCoroutine(evt_BoardMovePointRoutine());
    }

    private IEnumerator evt_BoardMovePointRoutine() {
        bool endThisScene = false;
        // At 900 and above, the tutorial is not stepped here, so the wait flag is set after one
        // frame and this coroutine finishes.
        if (CurrentTutorialId < 900)
            inst.NextSetpTutorial(() => endThisScene = true);
        else {
            yield return null;
            endThisScene = true;
        }

        while (!endThisScene) {
            yield return null;
        }
    }

    /// <summary>
    /// Steps from the current board id and waits for the callback. From 313, for example, the step
    /// moves to 401, where the callback is stored in _tempCB until 403.
    /// </summary>
    public Coroutine evt_BoardRewardEnd() {
        if (isClearTutorial) return null;

        return StartCoroutine(evt_BoardRewardEndRoutine());
    }

    private IEnumerator evt_BoardRewardEndRoutine() {
        bool endThisScene = false;
        inst.NextSetpTutorial(() => endThisScene = true);
        while (!endThisScene) {
            yield return null;
        }
    }

    /// <summary>
    /// Below 500, the no-skill panel is raised when battle starts. The coroutine takes no step and
    /// ends after one frame.
    /// </summary>
    public Coroutine evt_BattleStart() {
        if (isClearTutorial) return null;

        return StartCoroutine(evt_BattleStartRoutine());
    }

    private IEnumerator evt_BattleStartRoutine() {
        if (CurrentTutorialId < 500)
            SetTutorialPanelActivity(TutorialPanelState.BattleSkillNotClick, true);
        yield return null;
    }

    /// <summary>
    /// Runs only at 407, which can never be the end id, so no isClearTutorial check is needed. The
    /// step reaches 408, which plays story 9 and calls the callback when the story closes.
    /// </summary>
    public Coroutine evt_ChangePosition() {
        if (CurrentTutorialId == 407)
            return StartCoroutine(evt_ChangePositionEndRoutine());
        return null;
    }

    private IEnumerator evt_ChangePositionEndRoutine() {
        bool endThisScene = false;
        inst.NextSetpTutorial(() => endThisScene = true);
        while (!endThisScene) {
            yield return null;
        }
    }

    /// <summary>
    /// turnCount increases on every call, including calls that start nothing. Below 400, the fourth
    /// and later turns step the tutorial, for example from 313 to 401; at 404, a turn steps to 405.
    /// </summary>
    public Coroutine evt_OneturnEnd(LDMember member) {
        if (isClearTutorial) return null;

        turnCount++;
        if (CurrentTutorialId < 400 && turnCount > 3)
            return StartCoroutine(evt_AttackEndRoutine(member));
        if (CurrentTutorialId == 404)
            return StartCoroutine(evt_ChangePositionRoutine());
        return null;
    }

    private IEnumerator evt_AttackEndRoutine(LDMember member) {
        bool endThisScene = false;
        inst.NextSetpTutorial(() => endThisScene = true);
        while (!endThisScene) {
            yield return null;
        }
    }

    private IEnumerator evt_ChangePositionRoutine() {
        bool endThisScene = false;
        inst.NextSetpTutorial(() => endThisScene = true);
        while (!endThisScene) {
            yield return null;
        }
    }

    /// <summary>
    /// Steps only at 403. The step reaches 404, which stores the callback in _tempCB, so this
    /// coroutine waits until 407 releases it. At any other id the flag is set at once and the
    /// coroutine finishes in the frame it starts.
    /// </summary>
    public Coroutine evt_SkillEnd(LDMember member) {
        if (isClearTutorial) return null;

        return StartCoroutine(evt_SkillEndRoutine(member));
    }

    private IEnumerator evt_SkillEndRoutine(LDMember member) {
        bool endThisScene = false;

        if (CurrentTutorialId == 403)
            inst.NextSetpTutorial(() => endThisScene = true);
        else
            endThisScene = true;

        while (!endThisScene) {
            yield return null;
        }
    }
    #endregion
}
