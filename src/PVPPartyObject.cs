/*
 * On each enable, fills the party thumbnail cells from the play user's pvpParty unit ids. An id
 * that isn't an owned unit gets an empty cell.
 */
using UnityEngine;
using System.Collections.Generic;

public class PVPPartyObject : MonoBehaviour {

    [SerializeField] PartyEditCharThumb[] pvpCharCellPrefabs;

    void OnEnable() {
		
		// pvpParty must hold at least as many ids as there are cells, because it is indexed once
		// per cell.
		List<int> pvpparty = new List<int>(LDHandler.Inst.m_PlayUser.pvpParty);

        for (int i = 0; i < pvpCharCellPrefabs.Length; i++) {
			if (LDHandler.Inst.m_PlayUser.Units.ContainsKey(pvpparty[i])) {
				pvpCharCellPrefabs[i].SetData(LDHandler.Inst.m_PlayUser.Units[pvpparty[i]].CharacterInformation, null, PVPLogic.mThis);
			}
			else {
				pvpCharCellPrefabs[i].SetData(null, null, PVPLogic.mThis);
			}
        }
    }
}
