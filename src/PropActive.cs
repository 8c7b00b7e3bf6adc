/*
 * On entering the active state, clears the ToActive bool so it does not stay set, marks the prop's
 * property ACTIVE if an IPropObject is present, and logs the state hash.
 */
using UnityEngine;

public class PropActive : PropStateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        animator.SetBool("ToActive", false);

        IPropObject prop = animator.gameObject.GetComponent<IPropObject>();
        if (prop != null)
        {
            prop.GetPorpProperty().state = PropState.ACTIVE;
        }
        Debug.Log("active hash : " + stateInfo.fullPathHash);
    }
}
