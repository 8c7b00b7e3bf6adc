using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The arena's own panel beside the rankings, with the button that starts a match and the one that
/// shows the season's rewards. A match is paid with battle energy, or with crystals when the energy
/// is short.
/// </summary>
public class PVPHistoryObject : MonoBehaviour
{
    /// <summary>
    /// This version's requests hold no season or ranking, so matches count for the one season, whose
    /// rewards are the PVPReward rows of group 1, and the reward list marks no rank.
    /// </summary>
    private const int Season = 1;

    [SerializeField]
    private Button startButton;
    [SerializeField]
    private Text costText;
    [SerializeField]
    private PVPRewardListPopup rewardListPopup;

    private bool isUseEnergy;

    public void TouchStartButton()
    {
        Singleton<PvpManager>.Instance.PvpStartProcess(Season, isUseEnergy);
    }

    public void TouchRewardListButton()
    {
        rewardListPopup.SetData(Season, 0, 0);
    }

    /// <summary>
    /// Called again whenever the user's energy and crystals are refreshed, so the cost shown and
    /// whether the button can be pressed follow them.
    /// </summary>
    public void StartButtonInit()
    {
        LDHandler.User user = LDHandler.Inst.m_PlayUser;
        isUseEnergy = user.BattleEnergy >= GameSetting.Inst.PVPCostBattleEnergy;

        costText.text = (isUseEnergy ? GameSetting.Inst.PVPCostBattleEnergy : GameSetting.Inst.PVPCostCrystal).ToString();
        startButton.interactable = isUseEnergy || user.Crystal >= GameSetting.Inst.PVPCostCrystal;
    }
}
