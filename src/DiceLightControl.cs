/*
 * Rotates its transform about z so that a rate from 0 to 1 sweeps a 45-degree arc centred on zero.
 */
using UnityEngine;

public class DiceLightControl : MonoBehaviour
{
    #region Member Variables
    private float m_CurrentRate;
    private float m_AngleRange = 45f;
    private Transform m_Trans;
    #endregion

    #region Monobehaviour Methods
    void Awake()
    {
        m_Trans = transform;
    }


    #endregion

    #region Public Methods
    public void SetSetRate(float _rate)
    {
        // For example, rate 0 gives -22.5, 0.5 gives 0 and 1 gives 22.5 degrees; the rate is not
        // clamped.
        var angle = m_AngleRange * (_rate);
        var angles = m_Trans.localEulerAngles;
        angles.z = angle - m_AngleRange * 0.5f;
        m_Trans.localEulerAngles = angles;
    }
    #endregion
}
