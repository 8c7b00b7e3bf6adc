/*
 * Holds an item sprite and the nodes that mark name and description positions.
 */
using UnityEngine;

public class CardOpenDirectObject : MonoBehaviour
{
    //--Card
    public SpriteRenderer m_ItemSpriteRenderer = null;
    public Transform m_NameNode = null;
    public Transform m_DescNode = null;


}
