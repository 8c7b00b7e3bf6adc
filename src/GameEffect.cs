/*
 * Switches an effect's whole hierarchy to the DirectionObject layer and back, recording the
 * original layer name only on the first switch, so repeated switches still restore it.
 */
using UnityEngine;

public class GameEffect : EventCheckGameObject<GameEffect>
{
    public GameEffect()
    {
    }

    private string m_SaveLayerName = null;
    public void SetDirectionLayerInfo()
    {
        if ( m_SaveLayerName == null )
        {
            m_SaveLayerName = LayerMask.LayerToName ( this.gameObject.layer );
        }

        MethodExtensionForMonoBehaviourTransform.SetLayerAll ( this.gameObject, "DirectionObject" );
    }

    public void RestoreDirectionLayerInfo()
    {
        MethodExtensionForMonoBehaviourTransform.SetLayerAll ( this.gameObject, m_SaveLayerName );
    }
}
