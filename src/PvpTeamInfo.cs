/*
 * Fills one team's panel in the PVP intro with member thumbnails, score, level and nickname.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PvpTeamInfo : MonoBehaviour {

	[SerializeField]
	private PvpTeamCharacterIcon[] m_PvpTeamCharacterIcons;
	[SerializeField]
	private Text m_ScoreText;
	[SerializeField]
	private Text m_LevelText;
	[SerializeField]
	private Text m_NickNameText;

	public bool m_leftSide = false;

	List<LDMember> m_MemberList;


	/// <summary>
	/// Members map to icons by index, so the icon array needs at least as many entries as the list.
	/// Icons past the end of the list keep their current state.
	/// </summary>
	public void Init( List<LDMember> _members, int _score, int _level, string _name ){
		m_MemberList = _members;

		for( int i = 0; i < m_MemberList.Count; i++ ){
			PvpTeamCharacterIcon box = m_PvpTeamCharacterIcons[i];
			
			LDMember member = m_MemberList[i];

			// A null member slot shows the empty placeholder instead of a thumbnail.
			if( m_MemberList[i] != null ){
				//表示中キャラ情報設定
				box.m_EmptyImage.gameObject.SetActive( false );
				box.m_Thumbnail.gameObject.SetActive( true );
				
				var thumbName = member.CharacterInformation.FindSkinData().thumbnail;
				box.m_Thumbnail.sprite	= SceneLogicInfo.current.GetSprite( thumbName );
				
			}else{
				box.m_EmptyImage.gameObject.SetActive( true );
				box.m_Thumbnail.gameObject.SetActive( false );
			}
		}
		
		m_ScoreText.text = _score.ToString();
		m_LevelText.text = _level.ToString();
		m_NickNameText.text = _name;
	}

	// Use this for initialization
	void Start () {

	}
}
