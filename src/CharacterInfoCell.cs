/*
 * Shows one unit as a list cell: job, attack-type and attribute icons, level, name, leader mark,
 * promotion stars, a badge when skill level-up or promotion is available, party tags, and a live
 * Spine actor. SetData fills the cell from a Unit and keeps a callback that TouchButton later
 * invokes with the cell itself. SetSelectCell swaps the foothold images. The actor is built
 * through CharacterCache with z-position updates switched off while shown here, and OnDisable
 * switches them back on.
 */
using UnityEngine;

using UnityEngine.UI;
using static LDHandler;

public class CharacterInfoCell : MonoBehaviour
{

	#region private - member variable

	[SerializeField] private Image jobImage = null;
	[SerializeField] private Image typeImage = null;
	[SerializeField] private Image attributeImage = null;
	[SerializeField] private Image leaderIconImage = null;
	[SerializeField] private Image newImage = null;
	[SerializeField] private Image footholdImage = null;
	[SerializeField] private Image footholdImageActive = null;

	[SerializeField] private Text levelText = null;
	[SerializeField] private Text nameText = null;
	[SerializeField] private RectTransform[] partyRectTransforms = null;
	[SerializeField] private SpriteChangebyLevel starImage = null;

	[SerializeField] private GameObject actorPosition = null;
	#endregion

	#region public - member variable
	/// <summary>
	/// Set by SetData; the actor is replaced on each SetData call. index stays -1 until the first
	/// call.
	/// </summary>
	[HideInInspector] public Unit data = null;
	[HideInInspector] public DormActor m_Actor = null;
	[HideInInspector] public int index = -1;
	/// <summary>
	/// Mirrors the last value passed to SetSelectCell.
	/// </summary>
	[HideInInspector] public bool isSelected;
    #endregion

	#region private - member variable
	LDHandler.CharacterInfo _charInfo;
	System.Action<CharacterInfoCell> _cb;
	#endregion

    #region MonoBehaviour Function
	#endregion

	#region public - Function

	/// <summary>
	/// Undoes the zPositionUpdate = false set in SetData once the cell is disabled.
	/// </summary>
	void OnDisable(){
		if( m_Actor != null )
		{
			m_Actor.zPositionUpdate = true;
		}
	}

	public void SetData(Unit _data, int _index, System.Action<CharacterInfoCell> cb)
	{
		index = _index;
		
		// The cell's own Image is made fully transparent (alpha 0); the component itself stays in
		// place.
		gameObject.GetComponent<Image>().color = new Color(0, 0, 0, 0);
		
		data = _data;
		_charInfo = data.CharacterInformation;
		
		var thumbnail = _charInfo.MyJob.dtJob.thumbnail;
		jobImage.sprite = DormLogic.mThis.GetSprite(thumbnail.GetAtlasName(), thumbnail.GetSpriteName());
		
		// typeId is cast to AttackType, and its enum name is upper-cased and prefixed to form the
		// UI image key. The same scheme is used for the attribute icon below.
		thumbnail = Datatable.Inst.dtUIImage.GetML(Strings.Prefix.enumAttackType + ((AttackType)_charInfo.MyJob.dtJob.typeId).ToString().ToUpper());
		typeImage.sprite = DormLogic.mThis.GetSprite(thumbnail.GetAtlasName(), thumbnail.GetSpriteName());
		
		var attribute = _charInfo.MyJob.dtJob.attrId;
		
		// An attrId of 0 hides the attribute icon.
		if (attribute != 0)
		{
			attributeImage.gameObject.SetActive(true);
			thumbnail = Datatable.Inst.dtUIImage.GetML(Strings.Prefix.enumAttr + ((Attr)_charInfo.MyJob.dtJob.attrId).ToString().ToUpper());
			attributeImage.sprite = DormLogic.mThis.GetSprite(thumbnail.GetAtlasName(), thumbnail.GetSpriteName());
		}
		else
		{
			attributeImage.gameObject.SetActive(false);
		}
		
		var unit = _charInfo.dtCharacter.FindUnitData();
		
		levelText.text = string.Format("{0} {1}", Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_LEVEL), _charInfo.level);
		// USER-type units show the player's nickname rather than the table name.
		nameText.text = unit.unitType == (int)UnitType.USER ? LDHandler.Inst.m_PlayUser.nickname :  unit.unitName;
		
		leaderIconImage.gameObject.SetActive(unit.unitType == (int)UnitType.LEADER);
		
		// set actor
		if( _charInfo != null )
		{
			Singleton<CharacterCache>.Instance.RecallCharacter(_charInfo);
		}

		// Any earlier actor is destroyed first, so a reused cell holds a single actor.
		if( m_Actor != null )
		{
			Destroy( m_Actor.gameObject );
		}
		m_Actor = Singleton<CharacterCache>.Instance.CreateSpineActor<DormActor>(_data.User, data.CharacterInformation);
		
		m_Actor.zPositionUpdate = false;
		
		m_Actor.PlayAni(data.CharacterInformation.FindAniClipName(Strings.AniType.idle), true);
		
		// The holder is enlarged to 1.1 in x and y before the actor is parented to it.
		actorPosition.transform.localScale = new Vector3(1.1f, 1.1f, 1.0f);

		actorPosition.AddChild(m_Actor);
		
		// set star
		starImage.SetLevel(data.CharacterInformation.MyJob.Grade, GameSetting.Inst.CharacterPromotionMax, GameSetting.Inst.CharacterPromotionFrameMax);
		
		_cb = cb;
		
		// The badge shows if either a skill level-up or a promotion is possible.
		newImage.gameObject.SetActive(data.CheckEnableLevelUpSkill() || data.CheckEnablePromotion());
		
		SetPartyNumberText();
	}
	
	public void SetSelectCell(bool isSelect)
	{
		isSelected = isSelect;
		footholdImage.gameObject.SetActive(!isSelect);
		footholdImageActive.gameObject.SetActive(isSelect);
	}

	public void TouchButton()
	{
		if (_cb != null)
		{
			_cb(this);
		}
	}
	
	/// <summary>
	/// For each party i, tag i is hidden and then shown again if the unit is in that party. Visible
	/// tags are packed left to right in the order found. A unit in parties 0 and 2 puts tag 0 at x
	/// -92 and tag 2 at x -69. partyRectTransforms needs at least as many entries as partyList.
	/// </summary>
	public void SetPartyNumberText()
	{
		var _EditUser = LDHandler.Inst.m_PlayUser;
		
		// 텍스트 위치 좌표
		float[] xPos = { -92, -69, -46 };
		// Counts the tags placed so far; xPos offers three positions.
		int count = 0;
		
		// 모든 텍스트 이미지 비활성화
		for( int i = 0; i < _EditUser.partyList.Count; i++ ) {
			partyRectTransforms[ i ].gameObject.SetActive( false );
			
			// 해당 유닛이 속한 유닛 칸에 활성화, 갯수만큼 위치 조정
			for( int j = 0; j < _EditUser.partyList[ i ].Count; j++ ) {
				if( _EditUser.partyList[ i ][ j ] == data.unitId ) {
					partyRectTransforms[ i ].gameObject.SetActive( true );
					partyRectTransforms[ i ].SetLocalPosX( xPos[ count ] );
					count++;
				}
			}
		}
	}

	#endregion

	#region private - helper function
	#endregion

}
