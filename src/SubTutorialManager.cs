using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using static _Datatable;

/// <summary>
/// The short tutorials that come after the main one. Each SubTutorial row plays its story once, on
/// the board of dungeon checkDungeonUid when the event checkDgEvent (a DgEvent) is met; the board's
/// start counts as DgEvent.start. A played id is sent to the server (tutorial "sub"), which keeps it
/// in the user's subTutorialSeq, so the story does not come again.
/// The guides off the board are rows checked by the player (checkDgEvent player, no dungeon): the
/// dorm's skill guide, its job guide and the achievement reward guide, each played once after the
/// main tutorial, where its screen calls it, and recorded the same way.
/// </summary>
public class SubTutorialManager : Singleton<SubTutorialManager>
{
    /// <summary>Set once a dungeon clear has been sent.</summary>
    public bool isFirstBoard;
    /// <summary>The sub-tutorial id that a skill level-up reports; 0, no skill guide, in this version.</summary>
    public int leanSkillId;
    public bool isRunSkillLeanSubTutorial { get { return leanSkillId != 0; } }

    /// <summary>
    /// Plays the story of the first unplayed row, by checkPriority, that matches the board's dungeon
    /// and the event of prop (null: the board's start); cb runs when it is over, or at once.
    /// </summary>
    public void CheckDungeonEvent(BoardLogic board, PropProperty prop, Action cb = null)
    {
        DgEvent evt = prop == null ? DgEvent.start : prop.eventType;
        var user = LDHandler.Inst.m_PlayUser;
        SubTutorial row = null;
        if (TutorialManager.inst.isClearTutorial && BoardManager.inst.m_Dungeon != null)
        {
            row = Datatable.Inst.dtSubTutorial.Values
                .Where(x => x.checkDungeonUid == BoardManager.inst.m_Dungeon.uid && x.checkDgEvent == (int)evt && !user.subTutorialSeq.Contains(x.subTutorialId))
                .OrderBy(x => x.checkPriority).FirstOrDefault();
        }
        if (row == null)
        {
            if (cb != null)
                cb();
            return;
        }
        int id = row.subTutorialId;
        TutorialStory.ShowTutorialStory(board, row.storyEventId, false, null, () => StartCoroutine(SaveSubTutorialRoutine(id, cb)));
    }

    IEnumerator SaveSubTutorialRoutine(int id, Action cb)
    {
        var req = ReqObject.Create(REQ_CMDS.tutorial).AddParam("tutorialType", "sub").AddParam("sequence", id);
        using (var handler = PacketHandler.Request(req, (recv) => LDHandler.Inst.UpdateUser(recv.GetData(RES_CMDS.User)), (obj) => Debug.LogError(obj)))
        {
            while (!handler.isDone)
                yield return null;
        }
        if (cb != null)
            cb();
    }

    const int SkillGuideId = 2, JobGuideId = 3, RewardGuideId = 4;

    /// <summary>A guide's row, while it is still to play: after the main tutorial, not yet recorded.</summary>
    SubTutorial Pending(int id)
    {
        SubTutorial row;
        if (!TutorialManager.inst.isClearTutorial || LDHandler.Inst.m_PlayUser.subTutorialSeq.Contains(id)
            || !Datatable.Inst.dtSubTutorial.TryGetValue(id, out row) || row.checkDgEvent != (int)DgEvent.player)
            return null;
        return row;
    }

    /// <summary>
    /// Plays a pending guide's story over the scene and records it; cb runs when it is over, or at once
    /// (also while another story shows, so a guide called twice plays once).
    /// </summary>
    void RunGuide(int id, ISceneLogic scene, Action cb = null)
    {
        SubTutorial row = Pending(id);
        if (row == null || FindObjectOfType<TutorialStory>() != null)
        {
            if (cb != null)
                cb();
            return;
        }
        TutorialStory.ShowTutorialStory(scene, row.storyEventId, false, null, () => StartCoroutine(SaveSubTutorialRoutine(id, cb)));
    }

    /// <summary>Entering the dorm after the main tutorial starts its skill guide.</summary>
    public void CheckDorm(DormLogic dorm) { RunGuide(SkillGuideId, dorm); }

    public void RunSkillLeanSubTutorial() { RunGuide(SkillGuideId, SceneLogicInfo.current); }

    public void RunChangeJob() { RunGuide(JobGuideId, SceneLogicInfo.current); }

    /// <summary>At Home, a pending reward guide points at the achievements (Home's achievement panel).</summary>
    public void CheckTutorialRewardRecive()
    {
        if (Pending(RewardGuideId) != null)
            HomeLogic.mThis.achievementTutorialPanel.SetActive(true);
    }

    public void RunTutorialRewardRecive(Action cb) { RunGuide(RewardGuideId, SceneLogicInfo.current, cb); }
}
