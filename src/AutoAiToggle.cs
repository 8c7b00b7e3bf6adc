/*
 * Drives a UI toggle for the board's automatic AI mode, and shows it only once the tutorial is
 * cleared and the dungeon entry is Normal. Awake loads the saved mode into the toggle. Each change
 * then notifies subscribers, saves the mode, and starts auto AI when it is switched on.
 */
using UnityEngine;
using DTBigData;

public class AutoAiToggle : MonoSingle<AutoAiToggle> {
    UnityEngine.UI.Toggle m_ToggleBtn;

  public System.Action<bool> evtToggleChange;

    protected override void Awake()
    {
        base.Awake();

        if (TutorialManager.inst.isClearTutorial && BoardManager.inst.EntryDungeonType == BoardManager.DungeonEntryType.Normal)
        {
            m_ToggleBtn = GetComponent<UnityEngine.UI.Toggle>();
            // The value is set before the listener is added, so loading the saved mode does not
            // save it again or launch auto AI.
            m_ToggleBtn.isOn = BoardManager.inst.LoadBoardAiMode();
            m_ToggleBtn.onValueChanged.AddListener(OnTogglChange);

          
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

  /// <summary>
  /// Reads the stored mode rather than the toggle, which stays unset when the object was hidden in
  /// Awake.
  /// </summary>
  public bool IsOn()
  {
        return BoardManager.inst.LoadBoardAiMode();
    }

	void OnTogglChange(bool enable)
	{
            if( evtToggleChange != null )
            {
                evtToggleChange(enable);
            }
            Debug.Info("OnTogglChange : " + enable);
            BoardManager.inst.SetBoardAiMode(enable);
            if (enable)
            {
                BoardLogic.mThis.LaunchAutoAi();
            }
	}
}
