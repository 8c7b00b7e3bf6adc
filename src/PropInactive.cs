/*
 * On entering the inactive state, clears the ToInactive bool and logs the state hash; the prop's
 * state is left unchanged.
 */
using UnityEngine;

public class PropInactive : PropStateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        animator.SetBool("ToInactive", false);
        Debug.Log("inactive hash : " + stateInfo.fullPathHash);
    }
}
