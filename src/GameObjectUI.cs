/*
 * Holds inspector references for a unit's level, HP and damage display.
 */
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;

public class GameObjectUI : MonoBehaviour 
{
    public Text LVText;
    public Transform HPTransform;
    public Text DamageText;
}
