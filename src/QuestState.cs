/*
 * Stages a quest moves through; members after none number upward from 1.
 */
using UnityEngine;

public enum QuestState
{

    none = 0,

    start,

    ongoing,

    complete,

    notreceive,

    receive

}
