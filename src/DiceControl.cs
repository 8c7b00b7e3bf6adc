/*
 * Declares a dice mode, animator, transform and rotation for a dice object; its lifecycle methods
 * do nothing with them.
 */
using UnityEngine;

public class DiceControl : MonoBehaviour
{
    private DiceMode m_DiceMode;

    private Animator m_DiceAnimator;
    private Transform m_Dice;

    private Vector3 _rotDice;

    void Start()
    {
        
    }

    private void Awake()
    {
       
    }

    private void OnEnable()
    {
        if( m_DiceAnimator != null )
        {
        }

    }
}
