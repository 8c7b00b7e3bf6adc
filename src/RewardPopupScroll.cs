/*
 * A popup that lists reward entries in a horizontal ScrollView, with arrows that appear only when
 * the content is wider than the view. SetData stores the list and scene that the cell delegates
 * read, registers those delegates and reloads the view. Closing through Hide runs the optional
 * callback once before the base hide.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardPopupScroll : PopupUI
{
    [SerializeField]
    Text titleText;
    [SerializeField]
    Text subTitleText;
    [SerializeField]
    GameObject leftArrow;
    [SerializeField]
    GameObject rightArrow;
    [SerializeField]
    ScrollView scrollView;



	List<RewardObject> _postalRewardList;
    ISceneLogic _scene;
    // Runs once when the popup is closed.
    System.Action _callback;
	public void SetData(List<RewardObject> postalRewardList, string title, ISceneLogic scene, string subTitleStr = null, System.Action callback = null)
    {
        _callback = callback;
        _postalRewardList = postalRewardList;
        _scene = scene;
        titleText.text = title;
        if(subTitleText != null)
        {
            subTitleText.text = subTitleStr == null ? string.Empty : subTitleStr;
        }

        RewardScrollViewInit();
        scrollView.isInitOriginalContentWith = true;
        // After reload, the content width is compared with the view width. If the content is
        // wider, scrolling is enabled and the arrows follow the normalised x position: at 0 only
        // the right arrow shows, at 1 only the left, and in between both show.
        scrollView.reload(() =>
        {
            Rect position = scrollView.GetComponent<ScrollRect>().content.rect;
            if (position.width > scrollView.GetComponent<RectTransform>().rect.width)
            {
                leftArrow.gameObject.SetActive(false);
                rightArrow.gameObject.SetActive(true);
                scrollView.GetComponent<ScrollRect>().horizontal = true;
                scrollView.GetComponent<ScrollRect>().onValueChanged.AddListener((y) =>
                {
                    leftArrow.gameObject.SetActive(y.x > 0);
                    rightArrow.gameObject.SetActive(y.x < 1);
                });
            }
            else
            {
                scrollView.GetComponent<ScrollRect>().horizontal = false;
                leftArrow.gameObject.SetActive(false);
                rightArrow.gameObject.SetActive(false);
            }
        }, false);
        this.gameObject.SetActive(true);
    }

	public void TouchCloseButton()
    {
        Hide();
	}

    public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        // The callback is cleared before it is invoked, so a second Hide, or one triggered from
        // inside the callback, does not run it again.
        System.Action cb = _callback;
        _callback = null;
        if (cb != null)
            cb();

        base.Hide(isFinishDisable, isDestroy);
    }
    void RewardScrollViewInit()
    {
        // The delegates read _postalRewardList and _scene when they are called, so they use the
        // values from the latest SetData. Each cell comes from the factory and is appended under
        // the content.
        scrollView.countOfCellDelegate = () =>
        {
            return _postalRewardList.Count;
        };
        scrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>
        {
            GameObject cell = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.PostalRewardCellPrefab);
            cell.GetComponent<PostalRewardCellPrefab>().SetData(_postalRewardList[index], _scene);

            contentsRectTransform.AddChild(cell);

            return cell;
        };
    }
}
