/*
 * Fills one row of the dice list from the dice datatable and the player's owned dice, and sends
 * its button presses back to the owning list through callbacks passed to SetData. SetData must run
 * before any touch handler, since it stores the callbacks, the table row, the owned-dice entry and
 * the level-up cost that the handlers read. An unowned dice shows a buy price. An owned dice shows
 * its level, experience and level-up cost, or a single equip button once it reaches the level cap.
 * Unaffordable buttons and the equip buttons of the dice in use are tinted gray but stay
 * clickable, so the handlers check again on touch.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

using LitJson;

public class DiceUpgradeCellPrefab : MonoBehaviour
{
	[SerializeField] private Text nameText;
	[SerializeField] private Text levelText;
	[SerializeField] private Text levelGaugeText;
	[SerializeField] private Text speedGaugeText;
	[SerializeField] private Text accuracyGaugeText;
	[SerializeField] private Text aiText;

	[SerializeField] private GaugeBar levelGaugeBar;
	[SerializeField] private GaugeBar speedGaugeBar;
	[SerializeField] private GaugeBar accuracyGaugeBar;

	[SerializeField] private Text equipButtonText;
	[SerializeField] private Text buyButtonText;
	[SerializeField] private Text leftLevelUpButtonText;
	[SerializeField] private Text rightEquipButtonText;
	
	[SerializeField] private Image thumbImage;
	[SerializeField] private Image levelLimitedImage;
	[SerializeField] private Image levelGaugeBackImage;
	[SerializeField] private Image selectBGImage;
	[SerializeField] private Button equipButton;
	[SerializeField] private Button buyButton;
	[SerializeField] private Button leftLevelUpButton;
	[SerializeField] private Button rightEquipButton;
	[SerializeField] private Image buyPriceIcon;
	[SerializeField] private Image selectLabelIamge;

	/// <summary>
	/// Row from the dice datatable for this cell's id; the list owner reads its diceId and
	/// diceMoveAi.
	/// </summary>
	[HideInInspector]public _Datatable.Dice dtDice;
	/// <summary>
	/// The player's owned copy of this dice, or null when it is not owned; the level-up and equip
	/// handlers read its id.
	/// </summary>
	[HideInInspector]public LDHandler.Dice dice;

	/// <summary>
	/// Level used to index the per-level stat lists; it stays 1 for unowned dice, so they show
	/// first-level stats.
	/// </summary>
	private int _diceLevel = 1;
	/// <summary>
	/// Gold cost shown on the level-up button, computed in SetData and compared with the balance
	/// again on touch.
	/// </summary>
	private int _levelUpCose;
	
	private Action<DiceUpgradeCellPrefab> _buyCB;
	private Action<DiceUpgradeCellPrefab> _levelUpCB;
	private Action<DiceUpgradeCellPrefab> _equipCB;
	private Action<DiceUpgradeCellPrefab> _aiCB;
	private Action _reloadCB;

	public void SetData(int id, ISceneLogic scene, Action<DiceUpgradeCellPrefab> buyCB, Action<DiceUpgradeCellPrefab> levelUpCB, Action<DiceUpgradeCellPrefab> equipCB, Action<DiceUpgradeCellPrefab> aiCB, Action reloadCB)
	{
		_buyCB = buyCB;
		_levelUpCB = levelUpCB;
		_equipCB = equipCB;
		_aiCB = aiCB;

		_reloadCB = reloadCB;

		// Whether this lookup finds an owned dice decides which of the two layouts below is shown.
		dtDice = Datatable.Inst.dtDice[id];
		dice = LDHandler.Inst.m_PlayUser.Dices.ContainsKey(id) ? LDHandler.Inst.m_PlayUser.Dices[id] : null;

		nameText.text = dtDice.diceName;
		thumbImage.sprite = scene.GetSprite(dtDice.diceThumb.GetAtlasName(), dtDice.diceThumb.GetSpriteName());
		aiText.text = Datatable.Inst.dtDiceMoveAI[dtDice.diceMoveAi].name;
		if(dice  == null)
		{
			levelText.gameObject.SetActive(false);
			levelGaugeText.gameObject.SetActive(false);
			levelGaugeBar.gameObject.SetActive(false);
			levelLimitedImage.gameObject.SetActive(false);
			levelGaugeBackImage.gameObject.SetActive(false);
			equipButton.gameObject.SetActive(false);
			buyButton.gameObject.SetActive(true);
			leftLevelUpButton.gameObject.SetActive(false);
			rightEquipButton.gameObject.SetActive(false);
			selectBGImage.gameObject.SetActive(false);
			selectLabelIamge.gameObject.SetActive(false);
			 
			// The currency icon key is built from the money type name in upper case, so a crystal
			// price uses ENUM_MONEYTYPE_CRYSTAL.
			string resourceName = Datatable.Inst.dtUIImage["ENUM_MONEYTYPE_"+((MoneyType)dtDice.moneyType).ToString().ToUpper()].resourceName;
			buyPriceIcon.sprite = scene.GetSprite(resourceName.GetAtlasName(), resourceName.GetSpriteName());

			buyButtonText.text = dtDice.price.ToString();

			Color color = Color.white;
			


			// Gray marks a price above the current balance; any money type other than crystal or
			// gold leaves the button white and logs a warning.
			if(dtDice.moneyType == (int)MoneyType.crystal)
			{
				color = dtDice.price > LDHandler.Inst.m_PlayUser.Crystal ? Color.gray : Color.white;
			}
			else if (dtDice.moneyType == (int)MoneyType.gold)
			{
				color = dtDice.price > LDHandler.Inst.m_PlayUser.Gold ? Color.gray : Color.white;
			}
			else
			{
				Debug.LogWarning("dice monetType error : " + dtDice.moneyType);
			}

			buyButton.SetButtonColor(color);
		}
		else
		{
			_diceLevel = dice.level;
			// At or above the level cap, the limit image replaces the gauge and the single equip
			// button replaces the level-up and right equip pair.
			bool isLevelLimmit = dice.level >= GameSetting.Inst.DiceLevelMax;
			bool isSelectedDice = dice.id == LDHandler.Inst.m_PlayUser.useDice;
			levelText.gameObject.SetActive(true);
			levelGaugeText.gameObject.SetActive(true);
			levelGaugeBackImage.gameObject.SetActive(true);
			levelGaugeBar.gameObject.SetActive(!isLevelLimmit);
			levelLimitedImage.gameObject.SetActive(isLevelLimmit);
			
			// Reddish level text marks a dice at the cap.
			levelText.color = isLevelLimmit ? new Color(1f, 61/255f, 56/255f) : Color.white;
			
			levelText.text = Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_LEVEL) + dice.level;
			levelGaugeText.text = !isLevelLimmit ? string.Format("{0}/{1}", dice.currnetExp, dice.currentTargetExp) : Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_LEVEL_LIMITED);
			levelGaugeBar.SetGauge(dice.currnetExp, dice.currentTargetExp);
			equipButton.gameObject.SetActive(isLevelLimmit);
			buyButton.gameObject.SetActive(false);
			leftLevelUpButton.gameObject.SetActive(!isLevelLimmit);
			rightEquipButton.gameObject.SetActive(!isLevelLimmit);

			// Gray equip buttons mark the dice already in use; TouchEquipButton ignores presses on
			// it.
			Color color = isSelectedDice ? Color.gray : Color.white;
			rightEquipButton.SetButtonColor(color);
			equipButton.SetButtonColor(color);

			Debug.LogWarning("isSelectedDice  : " + isSelectedDice);
			selectBGImage.gameObject.SetActive(isSelectedDice);
			selectLabelIamge.gameObject.SetActive(isSelectedDice);

			if(!isLevelLimmit)
			{
				// The level-up cost scales with the experience still missing: ceil(levelUpPrice ×
				// table levelUpCost × (1 − exp/targetExp)). For example, 10 × 3 = 30 with 25 of
				// 100 exp gives 30 × 0.75 = 22.5, shown as 23.
				float levelRatio = (1 - (float)dice.currnetExp/(float)dice.currentTargetExp);
				float diceLevelUpCost = (float)(dtDice.levelUpPrice * Datatable.Inst.dtDiceExp[dice.level].levelUpCost);
				_levelUpCose = Mathf.CeilToInt(diceLevelUpCost*levelRatio);

				leftLevelUpButtonText.text = _levelUpCose.ToString();
				color = _levelUpCose > LDHandler.Inst.m_PlayUser.Gold ? Color.gray : Color.white;
				leftLevelUpButton.SetButtonColor(color);
			}
		}

		// speed and excellentBonus hold comma-separated per-level values indexed by level − 1;
		// parsing with the invariant culture keeps the dot as the decimal separator on any device
		// locale.
		string[] dtDiceSpeedArray = dtDice.speed.Split(',');
		float speed = float.Parse(dtDiceSpeedArray[_diceLevel-1], System.Globalization.CultureInfo.InvariantCulture);
		string[] dtDiceExcellentBonusArray = dtDice.excellentBonus.Split(',');
		float excellentBonus = float.Parse(dtDiceExcellentBonusArray[_diceLevel-1], System.Globalization.CultureInfo.InvariantCulture);
		// The value at the level cap is shown next to the current bonus as its maximum.
		float excellentBonusMax = float.Parse(dtDiceExcellentBonusArray[GameSetting.Inst.DiceLevelMax-1], System.Globalization.CultureInfo.InvariantCulture);

		speedGaugeText.text = string.Format(Datatable.Inst.dtUIText.GetML(TextConst.HOME_DICE_STAT_SPEED_DESC), speed);
		// Bonus values are stored as fractions and shown as percents.
		accuracyGaugeText.text = string.Format(Datatable.Inst.dtUIText.GetML(TextConst.HOME_DICE_STAT_EXCELLENTBONUS_DESC), excellentBonus*100f, excellentBonusMax*100f);
		
		// The speed gauge shows speed above DiceUISpeedFactor against DiceUISpeedMax, both scaled
		// by 100: speed 1.5 with a factor of 0.5 fills 100 of a 200 maximum when the max setting
		// is 2.
		int speedGauge = (int)((speed - GameSetting.Inst.DiceUISpeedFactor) * 100);
		speedGaugeBar.SetGauge(speedGauge, (int)(GameSetting.Inst.DiceUISpeedMax*100));

		// Accuracy fills linearly between the configured minimum and maximum bonus: 0.3 in a range
		// of 0.1 to 0.5 gives 50 percent.
		accuracyGaugeBar.SetPercent((int)(((excellentBonus - GameSetting.Inst.DiceUIExcellentBonusMin)/(GameSetting.Inst.DiceUIExcellentBonusMax-GameSetting.Inst.DiceUIExcellentBonusMin))*100));
	}

	/// <summary>
	/// Toggles the equipped highlight and the equip button tint without rebuilding the cell; the
	/// list calls it when the equipped dice changes.
	/// </summary>
	public void SetEquip(bool isSelect)
	{
		selectBGImage.gameObject.SetActive(isSelect);
		selectLabelIamge.gameObject.SetActive(isSelect);
		Color color = isSelect ? Color.gray : Color.white;
		rightEquipButton.SetButtonColor(color);
		equipButton.SetButtonColor(color);
	}

	public void TouchEquipButton()
	{
		// Pressing equip on the dice already in use does nothing.
		if(dice.id == LDHandler.Inst.m_PlayUser.useDice)
		{
			return;
		}

		if(_equipCB != null)
		{
			_equipCB(this);
		}
	}

	public void TouchLevelUpButton()
	{
		// The gold balance is checked again on touch, because the gray tint does not block the
		// press.
		if(_levelUpCose > LDHandler.Inst.m_PlayUser.Gold)
		{
			AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_GOLD_TITLE), 
				Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_GOLD_TEXT), new string[]{
				Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_GOLD_BUTTON),
				Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CANCEL)}, 
				false, (view, btn) =>
				{
					// Only the gold button opens the gold shop. The list reloads after the shop
					// closes, so the price colors reflect the new balance.
					ShopObject.ShowInventory(MonoSingle<HomeLogic>.mThis, ShopType.gold, () =>
					{
						if(_reloadCB != null)
						{
							_reloadCB();
						}
					});
				});
			return;
		}
		
		if(_levelUpCB != null)
		{
			_levelUpCB(this);
		}
	}

	public void TouchBuyButton()
	{
		// Branches on the dice's money type; a type that is neither gold nor crystal makes the
		// press do nothing. When funds are short, the matching alert opens instead of the buy
		// callback.
		if(dtDice.moneyType == (int)MoneyType.gold)
		{
			if(dtDice.price > LDHandler.Inst.m_PlayUser.Gold)
			{
				AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_GOLD_TITLE),
					Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_GOLD_TEXT), new string[]{
					Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_GOLD_BUTTON),
					Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CANCEL)}, 
					false, (view, btn) =>
					{
					ShopObject.ShowInventory(MonoSingle<HomeLogic>.mThis, ShopType.gold, () =>
						{
							if(_reloadCB != null)
							{
								_reloadCB();
							}
						});
					});
				return;
			}
			
			if(_buyCB != null)
			{
				_buyCB(this);
			}
			
			return;
		}
		
		if(dtDice.moneyType == (int)MoneyType.crystal)
		{
			if(dtDice.price > LDHandler.Inst.m_PlayUser.Crystal)
			{
				AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CRYSTAL_TITLE),
				                                Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CRYSTAL_TEXT), new string[]{
					Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CRYSTAL_BUTTON),
					Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CANCEL)}, 
				                                false, (view, btn) =>
				                                {
					// Same flow as the gold case, with crystal texts and the crystal shop.
					ShopObject.ShowInventory(MonoSingle<HomeLogic>.mThis, ShopType.crystal, () =>
						{
							if(_reloadCB != null)
							{
								_reloadCB();
							}
						});
				});
				return;
			}
			
			if(_buyCB != null)
			{
				_buyCB(this);
			}
		}
	}


	/// <summary>
	/// Hands the cell to the list owner, which opens the movement-AI popup for this dice.
	/// </summary>
	public void TouchDiceAIButton()
	{
		if(_aiCB != null)
		{
			_aiCB(this);
		}
	}
}
