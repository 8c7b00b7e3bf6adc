/*
 * Fills one character list cell from a CharacterInfo: level, job and unit names, attribute and
 * attack-type icons, the leader icon, party numbers and an optional click listener. setData stores
 * the info before calling setPartyNumberText, which reads its id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CharacterCell : MonoBehaviour
{
    [SerializeField] private Image ThumbnailImage;
    [SerializeField] private Button Cell;

    [SerializeField] private Text LVText;
    [SerializeField] private Text PartyNumberText;

    [SerializeField] private   Image BattleAttrIcon;
    [SerializeField] private Image BattleTypeIcon;

    [SerializeField] private Text JobText;
    [SerializeField] private Text NameText;
    [SerializeField] private GameObject LeaderIcon;

    [SerializeField] private List<Sprite> battleAttrSpriteList;
    [SerializeField] private List<Sprite> battleTypeSpriteList;

    private LDHandler.CharacterInfo _data;

    public void setData(LDHandler.CharacterInfo data, UnityAction onClickAction)
    {
        _data = data;

        LVText.text = _data.level.ToString();
        JobText.text = _data.MyJob.dtJob.jobName;
        NameText.text = _data.UnitName;
        // The data-table values serve directly as list indexes, so each sprite list must follow
        // their order.
        BattleAttrIcon.sprite = this.battleAttrSpriteList[Datatable.Inst.dtAttrTable[_data.MyJob.dtJob.attrId].attr];
        BattleTypeIcon.sprite =this.battleTypeSpriteList[Datatable.Inst.dtAttackTypeTable[_data.MyJob.dtJob.typeId].attackType];
        setPartyNumberText();

        LeaderIcon.SetActive(data.ParentUnit.dtUnitData.unitType == 1);

        if (onClickAction != null)
        {
            Cell.onClick.AddListener(onClickAction);
        }
    }

    public void setPartyNumberText()
    {
        LDHandler.User data = LDHandler.Inst.m_PlayUser;
        PartyNumberText.text = string.Empty;

        // Appends the one-based index of each party holding this character's id: parties 0 and 2
        // give "13", and no party gives empty text.
        for (int i = 0; i < data.partyList.Count; i++)
        {
            for (int u = 0; u < data.partyList[i].Count; u++)
            {
                if (data.partyList[i][u] == _data.id)
                {
                    PartyNumberText.text += (i + 1).ToString();
                    // Setting u to Count ends the inner loop, so an id listed twice in one party
                    // adds its number only once.
                    u = data.partyList[i].Count;
                }
            }
        }
    }
}
