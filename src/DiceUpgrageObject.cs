/*
 * Shows a scrolling list with one cell per dice in the dice datatable and carries out each cell's
 * actions as server requests. ShowPopup captures the table keys, installs the scroll view
 * delegates and reloads, so each created cell gets SetData with this object's callbacks. Buying
 * and leveling send a request, apply the returned user and dice data to the local store and
 * rebuild the list. Equipping only updates the user and moves the highlight between cells. Each
 * request runs as a coroutine that waits until its handle reports done.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Linq;
using LitJson;

public class DiceUpgrageObject : PopupUI
{
	[SerializeField] private ScrollView scrollView;
	[SerializeField] private DiceAIPopup diceAIPopup;

	/// <summary>
	/// Cell currently highlighted as equipped; set when the cell of the dice in use is built, and
	/// swapped after a successful equip.
	/// </summary>
	DiceUpgradeCellPrefab _equipCell;
	
	DiceUpgradeCellPrefab _targetCell;

	

	/// <summary>
	/// Dice ids in datatable key order; cell index i shows _keys[i].
	/// </summary>
	List<int> _keys = new List<int>();

	public void ShowPopup()
	{
		// The keys are captured before the delegates run, since both the cell count and cell
		// creation read _keys.
		_keys = Datatable.Inst.dtDice.Keys.ToList();

		SetScrollViewDelegate();
		scrollView.isInitOriginalContentWith = true;
		scrollView.reload();
		gameObject.SetActive(true);
	}

	private void SetScrollViewDelegate()
	{
		scrollView.countOfCellDelegate = () =>{
			return _keys.Count;
		};
		
		scrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>{
			var cellObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.DiceCellPrefab);
			cellObject.GetComponent<DiceUpgradeCellPrefab>().SetData(_keys[index], MonoSingle<HomeLogic>.mThis, BuyDiceCB, LevelUpDiceCB, EquipDiceCB, DiceAiCB, ReloadCB);

			// Marks the cell of the dice in use and remembers it so a later equip can clear it.
			if(_keys[index] == LDHandler.Inst.m_PlayUser.useDice)
			{
				_equipCell = cellObject.GetComponent<DiceUpgradeCellPrefab>();
				_equipCell.SetEquip(true);
			}

			contentsRectTransform.AddChild(cellObject);
			return cellObject;
		};
	}

	public void TouchCloseButton()
	{
		Hide();
	}

	public override void Hide (bool isFinishDisable = true, bool isDestroy = false)
	{
		base.Hide(isFinishDisable, isDestroy);
	}

	void BuyDiceCB(DiceUpgradeCellPrefab cell)
	{
		_targetCell = cell;
		BuyDice(_targetCell.dtDice.diceId);
	}

	void LevelUpDiceCB(DiceUpgradeCellPrefab cell)
	{
		_targetCell = cell;
		LevelUpDice(_targetCell.dice.id);
	}

	void EquipDiceCB(DiceUpgradeCellPrefab cell)
	{
		EquipDice(cell);
	}

	public void DiceAiCB(DiceUpgradeCellPrefab cell)
	{
		diceAIPopup.SetData(cell.dtDice.diceMoveAi);
	}

	/// <summary>
	/// Given to the cells to call after a shop visit, so the affordability tints reflect the new
	/// balance.
	/// </summary>
	void ReloadCB()
	{
		scrollView.reload();
	}

	//주사위 구매
	Coroutine BuyDice(int id)
	{
		return StartCoroutine(BuyDiceRoutine(id));
	}

	IEnumerator BuyDiceRoutine(int id)
	{
		Debug.LogWarning("BuyDice Start");
		
		ReqObject request = ReqObject.Create(REQ_CMDS.buyDice).AddParam("diceId", id);
		// The handle is disposed when the wait loop ends; on failure only an error is logged and
		// the list is left unchanged.
		using (var hd = PacketHandler.Request(request, 
		                                      recv => {
			var userData = recv.GetData(RES_CMDS.User);
			LDHandler.Inst.UpdateUser(userData);

			var diceList = recv.GetData(RES_CMDS.Dices);
			LDHandler.Inst.m_PlayUser.Dices.UpdateValues(diceList);

			scrollView.reload(null, false);
			
		}, 
		                                      obj=> {
			
			Debug.LogError((System.Object)obj);
			
		}))
		{
			while (!hd.isDone) yield return null;
		}
	}

	//주사위 레밸업
	Coroutine LevelUpDice(int id)
	{
		return StartCoroutine(LevelUpDiceRoutine(id));
	}
	
	IEnumerator LevelUpDiceRoutine(int id)
	{
		Debug.LogWarning("LevelUpDiceRoutine Start");

		ReqObject request = ReqObject.Create(REQ_CMDS.levelUpDice).AddParam("diceId", id);
		using (var hd = PacketHandler.Request(request, 
		                                      recv => {

			var userData = recv.GetData(RES_CMDS.User);
			LDHandler.Inst.UpdateUser(userData);

			var diceList = recv.GetData(RES_CMDS.Dices);
			LDHandler.Inst.m_PlayUser.Dices.UpdateValues(diceList);
			
			scrollView.reload(null, false);
			
		}, 
		obj=> {
			
			Debug.LogError((System.Object)obj);
			
		}))
		{
			while (!hd.isDone) yield return null;
		}
	}

	//장착
	Coroutine EquipDice(DiceUpgradeCellPrefab cell)
	{
		return StartCoroutine(EquipDiceRoutine(cell));
	}
	
	IEnumerator EquipDiceRoutine(DiceUpgradeCellPrefab cell)
	{
		Debug.LogWarning("EquipDiceRoutine Start");


		ReqObject request = ReqObject.Create(REQ_CMDS.setDice).AddParam("diceId", cell.dice.id);
		using (var hd = PacketHandler.Request(request, 
		                                      recv => {
			var userData = recv.GetData(RES_CMDS.User);
			LDHandler.Inst.UpdateUser(userData);

			// On success the previous cell loses the highlight before the new one gets it; no
			// reload is done, since only the selection changed.
			if(_equipCell != null)
			{
				_equipCell.SetEquip(false);
			}

			_equipCell = cell;
			_equipCell.SetEquip(true);

			
		}, 
		obj=> {
			
			Debug.LogError((System.Object)obj);
			
		}))
		{
			while (!hd.isDone) yield return null;
		}

		

		
	}
	
}
