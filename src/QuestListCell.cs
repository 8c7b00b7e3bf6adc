/*
 * Fills one quest list row with the objective group icon and label, the quest name, and a gauge of
 * met objectives, and reports taps to the owner's callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestListCell : MonoBehaviour {
    [SerializeField]
    Image newIconImage;

    [SerializeField]
    Image clearIconImage;

    [SerializeField]
    Image questTypeImage;

    [SerializeField]
    GaugeBar gaugeBar;

    [SerializeField]
    Text typeText;

    [SerializeField]
    Text contentText;

    Action<QuestListCell> _touchCB;
    public LDHandler.QuestInfo info;
    string questObjectiveGroupPrefix = "ENUM_QUESTOBJECTIVEGROUP_";

    public void SetData(LDHandler.QuestInfo info_, Action<QuestListCell> touchCB)
    {
        _touchCB = touchCB;
        info = info_;
        var data = info.questData;

        // The key is the prefix plus the group enum name in upper case, and it looks up both the
        // sprite name and the label text.
        string uiImageStr = questObjectiveGroupPrefix + ((QuestObjectiveGroup)data.QuesstObjGroup).ToString().ToUpper();
        questTypeImage.sprite = SceneLogicInfo.current.GetSprite(Datatable.Inst.dtUIImage.GetML(uiImageStr));
        typeText.text = Datatable.Inst.dtUIText.GetML(uiImageStr);
        contentText.text = data.questName;
        
        var objectCount = info.objectInfos.Count;
        var completeCount = 0;
        // An objective counts once its current value reaches its target, so 2 of 3 met fills the
        // gauge to 2/3.
        for (int i = 0; i < objectCount; i++)
        {
            var objectInfo = info.objectInfos[i];
            if (objectInfo.currentValue >= objectInfo.targetValue)
                ++completeCount;
        }

        gaugeBar.SetGauge(completeCount, objectCount);
        newIconImage.gameObject.SetActive(false);
        // Shows the clear icon when all objectives are met, which includes the case of no
        // objectives at all.
        clearIconImage.gameObject.SetActive(objectCount == completeCount);
    }

    public void TouchThisButton()
    {
        if (_touchCB != null)
            _touchCB(this);
    }
}
