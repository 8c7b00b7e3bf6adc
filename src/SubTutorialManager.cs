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
/// This version's table holds only such dungeon rows: the dorm's skill and job guides and the
/// achievement reward guide have none, so their calls find no step to run and leave the screens as
/// they are.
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

    public void CheckDorm(DormLogic dorm) { }

    public void RunSkillLeanSubTutorial() { }

    public void RunChangeJob() { }

    public void CheckTutorialRewardRecive() { }

    public void RunTutorialRewardRecive(Action cb)
    {
        if (cb != null)
            cb();
    }
}
