/*
 * Component holding one public UI Text reference, with no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class StepRemainCount : MonoBehaviour
{
    public Text m_CountText;
}
