/*
 * Adds no behaviour; it only makes this canvas a MonoSingle instance.
 */
using UnityEngine;

public class DirectionUICanvas : MonoSingle<DirectionUICanvas> 
{
}
