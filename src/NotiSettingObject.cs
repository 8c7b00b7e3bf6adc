/*
 * Settings panel for push notifications: one master switch plus four category switches (energy,
 * battle energy, event, rare box). Start copies each flag from SettingManager and draws the
 * checkboxes. Each touch handler writes the new value to SettingManager, saves at once and redraws
 * only its own checkbox. The master switch also greys out or restores the category buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotiSettingObject : MonoBehaviour
{
	[SerializeField] private Image[] allCheckImages;
	[SerializeField] private Image[] energyCheckImages;
	[SerializeField] private Image[] battleEnergyCheckImages;
	[SerializeField] private Image[] eventCheckImages;
	[SerializeField] private Image[] rareBoxCheckImages;
	[SerializeField] private Button[] energyCheckButtons;
	[SerializeField] private Button[] battleEnergyCheckButtons;
	[SerializeField] private Button[] eventCheckButtons;
	[SerializeField] private Button[] rareBoxCheckButtons;

	/// <summary>
	/// These defaults are overwritten in Start before anything is shown.
	/// </summary>
	private bool _isAllEnable = true;
	private bool _isEnergyEnable = true;
	private bool _isBattleEnergyEnable = false;
	private bool _isEventEnable = false;
	private bool _isRareBoxEnable = true;

	void Start()
	{
		_isAllEnable = SettingManager.Inst.isUsePush;
		_isEnergyEnable = SettingManager.Inst.isEnableEnergyPush;
		_isBattleEnergyEnable = SettingManager.Inst.isEnableBattleEnergyPush;
		_isEventEnable = SettingManager.Inst.isEnableEventPush;
		_isRareBoxEnable = SettingManager.Inst.isEnableRareBoxPush;

		this.SetButtonEnable(this.allCheckImages, _isAllEnable);
		this.SetButtonEnable(this.energyCheckImages, _isEnergyEnable);
		this.SetButtonEnable(this.battleEnergyCheckImages, _isBattleEnergyEnable);
		this.SetButtonEnable(this.eventCheckImages, _isEventEnable);
		this.SetButtonEnable(this.rareBoxCheckImages, _isRareBoxEnable);
		// Greys the category buttons when the master switch starts off.
		this.SetButtonsEnableColor(_isAllEnable);
	}

	/// <summary>
	/// Each images array holds a pair: index 0 is the checked image and index 1 the unchecked one,
	/// so exactly one of the two is visible.
	/// </summary>
	private void SetButtonEnable(Image[] images, bool isEnable)
	{
		images[0].gameObject.SetActive(isEnable);
		images[1].gameObject.SetActive(!isEnable);
	}

	public void TouchAllCheckButton(bool isEnable)
	{
		// Touching the state that is already set does nothing, so nothing is saved and nothing is
		// redrawn.
		if (_isAllEnable == isEnable)
		{
			return;
		}

		// Switching the master off leaves the category flags as they are; it only greys their
		// buttons and blocks their handlers.
		SettingManager.Inst.isUsePush = _isAllEnable = isEnable;

		SettingManager.Inst.SaveSettingData();
		this.SetButtonEnable(this.allCheckImages, _isAllEnable);
		this.SetButtonsEnableColor(_isAllEnable);
	}

	public void TouchEnergyCheckButton(bool isEnable)
	{
		// While the master switch is off, category touches are ignored, so the greyed buttons
		// can't change their flags.
		if (_isAllEnable == false || _isEnergyEnable == isEnable)
		{
			return;
		}

		SettingManager.Inst.isEnableEnergyPush = _isEnergyEnable = isEnable;

		SettingManager.Inst.SaveSettingData();
		this.SetButtonEnable(this.energyCheckImages, _isEnergyEnable);
	}

	public void TouchBattleEnergyCheckButton(bool isEnable)
	{
		if (_isAllEnable == false || _isBattleEnergyEnable == isEnable)
		{
			return;
		}

		SettingManager.Inst.isEnableBattleEnergyPush = _isBattleEnergyEnable = isEnable;

		SettingManager.Inst.SaveSettingData();
		this.SetButtonEnable(this.battleEnergyCheckImages, _isBattleEnergyEnable);
	}

	public void TouchEventCheckButton(bool isEnable)
	{
		if (_isAllEnable == false || _isEventEnable == isEnable)
		{
			return;
		}

		SettingManager.Inst.isEnableEventPush = _isEventEnable = isEnable;

		SettingManager.Inst.SaveSettingData();
		this.SetButtonEnable(this.eventCheckImages, _isEventEnable);
	}

	public void TouchRareBoxCheckButton(bool isEnable)
	{
		if (_isAllEnable == false || _isRareBoxEnable == isEnable)
		{
			return;
		}

		SettingManager.Inst.isEnableRareBoxPush = _isRareBoxEnable = isEnable;

		SettingManager.Inst.SaveSettingData();
		this.SetButtonEnable(this.rareBoxCheckImages, _isRareBoxEnable);
	}

	private void SetButtonsEnableColor(bool isEnable)
	{
		// Off gives grey and on gives white. Both buttons of every category pair get the same
		// colour.
		Color buttonColor = isEnable == false ? Color.gray : Color.white;
		GameExtendsMethod.SetButtonColor(this.energyCheckButtons[0], buttonColor);
		GameExtendsMethod.SetButtonColor(this.energyCheckButtons[1], buttonColor);
		GameExtendsMethod.SetButtonColor(this.battleEnergyCheckButtons[0], buttonColor);
		GameExtendsMethod.SetButtonColor(this.battleEnergyCheckButtons[1], buttonColor);
		GameExtendsMethod.SetButtonColor(this.eventCheckButtons[0], buttonColor);
		GameExtendsMethod.SetButtonColor(this.eventCheckButtons[1], buttonColor);
		GameExtendsMethod.SetButtonColor(this.rareBoxCheckButtons[0], buttonColor);
		GameExtendsMethod.SetButtonColor(this.rareBoxCheckButtons[1], buttonColor);
	}
}
