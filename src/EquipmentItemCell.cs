/*
 * List cell for one owned equipment item: SetData fills the ItemCell display from the item's table
 * row, the owning character's name and a "new" flag, and check box changes are forwarded to
 * onChangeCheck. GetMaxSizeDelta reports the largest size among the cell's rect transforms.
 */
using UnityEngine;
using System;

public class EquipmentItemCell : ItemCell,IRectTransformSize {

	[SerializeField] private CheckButton m_SingleCheckButton;

	LDHandler.Equipment m_Itemdata;

	[HideInInspector] public Action<EquipmentItemCell,bool> onChangeCheck;

	public bool IsChecked
	{
		get { return m_SingleCheckButton.Checked; }
		set {
			// The check button is written only when the value actually changes.
			if (value != m_SingleCheckButton.Checked) {
				m_SingleCheckButton.Checked = value;
			}
			
		}
	}

	public LDHandler.Equipment Itemdata {
		get {
			return m_Itemdata;
		}
	}

	protected override  void Awake() {
		base.Awake();
		// Hooked in Awake so check changes made after creation reach onChangeCheck.
		m_SingleCheckButton.onChecked = OnChangeCheck;
	}

	void OnChangeCheck(bool _bCheck) {
		if (onChangeCheck != null) onChangeCheck(this,_bCheck);
	}

	public EquipmentItemCell SetData(LDHandler.Equipment _equipData,ISceneLogic _logic)
	{
		var MyUser = LDHandler.Inst.m_PlayUser;

		m_Itemdata = _equipData;
		var dtItemEquip = Datatable.Inst.dtItemEquip[_equipData.dtItemEquipId];
		var gradeSprite = _logic.GetSprite(dtItemEquip.thumbnail.GetAtlasName() , dtItemEquip.thumbnail.GetSpriteName());
		// An empty owner name when useCharacterId is 0, otherwise the owning character's name.
		var useCharacterName = _equipData.useCharacterId == 0 ? string.Empty : MyUser.Characters[_equipData.useCharacterId].UnitName;
		
		// The "new" flag is true when this equipment id is in the global new-equipment list.
		var newFlag = GameDataManager.inst.equipNewList.Contains(_equipData.id);
		SetInfo (gradeSprite, dtItemEquip.itemName, useCharacterName, dtItemEquip.level, _equipData.strengthen
		         , _equipData.grade, (AttackType)dtItemEquip.typeId, (Attr)dtItemEquip.attrId, _logic, newFlag);

		return this;
	}

	/// <summary>
	/// Takes the per-axis maximum over all rect transforms, so x and y may come from different
	/// ones: (100, 20) and (40, 80) give (100, 80).
	/// </summary>
	public UnityEngine.Vector2 GetMaxSizeDelta()
	{
		Vector2 maxSizeDelta = Vector2.zero;
		var rectTransforms = this.GetAllComponents<RectTransform> ();
		
		foreach (RectTransform t in rectTransforms) {
			var sizeDelta = t.sizeDelta;
			maxSizeDelta.x = Mathf.Max(sizeDelta.x,maxSizeDelta.x);
			maxSizeDelta.y = Mathf.Max(t.sizeDelta.y, maxSizeDelta.y );
		}
		
		return maxSizeDelta;
	}
}
