/*
 * Only exposes a Transform field, set in the inspector, for other code to read.
 */
using UnityEngine;

public class NoticeCanvas : MonoBehaviour
{
    public Transform m_NoticeRoot;


}
