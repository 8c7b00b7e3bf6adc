/*
 * Shows one quest objective row: title, progress text and gauge, a completion mark and a shortcut
 * button. SetData fills all of them and stores the index and callback that TouchQuickButton
 * reports when tapped.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class QuestTargetObject : MonoBehaviour
{
    [SerializeField]
    private Text        titleText;

    [SerializeField]
    private GaugeBar    gaugeBar;

    [SerializeField]
    private Text        gaugeBarText;

    [SerializeField]
    private Button      quickButton;

    [SerializeField]
    private Image       completeImage;


    int             _index;
    Action<int>     _touchCB;








    public void SetData(int index, int currentCount, int targetCount, string titleStr, bool isEnableMoveScene, Action<int> touchCB)
    {
        _index              = index;
        _touchCB            = touchCB;

        titleText.text      = titleStr;

        gaugeBarText.text   = string.Format("{0} / {1}", currentCount, targetCount);
        gaugeBar.SetGauge(currentCount, targetCount);

        // Reaching or passing the target counts as done, e.g. 5 of 5 or 6 of 5. The shortcut is
        // then disabled even if moving scenes is allowed.
        bool isComplete                 = targetCount <= currentCount;
        completeImage.gameObject.SetActive(isComplete);

        quickButton.interactable        = isEnableMoveScene && !isComplete;

        quickButton.SetButtonEnableColor(quickButton.interactable);
    }


    public void TouchQuickButton()
    {
        if (_touchCB != null)
        {
            _touchCB(_index);
        }
    }
}
