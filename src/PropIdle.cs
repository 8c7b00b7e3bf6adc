/*
 * On entering the idle state, clears the ToIdle bool and, if the object has an IPropObject, sets
 * its property's state to IDLE.
 */
using UnityEngine;

public class PropIdle : PropStateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        animator.SetBool("ToIdle", false);

        IPropObject prop = animator.gameObject.GetComponent<IPropObject>();
        if (prop != null)
        {
            prop.GetPorpProperty().state = PropState.IDLE;
        }
    }
}
