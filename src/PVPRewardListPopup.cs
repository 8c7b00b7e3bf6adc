/*
 * PVPRewarCellPrefab draws one reward row and can highlight it. PVPRewardListPopup collects the
 * reward ids of one season reward group and picks the row matching the player's rank. It hands
 * both to a scroll view, whose cell delegate creates a row prefab for each id. After the first
 * completed reload, later SetData calls only show the popup again.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PVPRewarCellPrefab : MonoBehaviour {

    [SerializeField] UnityEngine.UI.Text titleText;
    [SerializeField] UnityEngine.UI.Text crystalText;
    [SerializeField] UnityEngine.UI.Text pvpCoinText;

    [SerializeField] UnityEngine.UI.Image selectImage;

    public void SetData(_Datatable.PVPReward pvpReward, bool isMyRank) {

        // rewardType 1 is an absolute rank, shown as the number followed by the rank label; any
        // other type is shown as the "upper" label with a percentage.
        if(pvpReward.rewardType == 1) {
            titleText.text = string.Format("{0}{1}", pvpReward.rankValue, TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.PVP_INFO_RANK));
        } else {
            titleText.text = string.Format("{0} {1}%", TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.PVP_INFO_RANK_UPPER), pvpReward.rankValue.ToString());
        }

        crystalText.text = pvpReward.crystalValue.ToString();
        pvpCoinText.text = pvpReward.pvpcoinValue.ToString();

        selectImage.gameObject.SetActive(isMyRank);
    }
}

public class PVPRewardListPopup : PopupUI {

    [SerializeField] ScrollView scrollView;

    List<int> _rewardKey;
    bool _isInit;

    int _myRank;
    int _pvpUserCount;
    int _myCurrentRankId;

    public void SetData(int seasonRewardId, int myRank, int pvpUserCount) {

        // Once _isInit is set, new arguments are ignored, and the earlier list and highlight are
        // shown as they were.
        if(_isInit) {
            gameObject.SetActive(true);
            return;
        }

        _myRank = myRank;
        _pvpUserCount = pvpUserCount;

        // Clamping to 1 avoids dividing by zero; with no users, the percent becomes myRank × 100.
        if (_pvpUserCount == 0) {
            _pvpUserCount = 1;
        }

        // Example: rank 30 among 1000 users gives 3.0 percent.
        float myPercent = (float) _myRank / (float) _pvpUserCount * 100;
        int currentRankId = int.MaxValue;
        int myValueRankId = 0;
        _rewardKey = new List<int>();

        var listDtPVPReward = Datatable.Inst.dtPVPReward;
        foreach (var pvpReward in listDtPVPReward.Values) {

            // 시즌 수준이 같은것만
            if(pvpReward.rewardGroup == seasonRewardId) {

                _rewardKey.Add(pvpReward.id);

                if(pvpReward.rewardType == 1) {       // 1: 절대값 , 2: 상위 퍼센트 

                    if(pvpReward.rankValue == _myRank) {
                        myValueRankId = pvpReward.id;;
                    }

                } else if (myValueRankId == 0 && pvpReward.rankValue >= myPercent && currentRankId >= pvpReward.rankValue) {
                    _myCurrentRankId = pvpReward.id;
                    currentRankId = pvpReward.rankValue;
                }
            }
        }

        // A rank of 0 clears the percentage pick, so no percent row is highlighted.
        if(_myRank == 0) {
            _myCurrentRankId = 0;
        }

        // An exact absolute-rank match overrides the percentage pick.
        if(myValueRankId != 0) {
            _myCurrentRankId = myValueRankId;
        }

        // Sorting makes the rows appear in ascending id order, not in the table's enumeration
        // order.
        _rewardKey.Sort();

        InitScrollView();

        gameObject.SetActive(true);
        // _isInit is set only when the reload finishes, so a call before then rebuilds everything.
        scrollView.reload(delegate() {
            _isInit = true;
        }, false);
    }

    private void InitScrollView() {
        // Both delegates read _rewardKey and _myCurrentRankId when a cell is built, so those
        // fields must already be filled.
        scrollView.countOfCellDelegate = () => _rewardKey.Count;
        scrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) => {
            var obj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.PVPRewardListCellPrefab);

            var key = _rewardKey[index];
            obj.GetComponent<PVPRewarCellPrefab>().SetData(Datatable.Inst.dtPVPReward[key], _myCurrentRankId == key);

            contentsRectTransform.AddChild(obj);

            return obj;
        };
    }

    public override void Hide(bool isFinishDisable = true, bool isDestroy = false) {
        base.Hide(isFinishDisable, isDestroy);        
    }

    public void TouchCloseButton() {
        Hide();
    }
}
