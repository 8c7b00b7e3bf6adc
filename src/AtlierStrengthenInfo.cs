/*
 * Shows a strengthen comparison between a target equipment in the left cell and an optional
 * resource equipment in the right cell. The target's stats are listed and scaled by the strengthen
 * table value for its current level. When a resource is chosen, the success rate, bonus values and
 * next-level stats are filled in. SetData must run before UpdateCellData, because it stores the
 * equip id and the left-cell callback that UpdateCellData reuses to redraw the left cell.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using static LDHandler;

public class AtlierStrengthenInfo : MonoBehaviour {
	[SerializeField]
	private StrengthenCell leftCell;
	[SerializeField]
	private StrengthenCell rightCell;
	[SerializeField]
	private Button cancelCheckButton;
	[SerializeField]
	private Text strengthenRate;
	[SerializeField]
	private Text bonusRate;
	[SerializeField]
	private Text bonusAddRate;
	[SerializeField]
	private Text originAttack;
	[SerializeField]
	private Text addAttack;
	[SerializeField]
	private Text attackTitleText;
	[SerializeField]
	private Text criticalTitleText;
	[SerializeField]
	private Text attackSpeedTitleText;
	[SerializeField]
	private Text originCritical;
	[SerializeField]
	private Text addCritical;
	[SerializeField]
	private Text originAttackSpeed;
	[SerializeField]
	private Text addAttackSpeed;

	private int _equipId;
	private Action<StrengthenCell> _touchLeftCellCB;
	private string _uiTextPrefix = "ENUM_STAT_";
	private string _noneText = "-";
	
	/// <summary>
	/// When disabled, the button is tinted gray (105/255 on each channel); when enabled, it goes
	/// back to white.
	/// </summary>
	public void SetCancelCheckButtonColor ( bool isEnable )
	{
		if ( isEnable == true ) {
			cancelCheckButton.SetButtonColor ( Color.white );
		} else {
			cancelCheckButton.SetButtonColor ( new Color ( 105f / 255f, 105f / 255f, 105f / 255f ) );
		}
	}

	/// <summary>
	/// Only one cell shows its selection image: the left cell when true, the right cell otherwise.
	/// </summary>
	public void SetState( bool isSelectLeft )
	{
		leftCell.SetSelectImage( isSelectLeft );
		rightCell.SetSelectImage( !isSelectLeft );
	}

	public void SetData(Equipment targetEquip, Equipment resourceEquip, Action<StrengthenCell> touchLeftCellCB, Action<StrengthenCell> touchRightCellCB)
	{
		// A null target leaves every text and cell as it was and keeps the previous _equipId.
		if(targetEquip == null)
			return;
		
		_equipId = targetEquip.id;
		_touchLeftCellCB = touchLeftCellCB;
		
		// Current values are base stats times the table value for the target's present strengthen
		// level, so a mainStat of 100 with a value of 1.2 displays 120.
		float strengthenValue = (float)Datatable.Inst.dtStrengthen[targetEquip.strengthen].value;

		attackTitleText.text = Datatable.Inst.dtUIText.GetML(string.Format ("{0}{1}", _uiTextPrefix, targetEquip.mainStatString.ToUpper ())); 
		// A sub stat equal to Stat.none shows "-" in its title, current and next columns.
		criticalTitleText.text = (targetEquip.subStatEnum1 == (int)Stat.none)
								 ? _noneText : Datatable.Inst.dtUIText.GetML(string.Format ("{0}{1}", _uiTextPrefix, targetEquip.subStat1String.ToUpper ())); 
		attackSpeedTitleText.text = (targetEquip.subStatEnum2 == (int)Stat.none)
									? _noneText : Datatable.Inst.dtUIText.GetML(string.Format ("{0}{1}", _uiTextPrefix, targetEquip.subStat2String.ToUpper ()));
		originAttack.text = Strings.GetStatValueString (targetEquip.mainStatEnum, targetEquip.mainStat * strengthenValue);
		originCritical.text = (targetEquip.subStatEnum1 == (int)Stat.none)
								 ? _noneText : Strings.GetStatValueString (targetEquip.subStatEnum1, targetEquip.subStat1 * strengthenValue);
		originAttackSpeed.text = (targetEquip.subStatEnum2 == (int)Stat.none)
									? _noneText : Strings.GetStatValueString (targetEquip.subStatEnum2, targetEquip.subStat2 * strengthenValue);
		
		// 좌측 장비 Cell 세팅
		leftCell.SetSelectBackImage(false);
		leftCell.SetEquipData(targetEquip, touchLeftCellCB);
		// 우측 장비 Cell 세팅
		if (resourceEquip == null)
		{
			rightCell.SetSelectBackImage(true);
			rightCell.SetSelectBackImage();
			// With no resource, the right cell is emptied and the rate and increment texts fall
			// back to "-", while the bonus increase is left blank.
			rightCell.SetEquipData(null, touchRightCellCB);
			strengthenRate.text = _noneText;
			bonusRate.text = _noneText;
			bonusAddRate.text = string.Empty;

			addAttack.text = _noneText;
			addCritical.text = _noneText;
			addAttackSpeed.text = _noneText;
		}
		else
		{
			// Rate rows are keyed by resource level minus target level, so a level 5 resource on a
			// level 3 target reads key 2.
			int levelDiff = Datatable.Inst.dtItemEquip[resourceEquip.dtItemEquipId].level
							 - Datatable.Inst.dtItemEquip[targetEquip.dtItemEquipId].level;
			// 강화 성공 확률
			rightCell.SetEquipData(resourceEquip, touchRightCellCB);
			// Rates are stored as fractions and multiplied by 100 for display, so 0.35 becomes
			// "35%".
			strengthenRate.text = (Datatable.Inst.dtStrengthenSuccessRate[levelDiff].successRate * 100).ToString() + "%";
			// 현재 강화 보너스
			bonusRate.text = (targetEquip.strengthenBonus * 100).ToString () + "%";
			// 보너스 증가량
			bonusAddRate.text = string.Format("+ {0}%", Datatable.Inst.dtStrengthenSuccessRate[levelDiff].failBonusRate * 100);
			// 강화시 증가량
			float strengthenValueAdd = (float)Datatable.Inst.dtStrengthen[targetEquip.strengthen + 1].value;

			// Next values use the table entry for strengthen + 1, which is the stat after one
			// successful strengthen.
			addAttack.text = Strings.GetStatValueString (targetEquip.mainStatEnum, targetEquip.mainStat * strengthenValueAdd);
			addCritical.text = (targetEquip.subStatEnum1 == (int)Stat.none)
				 ? _noneText : Strings.GetStatValueString (targetEquip.subStatEnum1, targetEquip.subStat1 * strengthenValueAdd);
			addAttackSpeed.text = (targetEquip.subStatEnum2 == (int)Stat.none)
				? _noneText : Strings.GetStatValueString (targetEquip.subStatEnum2, targetEquip.subStat2 * strengthenValueAdd);
		}
	}

	public void UpdateCellData()
	{
		// Checks EquipmentsSet first and falls back to Equipments, so the left cell shows the
		// stored equipment's latest data.
		var equip = (LDHandler.Inst.m_PlayUser.EquipmentsSet.ContainsKey(_equipId))
					? LDHandler.Inst.m_PlayUser.EquipmentsSet[_equipId]
				    : LDHandler.Inst.m_PlayUser.Equipments[_equipId];
		leftCell.SetEquipData(equip, _touchLeftCellCB);
	}

}
