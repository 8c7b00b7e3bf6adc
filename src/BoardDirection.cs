/*
 * Board directions valued 0 to 3, with none set to -1, outside that range.
 */
using UnityEngine;

public enum BoardDirection
{
    none = -1,
    Right = 0,
    Down,
    Left,
    Up
}
