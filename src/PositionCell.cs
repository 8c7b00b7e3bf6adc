/*
 * Holds serialized references for a cell showing a unit's leader mark, job, attack-type and
 * attribute icons, level and name, along with their sprite lists and a SpineActor. setData changes
 * none of them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PositionCell: MonoBehaviour
{
    [SerializeField] private Button Cell;
    [SerializeField] private GameObject LeaderIcon;
    [SerializeField] private Image JobIcon;
    [SerializeField] private Image BattleTypeIcon;
    [SerializeField] private Image BattleAttrIcon;
    [SerializeField] private Text LVText;
    [SerializeField] private Text NameText;

    [SerializeField] private List<Sprite> jobSpriteList;
    [SerializeField] private List<Sprite> battleAttrSpriteList;
    [SerializeField] private List<Sprite> battleTypeSpriteList;

    SpineActor actor;

    public void setData(LDHandler.CharacterInfo data, UnityAction onClickAction)
    {
        
    }
}
