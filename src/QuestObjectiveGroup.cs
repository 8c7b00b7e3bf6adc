/*
 * Broad categories that quest objectives fall into, with none as zero.
 */
using UnityEngine;

public enum QuestObjectiveGroup
{
    none = 0,
    explore = 1,
    battle = 2,
    collect = 3,
    craft = 4,
    levelup = 5
}
