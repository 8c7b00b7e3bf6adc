/*
 * Specific actions a quest objective can track, such as clearing dungeons, killing, gaining or
 * spending items, crafting and enhancing equipment.
 */
using UnityEngine;

public enum QuestObjectiveType
{
    none = 0,
    /// <summary>
    /// Members from here on take values upward from 1 by position, so inserting one shifts every
    /// later value.
    /// </summary>
    playerlevel,
    jobpromote,
    skilllevel,
    dungeonclear,
    dicegood,
    killunit,
    killcharacter,
    goldboxget,
    goldboxopenkey,
    goldboxopeninventory,
    weeklydungeonclear,
    goldget,
    goldgetdungeon,
    goldtake,
    pvptry,
    pvpwin,
    materialget,
    recipeget,
    enchantget,
    bookget,
    materialtake,
    recipetake,
    keytake,
    enchanttake,
    booktake,
    make,
    maketype,
    maketypesub,
    makerecipe,
    strengthen,
    strengthentype,
    strengthentypesub,
    strengthenequip,
    enchant,
    enchanttype,
    enchanttypesub,
    enchantequip,
    enchantjewel

}
