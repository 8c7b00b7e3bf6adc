/*
 * Scene contract: sprite lookup, Clear, a back-button callback, and objects to disable for the
 * shop.
 */
using System;
using UnityEngine;

public interface ISceneLogic
{
	Sprite GetSprite(string atlas , string sprite);
	Sprite GetSprite(string str);
	void Clear();
	void SetBackButtonCB(Action cb);

	GameObject[] GetDisableObjectsForShop();
}
