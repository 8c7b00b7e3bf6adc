/*
 * A popup that fills every attendance cell for the month of the given reward id, passes the target
 * id and first-login flag to each cell, and then shows itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginEventObject : PopupUI {
    [SerializeField]
    LoginEventCellPrefab[] cellPrefabs;
    [SerializeField]
    Image touchImage;

    private int _targetId = 110;

    public void SetData(int id, bool isFirstLogin)
    {
        _targetId = id;
        // A negative id returns before the popup is activated, so nothing is shown.
        if (_targetId < 0)
            return;

        if (!Datatable.Inst.dtAttendanceReward.ContainsKey(_targetId))
        {
            Debug.LogWarning("not contain key : " + _targetId);
            return;
        }

        _Datatable.AttendanceReward attendanceRaward = Datatable.Inst.dtAttendanceReward[_targetId];

        int month = attendanceRaward.month;
        for (int i = 0; i < cellPrefabs.Length; i++)
        {
            // Cell ids follow month * 100 + day. For example, month 3 gives 301, 302 and so on for
            // the cells in order.
            cellPrefabs[i].SetData(month * 100 + i + 1, _targetId, isFirstLogin, MonoSingle<HomeLogic>.mThis);
        }

        this.gameObject.SetActive(true);
    }

    public void TouchCloseButton()
    {
        this.Hide(true);
    }
    public override void Hide(bool isFinishDisable = true, bool isDestroy = false) {
        // Runs on every hide, including the close button, before the base popup hides.
        Singleton<SubTutorialManager>.Instance.CheckTutorialRewardRecive();

        base.Hide(isFinishDisable, isDestroy);
    }
}
