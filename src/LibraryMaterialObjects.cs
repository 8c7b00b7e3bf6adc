/*
 * Lists crafting materials grouped by material type, with one scroll view per type and filter
 * buttons that switch between them. The first OnEnable builds localized type names, which serve as
 * both button titles and dictionary keys. SetList then groups each material id under its type's
 * name, and each scroll view is wired to one big cell holding that group. Filter button i, scroll
 * view i and MaterialType i+1 belong together, and _type holds the current selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LibraryMaterialObjects : MonoBehaviour
{
	[SerializeField]
	private LibraryFilterButton[] libraryFilterButtons;

	[SerializeField]
	private ScrollView[] scrollViews;

	[SerializeField]
	private MaterialDungeonInfoPopup materialDungeonInfoPopup;

	/// <summary>
	/// Guards the one-time build, so re-enabling the panel keeps the existing lists.
	/// </summary>
	private bool _isInit;

	private MaterialType _type = MaterialType.metal;

	private Dictionary<string, List<int>> materialDictionary = new Dictionary<string, List<int>>();

	private List<string> _keys = new List<string>();

	private void OnEnable()
	{
		if (!_isInit)
		{
			LoadingManager.inst.ShowSoftLoading(0.3f);
			for (int i = 0; i < libraryFilterButtons.Length; i++)
			{
				string text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, $"{Strings.Prefix.materialType}{((MaterialType)(i + 1)).ToString().ToUpper()}");
				libraryFilterButtons[i].SetActive((int)_type - 1 == i);
				libraryFilterButtons[i].SetTitle(text);
				_keys.Add(text);
			}
			// SetList needs _keys filled by the loop above, and ScrollViewDelegateInit in turn
			// needs the dictionary built here.
			SetList();
			ScrollViewDelegateInit();
			_isInit = true;
		}
	}

	private void ScrollViewDelegateInit()
	{
		int num = scrollViews.Length;
		for (int i = 0; i < num; i++)
		{
			// Each view holds a single cell that lays out the whole sorted group.
			scrollViews[i].countOfCellDelegate = (() => 1);
			string subTitleString = _keys[i];
			List<int> tempKeys = materialDictionary[subTitleString];
			tempKeys.Sort();
			scrollViews[i].makeCellDelegate = delegate(RectTransform contentsRectTransform, GameObject cellPreb, int index)
			{
				GameObject gameObject = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.LibraryEquipBigCellPrefab);
				gameObject.GetComponent<LibraryBigCell>().SetData(subTitleString, tempKeys, LibraryType.MaterialType, TouchMaterialButton);
				contentsRectTransform.AddChild(gameObject);
				return gameObject;
			};
			scrollViews[i].SetVariableCellSize(true);
			// Only the last reload hides the loading overlay shown in OnEnable.
			if (i + 1 == num)
			{
				scrollViews[i].reload(delegate
				{
					LoadingManager.inst.HideSoftLoading();
				});
			}
			else
			{
				scrollViews[i].reload();
			}
			scrollViews[i].gameObject.SetActive(i + 1 == (int)_type);
		}
	}

	public void TouchFilterButton(int index)
	{
		UpdateButton(index);
		UpdateScrollVew(index);
		// _type is updated after the two helpers because they compare against it and hide the
		// previous selection; going from MaterialType 1 to index 2 hides button and view 0, then
		// shows index 2.
		_type = (MaterialType)(index + 1);
	}

	public void TouchMaterialButton(int materialId)
	{
		materialDungeonInfoPopup.gameObject.SetActive(true);
		materialDungeonInfoPopup.SetData(Datatable.Inst.dtItemMaterial[materialId], LibraryLogic.mThis);
	}

	private void UpdateButton(int index)
	{
		if (index + 1 != (int)_type)
		{
			libraryFilterButtons[(int)_type - 1].SetActive(false);
			libraryFilterButtons[index].SetActive(true);
		}
	}

	private void UpdateScrollVew(int index)
	{
		if (index + 1 != (int)_type)
		{
			scrollViews[(int)_type - 1].gameObject.SetActive(false);
			scrollViews[index].gameObject.SetActive(true);
		}
	}

	private void SetList()
	{
		materialDictionary.Clear();
		int[] array = (from t in Datatable.Inst.dtItemMaterial.Keys
		select t).ToArray();
		int[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			// Material type t is grouped under _keys[t-1], so type 2 goes under the second
			// button's title.
			string key = _keys[Datatable.Inst.dtItemMaterial[array2[i]].type - 1];
			if (materialDictionary.ContainsKey(key))
			{
				materialDictionary[key].Add(array2[i]);
			}
			else
			{
				materialDictionary.Add(key, new List<int>
				{
					array2[i]
				});
			}
		}
	}
}
