/*
 * Kinds of condition a quest can require; none is zero.
 */
using UnityEngine;

public enum QuestConditionType
{
    none = 0,
    playerJobLevel = 1,
    sidianGet = 2,
    sidianJobLevel = 3,
    questCount = 4
}
