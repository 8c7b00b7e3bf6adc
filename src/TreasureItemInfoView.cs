/*
 * Each time the view is enabled, it shows the inventory NPC with its portrait, name, box text and
 * hint from the data tables; NpcShow(false) hides the NPC instead.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TreasureItemInfoView : MonoBehaviour {

    [SerializeField]
    private NpcDialog m_NpcGroup;
    private void OnEnable()
    {
        NpcShow(true);
    }

    void NpcShow(bool _show)
    {
        Dictionary<string, _Datatable.UIText> t = Datatable.Inst.dtUIText;

        if (_show)
        {
            m_NpcGroup.Show(Datatable.Inst.dtUIImage.GetML("NPC_INVENTORY"), t.GetML(TextConst.INVENTORY_NPC_NAME), t.GetML(TextConst.INVENTORY_NPC_BOX_TEXT), t.GetML(TextConst.INVENTORY_NPC_BOX_HINT), true);
        }
        else
        {
            m_NpcGroup.Hide();
        }
    }
}
