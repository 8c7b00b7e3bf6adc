/*
 * Quest categories (main, character and sub), with none as zero.
 */
using UnityEngine;

public enum QuestType
{
    none = 0,
    main = 1,
    character = 2,
    sub = 3
}
