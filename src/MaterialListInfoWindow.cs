/*
 * Shows a countdown as hours, minutes and seconds, and the crystal cost of resetting the material
 * list.
 */
using UnityEngine.UI;
using UnityEngine;
using System;

public class MaterialListInfoWindow : MonoBehaviour
{
    [SerializeField]
    UnityEngine.UI.Text m_RemainTimeText;
    [SerializeField]
    UnityEngine.UI.Text m_CrystalCount;
    [SerializeField]
    public UnityEngine.UI.Button m_ResetMatListBtn;
    public void UpdateTime( TimeSpan timespan )
    {
        // Uses only the Hours component, so days are dropped: 1 day 2:03:04 shows as 02:03:04.
        m_RemainTimeText.text = string.Format( "{0:00}:{1:00}:{2:00}" ,
            timespan.Hours , timespan.Minutes , timespan.Seconds );

        m_CrystalCount.text = GameSetting.Inst.ShopMaterialResetCost.ToString();

    }
}
