/*
 * Lists characters by unit id in a vertical list of cells and calls an end callback whenever the
 * popup hides. A null or empty id array stores the callback but leaves the popup hidden.
 */
using System;
using UnityEngine;

public class TimeSandCharLevelUpPopup : PopupUI
{
    [SerializeField]
    private ScrollView scrollView = null;
    [SerializeField]
    private UnityEngine.UI.Button thisButton = null;
    

    private Action _endCB = null;
    private int[] _ids = new int[0];

    public void ShowPopup(int[] ids , Action endCB)
    {
        _endCB = endCB;

        if(ids == null || ids.Length < 1)
        {
            return;
        }

        _ids = ids;
        SetScrollViewDelegate();
        scrollView.reload(null);
        gameObject.SetActive(true);
    }

    private void SetScrollViewDelegate()
    {
        // The list scrolls vertically; each cell reads its unit id from _ids at the time it is
        // built.
        scrollView.isInitOriginalContentWith = true;
        scrollView.SetHorizontalScroll(false);
        scrollView.countOfCellDelegate = () =>
        {
            return _ids.Length;
        };

        scrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>
        {
            var obj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.TimeSandCharCellPrefab);
            obj.GetComponent<TimeSandCharCellPrefab>().SetData(_ids[index],WorldLogic.mThis);
            contentsRectTransform.AddChild(obj);
            return obj;
        };
    }

    public void TouchCloseButton()
    {
        Hide();
    }

    public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        // The end callback runs on every hide, including the close button, before the base hide.
        if (_endCB != null) _endCB();
        base.Hide(isFinishDisable, isDestroy);
    }
}
