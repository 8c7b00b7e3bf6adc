using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The detail panel of a dungeon's result, opened from the result menu: the grade and the rewards
/// of the clear, counted from the server's clear answer.
/// </summary>
public class RewardDetailInfo : MonoBehaviour
{
    [SerializeField]
    private Text gradeText;
    [SerializeField]
    private Text rewardText;

    /// <summary>
    /// The answer holds one clear entry, of a normal, weekly or tower dungeon. Gold is summed from
    /// the box and bag rewards; rare boxes are counted.
    /// </summary>
    public void Init(RecvData recv)
    {
        IDictionary result = recv.GetData(RES_CMDS.ClearDungeon) ?? recv.GetData(RES_CMDS.ClearWeeklyDungeon) ?? recv.GetData(RES_CMDS.ClearTowerDungeon);
        IDictionary rewards = (IDictionary)result["rewards"];
        IDictionary box = rewards["box"] as IDictionary;
        IDictionary bag = rewards["bag"] as IDictionary;
        IList rareBoxes = rewards["rarebox"] as IList;

        int gold = 0;
        if (box != null && box["gold"] != null) gold += Convert.ToInt32(box["gold"]);
        if (bag != null && bag["gold"] != null) gold += Convert.ToInt32(bag["gold"]);

        gradeText.text = string.Format("{0} {1}", Datatable.Inst.dtUIText.GetML(TextConst.DUNGEON_RESULT_DETAIL_RESULT), result["currentGrade"]);
        rewardText.text = string.Format("{0} {1}\n{2} {3}\n{4} {5}",
            Datatable.Inst.dtUIText.GetML(TextConst.ENUM_REWARDTYPE_EXP), Convert.ToInt32(rewards["exp"]),
            Datatable.Inst.dtUIText.GetML(TextConst.DUNGEON_RESULT_DETAIL_GOLD), gold,
            Datatable.Inst.dtUIText.GetML(TextConst.DUNGEON_RESULT_DETAIL_RARE), rareBoxes != null ? rareBoxes.Count : 0);
    }
}
