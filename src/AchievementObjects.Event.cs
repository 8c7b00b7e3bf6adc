/*
 * Requests achievement data from the server and applies each reply to the play user held by
 * LDHandler. Each entry point starts a coroutine that builds a ReqObject, hands it to
 * PacketHandler.Request with a success callback and an error callback that only logs, then yields
 * once per frame until the handler reports isDone. Success callbacks merge received achievements,
 * point-reward histories and user fields into the play user, then refresh the screen through Init,
 * ListInit or InitSceneUI from the other part of this class. CheckRewardDic turns a reward
 * dictionary into RewardObject entries and adds the same amounts to the user's currencies and
 * inventories, so the reward popup and the local totals change together.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class AchievementObjects : MonoBehaviour
{
    /// <summary>
    /// Returns the started Coroutine so a caller can yield on it and wait until the list refresh
    /// has finished.
    /// </summary>
    public Coroutine UpdateAchievementList()
    {
        return StartCoroutine (UpdateAchievementListRoutine ());
    }

    IEnumerator UpdateAchievementListRoutine()
    {
        var editUser = LDHandler.Inst.m_PlayUser;

        Debug.LogWarning ("ArchiveRecive list Send...Start");
        ReqObject ReqAccout = (ReqObject.Create (REQ_CMDS.getAchieveList)
            .AddParam ("uidUser", editUser.uidUser));

        // The using block disposes the handler only after the loop below sees isDone; all data
        // work happens in the success callback, not in this coroutine.
        using (var hander = PacketHandler.Request (ReqAccout,
                                (RecvData recv) => { 
                                    Debug.LogWarning ("ArchiveRecive list complete...");

                                    var achievements = recv.GetData (RES_CMDS.Achievements);
                                    editUser.Achievements.UpdateValues (achievements);

                                    var userData = recv.GetData (RES_CMDS.User);
                                    LDHandler.Inst.m_PlayUser.GetFields (userData);  

                                    var rewards = recv.GetData (RES_CMDS.AchievePointRewardHists);
                                    editUser.AchievementPointRewards.UpdateValues (rewards);

                                    // Init rebuilds the point panel, the per-type lists and the
                                    // tab buttons, so it must run after the three merges above for
                                    // the screen to show the new values.
                                    Init ();
                                },
                                (object obj) => { 
                                    Debug.LogError (obj);
                                }, true)) {
            // yield return null resumes the coroutine on the next frame, so this polls the handler
            // once per frame without blocking.
            while (!hander.isDone)
                yield return null;

            // The outcome is only logged; the returned Coroutine gives callers no success flag.
            if (hander.isSucess)
                Debug.LogWarning ("sucess");
            else
                Debug.LogWarning ("fail");
        }
    }

    Coroutine ArchiveReciveReward(int achievementId)
    {
        return StartCoroutine (ArchiveReciveRewardRoutine (achievementId));
    }

    /// <summary>
    /// Claims one achievement's reward. The reply carries the claimed achievement's updated state
    /// (AchievementOld), an optional follow-up achievement (AchievementNew), the reward dictionary
    /// and the user record.
    /// </summary>
    IEnumerator ArchiveReciveRewardRoutine(int achievementId)
    {
        var editUser = LDHandler.Inst.m_PlayUser;

        ReqObject reqObject = (ReqObject.Create (REQ_CMDS.getAchievement)
            .AddParam ("uidUser", editUser.uidUser)
            .AddParam ("achievementId", achievementId));
        using (var hander = PacketHandler.Request (reqObject,
                                (RecvData recv) => { 

                                    Debug.LogWarning ("ArchiveReciveReward complete...");

                                    SubTutorialManager.Instance.RunTutorialRewardRecive (null);

                                    LDHandler.Achievement achievementOld = new LDHandler.Achievement ();

                                    object achievement = recv.GetData (RES_CMDS.AchievementOld);
                                    achievementOld.GetFields (achievement);

                                    // The existing entry is replaced by a newly parsed object, so
                                    // other holders of the earlier Achievement instance keep the
                                    // stale values.
                                    if (editUser.Achievements.ContainsKey (achievementOld.id))
                                        editUser.Achievements [achievementOld.id] = achievementOld;
                                    else
                                        Debug.LogWarning ("achievement id error!");

                                    LDHandler.Achievement achievementNew = new LDHandler.Achievement ();
                                    achievement = recv.GetData (RES_CMDS.AchievementNew);
                                    // A null AchievementNew adds nothing, and the lists are then
                                    // not rebuilt here; only the scroll view reload at the end
                                    // redraws the cells.
                                    if (achievement != null)
                                    {
                                        achievementNew.GetFields (achievement);
                                        if (!editUser.Achievements.ContainsKey (achievementNew.id))
                                            editUser.Achievements.Add (achievementNew.id, achievementNew);
                                        else
                                            Debug.LogWarning ("already achievement id!");

                                        // ListInit re-buckets every achievement by type, so the
                                        // newly added id shows up in its tab and the new-badges
                                        // are recomputed.
                                        ListInit ();
                                    }

                                    //리워드 호출
                                    var dic = recv.GetData (RES_CMDS.AchievementReward);
                                    // CheckRewardDic both adds the reward amounts to the play user
                                    // and returns the list the popup displays.
                                    this.rewardPopup.SetData (CheckRewardDic (dic),
                                        title: Datatable.Inst.dtUIText.GetML (TextConst.COMMON_POPUP_REWARDTITLE_ACHIEVEMENT),
                                        scene: MonoSingle<AchievementLogic>.mThis, callback: null);

                                    // User fields are parsed into a separate User and merged
                                    // through UpdateUserData, whereas UpdateAchievementListRoutine
                                    // calls GetFields on the play user directly.
                                    var userData = recv.GetData (RES_CMDS.User);
                                    LDHandler.User tempUser = new LDHandler.User ();
                                    tempUser.GetFields (userData);
                                    editUser.UpdateUserData (tempUser);
                                    foreach(var id in tempUser.subTutorialSeq)
                                        Debug.LogWarning (id);

                                    // InitSceneUI redraws the point-reward panel and its receive
                                    // button from the merged user data.
                                    InitSceneUI ();

                                    Sounds.se_ui_fanfare1();
                                    // Redraws the current tab's cells from _sortedList; the null
                                    // callback means nothing extra runs after the reload.
                                    scrollView.reload(null, false);
                                },
                                (object obj) => { 
                                    Debug.LogError (obj);
                                }, true)) {
            while (!hander.isDone)
                yield return null;

            if (hander.isSucess)
                Debug.LogWarning ("sucess");
            else
                Debug.LogWarning ("fail");
        }
    }

    Coroutine ArchivePointReciveReward(int achievementPointId)
    {
        return StartCoroutine (ArchivePointReciveRewardRoutine (achievementPointId));
    }

    /// <summary>
    /// Claims one achievement-point threshold reward; the id is the targetId chosen and captured by
    /// InitSceneUI's button listener.
    /// </summary>
    IEnumerator ArchivePointReciveRewardRoutine(int achievementPointId)
    {
        var editUser = LDHandler.Inst.m_PlayUser;

        Debug.LogWarning ("ArchivePointReciveRewardRoutine Send...Start");
        ReqObject ReqAccout = (ReqObject.Create (REQ_CMDS.getAchievePointReward)
            .AddParam ("uidUser", editUser.uidUser)
            .AddParam ("achievementPointId", achievementPointId));

        using (var hander = PacketHandler.Request (ReqAccout,
                                (RecvData recv) => { 
                                    Debug.LogWarning ("ArchivePointReciveRewardRoutine complete...");


                                    // Histories are merged first so that InitSceneUI, called last,
                                    // sees this id as received and moves to the next target.
                                    var rewards = recv.GetData (RES_CMDS.AchievePointRewardHists);
                                    editUser.AchievementPointRewards.UpdateValues (rewards);

                                    var reward = recv.GetData(RES_CMDS.AchievementPointReward);
                                    this.rewardPopup.SetData (CheckRewardDic (reward),
                                        Datatable.Inst.dtUIText.GetML (TextConst.COMMON_POPUP_REWARDTITLE_ACHIEVEMENT),
                                        MonoSingle<AchievementLogic>.mThis,
                                        null);
                                    Sounds.se_ui_fanfare1();

                                    InitSceneUI ();
                                },
                                (object obj) => { 
                                    Debug.LogError (obj);
                                }, true)) {
            while (!hander.isDone)
                yield return null;

            if (hander.isSucess)
                Debug.LogWarning ("sucess");
            else
                Debug.LogWarning ("fail");
        }
    }

    /// <summary>
    /// A missing key reads as null through the non-generic IDictionary indexer, so absent
    /// categories are skipped. Example: {gold: 100, exp: 0, material: {"12": "3"}} adds 100 gold
    /// and 3 of material 12 and returns two entries, gold(0, 100) and material(12, 3); exp is
    /// dropped because zero currency amounts are neither applied nor listed.
    /// </summary>
    public static List<RewardObject> CheckRewardDic(IDictionary dic)
    {
        List<RewardObject> rewardList = new List<RewardObject> ();
        LDHandler.User editUser = LDHandler.Inst.m_PlayUser;

        rewardList.Clear ();

        if (dic["exp"] != null)
        {
            // Convert.ToInt32 accepts boxed numbers and numeric strings; a value outside int range
            // throws OverflowException and aborts the rest of the method.
            int exp = System.Convert.ToInt32 (dic["exp"]);
            if (exp != 0) 
            {
                // The "exp" amount is added to the user's total experience; the level is not
                // recomputed here.
                editUser.totalExp += exp;
                rewardList.Add (new RewardObject (RewardType.exp, 0, exp));
            }
        }

        if (dic["gold"] != null)
        {
            int gold = System.Convert.ToInt32 (dic["gold"]);
            if (gold != 0) 
            {
                editUser.Gold += gold;
                rewardList.Add (new RewardObject (RewardType.gold, 0, gold));
            }
        }

        if (dic ["crystal"] != null)
        {
            int crystal = System.Convert.ToInt32 (dic ["crystal"]);
            if (crystal != 0) 
            {
                editUser.Crystal += crystal;
                rewardList.Add (new RewardObject (RewardType.crystal, 0, crystal));
            }
        }

        if (dic ["fp"] != null)
        {
            int fp = System.Convert.ToInt32 (dic ["fp"]);
            if (fp != 0)
            {
                editUser.FriendPoint += fp;
                rewardList.Add (new RewardObject (RewardType.fp, 0, fp));
            }
        }

        if (dic ["energy"] != null)
        {
            int energy = System.Convert.ToInt32 (dic ["energy"]);
            if (energy != 0)
            {
                editUser.Energy += energy;
                rewardList.Add (new RewardObject (RewardType.energy, 0, energy));
            }
        }

        if (dic ["pvpcoin"] != null)
        {
            int pvpcoin = System.Convert.ToInt32 (dic ["pvpcoin"]);
            if (pvpcoin != 0)
            {
                editUser.PVPCoin += pvpcoin;
                rewardList.Add (new RewardObject (RewardType.pvpcoin, 0, pvpcoin));
            }
        }

        if (dic["material"] != null)
        {
            // Keys and counts are parsed from their string forms, so either numbers or numeric
            // text work; non-numeric text throws FormatException.
            var materialsDic = (IDictionary)dic ["material"];

            foreach (object key in materialsDic.Keys)
            {
                var materialId = int.Parse (key.ToString ());
                var materialCount = int.Parse (materialsDic [key].ToString ());

                // An existing material's count grows by the received amount; an unknown id gets a
                // new Material with that count.
                if (editUser.Materials.ContainsKey (materialId))
                    editUser.Materials [materialId].count += materialCount;
                else
                {
                    LDHandler.Material material = new LDHandler.Material ();
                    material.id = materialId;
                    material.count = materialCount;
                    editUser.Materials.Add (materialId, material);
                }

                // Unlike the currencies above, material entries are listed even when the count is
                // zero.
                rewardList.Add (new RewardObject (RewardType.material, materialId, materialCount));
                // Registers the id in GameDataManager's new-material list alongside the count
                // change.
                GameDataManager.inst.AddMaterialNewList (materialId);
            }
        }
        if (dic["recipe"] != null)
        { 
            var recipesDic = (IDictionary)dic ["recipe"];

            foreach (object key in recipesDic.Keys)
            {
                var recipeId = int.Parse (key.ToString ());

                var count = int.Parse (recipesDic [key].ToString ());
                if (editUser.Recipes.ContainsKey (recipeId))
                {
                    var addCount = editUser.Recipes [recipeId].Count + count;
                    // Existing recipes are capped at GameSetting.Inst.ItemRecipeMax: with a cap of
                    // 5, holding 4 and receiving 3 stores 5. A new recipe stores count uncapped,
                    // and the popup always lists the full received count.
                    editUser.Recipes [recipeId].Count = addCount >= GameSetting.Inst.ItemRecipeMax ? GameSetting.Inst.ItemRecipeMax : addCount;
                }
                else
                {
                    LDHandler.SimulationRecipe material = new LDHandler.SimulationRecipe ();
                    material.id = recipeId;
                    material.Count = count;
                    editUser.Recipes.Add (recipeId, material);
                }

                rewardList.Add (new RewardObject (RewardType.recipe, recipeId, count));
                GameDataManager.inst.AddRecipeNewList (recipeId);                
            }
        }

        if (dic["UseItems"] != null)
        {
            var useItems = (IDictionary)dic ["UseItems"];
            foreach(object key in useItems.Keys)
            {
                int k = int.Parse (key.ToString ());

                LDHandler.UseItem useItem = new LDHandler.UseItem ();
                // Each UseItems value is a nested record parsed by UseItem.GetFields; for a known
                // key only its count is added, while an unknown key stores the parsed object
                // itself.
                useItem.GetFields (useItems [key]);

                if (LDHandler.Inst.m_PlayUser.UseItems.ContainsKey (k))
                    LDHandler.Inst.m_PlayUser.UseItems [k].count += useItem.count;
                else 
                    LDHandler.Inst.m_PlayUser.UseItems.Add (k, useItem);

                // Use items are listed under RewardType.book.
                rewardList.Add (new RewardObject (RewardType.book, k, useItem.count));
                GameDataManager.inst.AddUseItemNewList (k);
            }
        }
        return rewardList;
    }
}
