using UnityEngine;

public class PropDone : PropStateMachineBehaviour
{
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);
        animator.SetBool("ToDone", false);

        IPropObject prop = animator.gameObject.GetComponent<IPropObject>();
        if (prop != null)
        {
            prop.GetPorpProperty().state = PropState.DONE;
        }
        Debug.Log("done hash : " + stateInfo.fullPathHash);
    }
}
