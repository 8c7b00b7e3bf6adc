using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The arena's own panel beside the rankings, with the button that starts a match. A match is paid
/// with battle energy, or with crystals when the energy is short.
/// </summary>
public class PVPHistoryObject : MonoBehaviour
{
    [SerializeField]
    private Button startButton;
    [SerializeField]
    private Text costText;

    /// <summary>
    /// Called again whenever the user's energy and crystals are refreshed, so the cost shown and
    /// whether the button can be pressed follow them.
    /// </summary>
    public void StartButtonInit()
    {
        LDHandler.User user = LDHandler.Inst.m_PlayUser;
        bool isUseEnergy = user.BattleEnergy >= GameSetting.Inst.PVPCostBattleEnergy;

        costText.text = (isUseEnergy ? GameSetting.Inst.PVPCostBattleEnergy : GameSetting.Inst.PVPCostCrystal).ToString();
        startButton.interactable = isUseEnergy || user.Crystal >= GameSetting.Inst.PVPCostCrystal;
    }
}
