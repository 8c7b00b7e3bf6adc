/*
 * Fills m_FriendRoot with one instantiated icon per friend. Each icon shows the friend's skin
 * thumbnail when that skin id is in the skin table, and keeps the prefab's image otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendPoivot : MonoBehaviour {
	public GameObject m_FriendRoot;

	public void Init(List<LDHandler.TowerFriend> _friendList, GameObject FriendIconSource)
	{
		foreach (LDHandler.TowerFriend friend in _friendList)
		{
			TowerIconFrame iconFrame = ((GameObject)Object.Instantiate(FriendIconSource)).GetComponent<TowerIconFrame>();
			
			if(Datatable.Inst.dtSkin.ContainsKey(friend.SkinId))
			{
				string _ball = Datatable.Inst.dtSkin[friend.SkinId].thumbnail;
				iconFrame.m_Image.sprite = SceneLogicInfo.current.GetSprite(GameExtendsMethod.GetAtlasName(_ball), GameExtendsMethod.GetSpriteName(_ball));
			}
			
			m_FriendRoot.AddChild(iconFrame.gameObject);
			// Set on every pass, so an empty list leaves the layout untouched. The spacing of -40
			// makes the icons overlap.
			UnityEngine.UI.HorizontalLayoutGroup h = m_FriendRoot.GetComponent<UnityEngine.UI.HorizontalLayoutGroup>();
			h.spacing = -40;
		}
	}

}
