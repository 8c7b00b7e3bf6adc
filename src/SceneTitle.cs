/*
 * Holds a scene's title image and its back button. TouchBackButton returns to the most recently
 * pushed entry in GameDataManager's back-scene list, or to defaultSceneName when that list is
 * empty. backCB runs before the scene load in both cases. OnEnable shows the back button only
 * while the list has entries.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class SceneTitle : MonoBehaviour {

	[SerializeField]
	private Button backButton;

	[SerializeField]
	private Image titleImage;

	public Action backCB;

	/// <summary>
	/// Scene loaded by the back button when no back entry exists.
	/// </summary>
	public string defaultSceneName = "Home";

	public void SetTitleImage(SceneName sceneName, ISceneLogic scene)
	{
		// Builds the key from the upper-cased scene name. For example, SceneName.mail gives
		// "ENUM_SCENENAME_MAIL".
		string imgName = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, "ENUM_SCENENAME_" + sceneName.ToString().ToUpper());
		titleImage.sprite = scene.GetSprite(GameExtendsMethod.GetAtlasName(imgName), GameExtendsMethod.GetSpriteName(imgName));
		titleImage.SetNativeSize();
	}

	public void TouchBackButton()
	{
		if (GameDataManager.inst.m_BackSceneList.Count > 0)
		{
			if(backCB != null)
				backCB();

			// The last entry is loaded and then removed, so the list acts as a stack.
			Singleton<GameSceneManager>.Instance.LoadSceneLevel(GameDataManager.inst.m_BackSceneList[GameDataManager.inst.m_BackSceneList.Count - 1]);
			GameDataManager.inst.m_BackSceneList.RemoveAt(GameDataManager.inst.m_BackSceneList.Count - 1);
		}
		else
		{
			if(backCB != null)
				backCB();

			Singleton<GameSceneManager>.Instance.LoadSceneLevel(defaultSceneName);
		}
	}

	void OnEnable()
	{
		// Lets the component work without a back button assigned.
		if (backButton == null)
			return;

		if (GameDataManager.inst.m_BackSceneList.Count > 0)
			backButton.gameObject.SetActive(true);
		else
			backButton.gameObject.SetActive(false);
	}
}
