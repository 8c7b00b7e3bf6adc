/*
 * Entering the preactive state only runs the base class's handling; nothing else changes.
 */
using UnityEngine;

public class PropPreactive : PropStateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
    }
}
