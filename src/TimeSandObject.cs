/*
 * Runs the chronoglass panel for one dungeon. Start wires the single-use and bundle-use buttons,
 * SetData records the dungeon and callback and tints the buttons by rank and stock, and
 * PlayTimeSand checks both conditions again before handing the run to WorldLogic. The tint is only
 * a hint: the click path repeats the checks and shows an alert instead of running.
 */
using System;
using Common.ResourceManager;
using UnityEngine;
using UnityEngine.UI;

public class TimeSandObject : MonoBehaviour
{ 
    [SerializeField] private Button oneButton;
    [SerializeField] private Button moreButton;
    [SerializeField] private Text oneButtonText;
    [SerializeField] private Text moreButtonText;
    [SerializeField] private Text timeSandCountText;
    [SerializeField] private Image timeSandIconImage;

    private int _dungeonId;
    private Action _touchCB;


    private void Start()
    {
        timeSandIconImage.sprite = MonoSingle<WorldLogic>.mThis.GetSprite(Datatable.Inst.dtUIImage.GetML("ENUM_REWARDTYPE_CHRONOGLASS"));
        
        // Clearing first drops any listeners already assigned to the button. The lambdas read
        // _dungeonId at click time, so a SetData call made after Start still takes effect.
        this.oneButton.onClick.RemoveAllListeners();
        this.oneButton.onClick.AddListener(() =>
        {
            this.PlayTimeSand(this._dungeonId, isOne: true);
        });
        this.oneButtonText.text = string.Format(Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_CHRONOGLASS_BUTTON_USE_ONCE), 1);

        this.moreButton.onClick.RemoveAllListeners();
        this.moreButton.onClick.AddListener(() =>
        {
            this.PlayTimeSand(this._dungeonId, isOne: false);
        });
        this.moreButtonText.text = string.Format(Datatable.Inst.dtUIText.GetML(TextConst.WORLDMAP_CHRONOGLASS_BUTTON_USE), GameSetting.Inst.ChronoglassUseBundleCount);
    }

    public void SetData(int dungeonId, Action touchCB)
    {
        _dungeonId = dungeonId;
        _touchCB = touchCB;

        this.timeSandCountText.text = LDHandler.Inst.GetTimeSandCount().ToString();

        // When the dungeon's rank is not eligible, both buttons go gray no matter how many are
        // held.
        if (!LDHandler.Inst.IsEnableSandTimeRank(dungeonId))
        {
            this.oneButton.SetButtonColor(Color.gray);
            this.moreButton.SetButtonColor(Color.gray);
        }
        else
        {
            var having = LDHandler.Inst.GetTimeSandCount();
            var color = having < 1 ? Color.gray : Color.white;
            this.oneButton.SetButtonColor(color);

            // For example, with a bundle count of 10 and 4 held, the single button stays white and
            // the bundle button turns gray.
            color = having < GameSetting.Inst.ChronoglassUseBundleCount ? Color.gray : Color.white;
            this.moreButton.SetButtonColor(color);
        }
    }

    public void PlayTimeSand(int dungeonId, bool isOne)
    {
        if (!LDHandler.Inst.IsEnableSandTimeRank(dungeonId))
        {
            AlertManager.inst.ShowAlertView(TextConst.WORLDMAP_CHRONOGLASS_POPUP_RANK_TITLE, TextConst.WORLDMAP_CHRONOGLASS_POPUP_RANK_DESC, new TextConst[] { TextConst.COMMON_POPUP_CONFIRM });
            return;
        }

        var having = LDHandler.Inst.GetTimeSandCount();
        var isEnable = isOne ? having >= 1 : having >= GameSetting.Inst.ChronoglassUseBundleCount;

        if (!isEnable)
        {
            AlertManager.inst.ShowAlertView(TextConst.WORLDMAP_CHRONOGLASS_POPUP_COUNT_TITLE, TextConst.WORLDMAP_CHRONOGLASS_POPUP_COUNT_DESC, new TextConst[] { TextConst.COMMON_POPUP_CONFIRM });
            return;
        }

        // Raises WorldLogic's non-click panel, then runs the caller's callback, then starts the
        // run in WorldLogic.
        MonoSingle<WorldLogic>.mThis.nonClickPanel.gameObject.SetActive(true);

        if (_touchCB != null)
        {
            _touchCB();
        }
        MonoSingle<WorldLogic>.mThis.PlayTimeSand(dungeonId, isOne);
    }
}
