/*
 * Animator state hook that plays an enter sound and counts how many times the state's length
 * elapses while it runs. It forwards each elapsed loop and the final exit to the DefaultPropObject
 * on the animator's GameObject.
 */
using UnityEngine;

public class PropStateMachineBehaviour : StateMachineBehaviour {

    int m_LoopCount;
    float m_RemainLength;
    protected DefaultPropObject m_PropObject;
    public string m_EnterSound;

    /// <summary>
    /// 해당 상태로 접어들 때. 
    /// </summary>
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        Sounds.Play(m_EnterSound);

        m_LoopCount = 0;
        m_RemainLength = stateInfo.length;
        m_PropObject = animator.gameObject.GetComponent<DefaultPropObject>();
    }

    /// <summary>
    /// 해당 상태로 있을 때(리플레이시간이 되면 반복 될 텀)
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);
        m_RemainLength -= Time.deltaTime;
        if(m_RemainLength <= 0f && m_PropObject)
        {
            // The overshoot (zero or negative) is carried into the next period so the loop timing
            // does not drift. With length 1.0 and remain -0.02, the next countdown starts at 0.98.
            float length = m_RemainLength;
            ++m_LoopCount;
            m_PropObject.OnStateLoopUpdate(stateInfo.fullPathHash, m_LoopCount);
            m_RemainLength = stateInfo.length;
            // For a zero-length state the carry is skipped and remain stays 0, so every following
            // frame counts as another loop.
            if (m_RemainLength > 0f)
            {
                m_RemainLength += length;
            }
        }
    }

    /// <summary>
    /// 해당 상태가 끝나고 나감.
    /// </summary>
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);
        m_PropObject = animator.gameObject.GetComponent<DefaultPropObject>();
        if (m_PropObject != null)
        {
            m_PropObject.OnStateExit(stateInfo.fullPathHash);
        }
    }
}
