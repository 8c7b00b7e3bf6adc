/*
 * Fills an alert popup from AlertData. It sets the three labels, shows a button layout chosen by
 * the number of titles, and binds each visible button to its title and callback. Closing is
 * reported through hidePopupDelegate unless NotClose was set; in that case both button clicks and
 * Hide leave the popup open.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

public class AlertData 
{
	public string title;
	public string subTitle;
	public string contents;
	public string[] buttonTitles;

	public AlertData(string title, string subTitle, string contents, string[] buttonTitles)
	{
		this.title = title;
		this.subTitle = subTitle;
		this.contents = contents;
		this.buttonTitles = buttonTitles;
	}
}

public class AlertView : PopupUI {

	[SerializeField]
	private Text titleLabel;

	[SerializeField]
	private Text subTitleLabel;

	[SerializeField]
	private Text contentsLabel;

	[SerializeField]
	List<Button> buttons = new List<Button>();

	[SerializeField]
	private Image thisImage;

	[SerializeField]
	private Button backgroundButton;
	
	private bool[] bools_;
	private bool m_NotClose;

	public HidePopupDelegate hidePopupDelegate;

	public void ShowAlerView(AlertData data, bool isEnableOutsideTouch, System.Action<AlertView, Button> [] cbs, bool NotClose)
	{
		setData(data, isEnableOutsideTouch, cbs, NotClose);
	}

	private void setData(AlertData data, bool isEnableOutsideTouch, System.Action<AlertView, Button> [] cbs, bool NotClose = false)
	{
		if (data == null) return;
		m_NotClose = NotClose;

		AlertData temp = data;
		titleLabel.text = temp.title;
		subTitleLabel.text = temp.subTitle;
		contentsLabel.text = temp.contents;

		int temp_i = 0;
		// Without outside touch, the background button keeps whatever listeners the prefab already
		// had.
		if(isEnableOutsideTouch)
		{
			backgroundButton.onClick.RemoveAllListeners();
			backgroundButton.onClick.AddListener(() => { 
				if(hidePopupDelegate != null && !m_NotClose)
					hidePopupDelegate(this);
			});
		}

		// Six button slots are split into layouts: one title uses slot 0, two titles use slots
		// 1-2, and three titles use slots 3-5. buttons needs no more than six entries, since
		// bools_ has six.
		switch (temp.buttonTitles.Length) 
		{
		case 1:
			bools_ = new bool[]{ true, false, false, false, false, false};
			break;
		case 2:
			bools_ = new bool[]{ false, true, true, false, false, false};
			break;
		case 3:
			bools_ = new bool[]{ false, false, false, true, true, true};
			break;
		}


		for (int i = 0; i < buttons.Count; i++) 
		{
			Button btn = buttons[i];
			btn.interactable = true;
			btn.gameObject.SetActive(bools_[i]);
			btn.onClick.RemoveAllListeners();

			// temp_i counts visible slots, so the k-th visible button gets cbs[k] and
			// buttonTitles[k]; with two titles, slot 1 gets index 0 and slot 2 gets index 1.
			if(bools_[i]) 
			{
				var cb = cbs[temp_i];
				btn.onClick.AddListener(() => 
				{ 
					if (cb != null)
					{
						// The button is disabled before the callback runs, so a second tap cannot
						// fire it again while the popup stays open.
						btn.interactable = false;
						cb(this, btn); 
					}
					if(hidePopupDelegate != null && !m_NotClose)
						hidePopupDelegate(this);
					Sounds.click();
				});

				if(btn.GetComponentInChildren<Text>() != null) {
					btn.GetComponentInChildren<Text>().text = temp.buttonTitles[temp_i];
				}
				temp_i++;
			}
		}
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Always hides with destroy, whatever arguments are passed.
	/// </summary>
	public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
	{
		if (m_NotClose)
			return;
		base.Hide(true, true);
	}

	public delegate void HidePopupDelegate(AlertView view);
}
