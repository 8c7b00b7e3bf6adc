/*
 * Shows the new-user welcome gift: a configured NPC and one cell per gift of the given group, then
 * pops two effect images in. Hide always runs the end callback before closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WelcomeGiftPopup : PopupUI
{
    [SerializeField]
    WelcomeGiftCell[] welcomeGiftCells;

    [SerializeField]
    Image leftEffectImage;

    [SerializeField]
    Image rightEffectImage;

    [SerializeField]
    RectTransform npcPrefabParent;

    [SerializeField]
    Text npcNameText;
    
    Action _endCB = null;

    public void SetData(int giftId, int groupId, Action endCB)
    {
        _endCB = endCB;

        // Without NPC data the popup is left unfilled, but _endCB is already stored and still runs
        // on Hide.
        if (Datatable.Inst.dtNPCData.ContainsKey(GameSetting.Inst.NewUserWelcomeGiftNPCData) == false)
            return;

        var npcData = Datatable.Inst.dtNPCData[GameSetting.Inst.NewUserWelcomeGiftNPCData];
        TutorialCharObject.SetCharObject(true, npcData.prefab, 0.85, npcPrefabParent, HomeLogic.mThis);
        npcNameText.text = npcData.name;

        var itemIDList = new List<int>();
        foreach(var data in Datatable.Inst.dtWelcomeGift.Values)
        {
            if (data.group != groupId)
                continue;
            itemIDList.Add(data.welcomeGiftId);
        }
        // The group's gift ids go to the cells in ascending order, and the group needs at least as
        // many gifts as there are cells or the index throws.
        itemIDList.Sort();

        for (int i = 0; i < welcomeGiftCells.Length; i++)
            welcomeGiftCells[i].SetData(itemIDList[i], giftId, HomeLogic.mThis);

        gameObject.SetActive(true);
        // The effects start at zero scale; after 0.3 s each grows to 1.3 in 0.1 s, then settles
        // back to 1 in another 0.1 s.
        leftEffectImage.transform.localScale = new Vector3(0,0,1);
        rightEffectImage.transform.localScale = new Vector3(0,0,1);
        LeanTween.delayedCall(gameObject, 0.3f, () =>
        {
            LeanTween.scale(leftEffectImage.gameObject, new Vector3(1.3f, 1.3f, 1), 0.1f).
            setOnComplete(() => 
            {
                LeanTween.scale(leftEffectImage.gameObject, new Vector3(1, 1, 1), 0.1f);
            });
            LeanTween.scale(rightEffectImage.gameObject, new Vector3(1.3f, 1.3f, 1), 0.1f).
            setOnComplete(() => 
            {
                LeanTween.scale(rightEffectImage.gameObject, new Vector3(1, 1, 1), 0.1f);
            });
        });
    }       
    
    public void TouchCloseButton()
    {
        this.Hide();
    }


    public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        // Runs on every hide, including the close button, before the base close.
        if(_endCB != null)
        {
            _endCB();
        }
        base.Hide(isFinishDisable, isDestroy);
    }
}
