/*
 * Lists every job that a unit can take, taken from the unit's comma-separated characterIds. Each
 * job is paired with the user's owned character, or with null when not owned, and shown in a
 * scroll view sorted by charUnlockValue. SetData must run first: it loads the cell prefab,
 * rebuilds the lists and sets up the scroll delegates. Pressing a cell's button sends a changeJob
 * request. On success, the returned unit data is stored, the owner's callback runs and the list is
 * re-sorted.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class DormJobList : MonoBehaviour
{
    #region member
    //<직업차수, 직업정보(null일경우 미해방상태)>
    private Dictionary<int, LDHandler.CharacterInfo> jobInfos = new Dictionary<int, LDHandler.CharacterInfo>();

    //<테이블 데이터 Id, CharacterInfo.Id> 키값으로 첫 번째 차수부터 등록 됨
    private List<int> _keys = new List<int>();

    //레벨 오름차순(true), 내림차순(false)
    bool isLevelSortDesc = true;

    [SerializeField] Image upArrowImage;
    [SerializeField] Image downArrowImage;
    [SerializeField] ScrollView scrollView;

    LDHandler.Unit _unit;
    System.Action _jobChangeCB;
    GameObject _cellObject;
    #endregion

    #region initalize

    public void SetData(LDHandler.Unit unit, System.Action jobChangeCB)
    {
        Singleton<SubTutorialManager>.Instance.RunChangeJob();

        var user = LDHandler.Inst.m_PlayUser;
        jobInfos.Clear();
        // Both collections are cleared so a repeated SetData starts fresh. Without this,
        // Dictionary.Add would throw on an id already present.
        _keys.Clear();

        // The prefab is loaded once here; each scroll cell is an instance of it.
        _cellObject = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>(Strings.Path.DormJobInfoCellPrefab, false);

        // Exactly one arrow is shown, and it matches the current sort direction.
        this.upArrowImage.gameObject.SetActive(!isLevelSortDesc);
        this.downArrowImage.gameObject.SetActive(isLevelSortDesc);

        _unit = unit;
        _jobChangeCB = jobChangeCB;

        var charInfoKeys = user.Characters.Keys.ToList();
        if (!string.IsNullOrEmpty(unit.dtUnitData.characterIds))
        {
            foreach (var caractersID in unit.dtUnitData.characterIds.Split(','))
            {
                // int.Parse throws if an entry is not a whole number. A repeated id in the list
                // throws at jobInfos.Add.
                var dtJobID = int.Parse(caractersID);
                var charInfoKey = 0;
                var isHas = false;

                // The scan does not stop at a match, so if several characters share the id, the
                // last one wins.
                for (int i = 0; i < charInfoKeys.Count; i++)
                {
                    if (user.Characters[charInfoKeys[i]].dtCharacterId == dtJobID)
                    {
                        charInfoKey = charInfoKeys[i];
                        isHas = true;
                    }
                }

                if (isHas)
                    jobInfos.Add(dtJobID, user.Characters[charInfoKey]);
                else
                    jobInfos.Add(dtJobID, null);

                _keys.Add(dtJobID);
            }
        }
        else
        {
            Debug.LogWarning("no have jobids!");
        }

        // Delegates must be set before SortListByLevel, because it reloads the scroll view through
        // them.
        TableDelegateInit();

        //정렬
        SortListByLevel();
    }
    #endregion
    #region network
    Coroutine ChangeJob(int charId)
    {
        return StartCoroutine(ChangeJobRoutine(charId));
    }

    IEnumerator ChangeJobRoutine(int charId)
    {
        LDHandler.User EditUser = LDHandler.Inst.m_PlayUser;
        // The overlay is hidden again in both the success and the error callback.
        LoadingManager.inst.ShowSoftLoading(0.3f);
        Debug.LogWarning("job change Send...Start");
        ReqObject ReqAccout = ReqObject.Create(REQ_CMDS.changeJob)
        .AddParam("uidUser", EditUser.uidUser)
        .AddParam("CharacterId", charId);

        // The success callback writes the server's unit data into the user, notifies the owner,
        // re-sorts and hides the loading overlay. On error a log is written and the overlay is hidden.
        using (PacketHandler hander = PacketHandler.Request(ReqAccout, (recv) =>
        {
            Debug.LogWarning("job change complete...");
            IDictionary data = recv.GetData(RES_CMDS.Unit);
            LDHandler.Unit unit = new LDHandler.Unit();
            AL.Util.GetFields(unit, data);
            EditUser.Units.UpdateValue(unit.unitId, data, null);

            if (_jobChangeCB != null)
                _jobChangeCB();

            SortListByLevel();

            LoadingManager.inst.HideSoftLoading();
        }, (obj) =>
        {
            Debug.LogError(obj);
            LoadingManager.inst.HideSoftLoading();
        }))
        {
            // Checks once per frame until the request finishes. The using block then disposes the
            // handler.
            while (!hander.isDone)
                yield return null;

            if (hander.isSucess)
                Debug.LogWarning("sucess");
            else
                Debug.LogWarning("fail");
        }
        yield break;
    }

    #endregion

    #region local methord
    /// <summary>
    /// The sort is by charUnlockValue, ascending when isLevelSortDesc is true and descending
    /// otherwise, and the comparer returns 0 for equal values.
    /// </summary>
    void SortListByLevel()
    {
        var user = LDHandler.Inst.m_PlayUser;
        // With true, a pair valued 3 and 1 compares to 1, so 1 sorts first.
        var order = isLevelSortDesc ? 1 : -1;
        _keys.Sort((x, y) =>
        {
            var jobIndex_x = Datatable.Inst.dtCharacter[x].charUnlockValue;
            var jobIndex_y = Datatable.Inst.dtCharacter[y].charUnlockValue;

            if (jobIndex_x > jobIndex_y)
                return order;
            else if (jobIndex_x < jobIndex_y)
                return -order;
            else
                return 0;
        });
        // Reload rebuilds the cells from the new _keys order.
        scrollView.reload(null, false);
    }

    void TableDelegateInit()
    {
        // Layout numbers for this list: content offset, view width and cell size.
        scrollView.SetContentLocalPositionX(-1.5f);
        scrollView.SetContentViewWidth(575f);
        scrollView.SetScrollViewValue(575f, 130, 0f, 0, 1);

        //셀의 길이
        scrollView.countOfCellDelegate = () =>
        {
            // The cell count follows _keys, so it changes whenever SetData rebuilds the list.
            return _keys.Count;
        };

        //셀 생성
        scrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>
        {
            //cellprefab.prefab의 AddChild와 같은 방식
            GameObject cell = Instantiate(_cellObject);
            // Each cell receives the unit, its table character id and the change-job handler.
            cell.GetComponent<JobCellPrefab>().SetData(_unit, _keys[index], TouchJobChangeButtonCB);
            contentsRectTransform.AddChild(cell);

            return cell;
        };
    }
    #endregion

    #region UI Callback

    public void TouchJobChangeButtonCB(int charId)
    {
        ChangeJob(charId);
    }

    public void TouchLevleSortButton()
    {
        // Flips the direction, shows the matching arrow and re-sorts immediately.
        isLevelSortDesc = !isLevelSortDesc;

        this.upArrowImage.gameObject.SetActive(!isLevelSortDesc);
        this.downArrowImage.gameObject.SetActive(isLevelSortDesc);

        SortListByLevel();
    }

    #endregion
}
