/*
 * Drives the library scene. On Start it sets the scene title, records the unit id of each owned
 * character in haveCharList, hooks up the tab buttons and opens the first tab. TouchTapIndexCB
 * shows just one of the equipment, material and character panels, for index 0, 1 or 2.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LibraryLogic : SceneLogic<LibraryLogic>
{
	[SerializeField]
	private SceneTitle sceneTitle;

	[SerializeField]
	private TapButtons tapButtons;

	[SerializeField]
	private LibraryEquipObjects libraryEquipObject;

	[SerializeField]
	private LibraryMaterialObjects libraryMaterialObject;

	[SerializeField]
	private LibraryCharObjects libraryCharObjects;

	[HideInInspector]
	public List<int> haveCharList;

	protected override void Start()
	{
		base.Start();
		sceneTitle.SetTitleImage(SceneName.library, this);
		LDHandler.User mPlayUser = LDHandler.Inst.m_PlayUser;
		// Several owned characters can share one unit, so duplicates are skipped.
		int[] array = (from t in mPlayUser.Characters.Keys
		select t).ToArray();
		int[] array2 = array;
		for (int i = 0; i < array2.Length; i++)
		{
			int dtUnitId = mPlayUser.Characters[array2[i]].unitId;
			if (!haveCharList.Contains(dtUnitId))
			{
				haveCharList.Add(dtUnitId);
			}
		}
		tapButtons.touchTabCB = TouchTapIndexCB;
		// Opens on the equipment panel; an index outside 0 to 2 would leave all three panels
		// hidden.
		TouchTapIndexCB(0);
	}

	public void TouchTapIndexCB(int index, bool isInit = false)
	{
		libraryEquipObject.gameObject.SetActive(index == 0);
		libraryMaterialObject.gameObject.SetActive(index == 1);
		libraryCharObjects.gameObject.SetActive(index == 2);
	}
}
