/*
 * Fills a list cell from one equipment record and manages its selection states. SetEquipData
 * rebinds the button to the caller's callback. It then reads the item's table row and the player's
 * data to set the level frame, thumbnail, grade star, type and attribute icons, owner name,
 * strengthen badge, gem slots and new marker. The other methods toggle overlays, and the
 * no-argument SetSelectBackImage blanks the cell into an empty-slot look.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class StrengthenCell : MonoBehaviour
{
	#region Exposed to Editor

	[SerializeField]
	private Image			thumbImage;
	[SerializeField]
	private Image			typeImage1;
	[SerializeField]
	private Image			typeImage2;
	[SerializeField]
	private Image			selectImage;
	[SerializeField]
	private Image			checkIconImage;
	[SerializeField]
	private Image			backImage;
	[SerializeField]
	private Image			newImage;
	[SerializeField]
	private Image			strengthenBackImage;
	[SerializeField]
	private Image			nameBGImage;
	[SerializeField]
	private Image[]			enchantImages;

	[SerializeField]
	private Text			itemNameText;
	[SerializeField]
	private Text			itemLevelText;
	[SerializeField]
	private Image			rankImage;
	[SerializeField]
	private Text			strengthenText;
	[SerializeField]
	private Text			useCharNameText;
	[SerializeField]
	private Image			selectBackImage;
	[SerializeField]
	private Image			maxImage;

	[SerializeField]
	private SpriteChangebyLevel		levelFrame;
	
	[SerializeField]
	private Image[]			starImages;

	#endregion

	public LDHandler.Equipment equipData;

	public void SetEquipData(LDHandler.Equipment _equipData, Action<StrengthenCell> cb)
	{
		LDHandler.User user = LDHandler.Inst.m_PlayUser;
		
		// Old listeners are removed first so a reused cell does not also fire earlier callbacks;
		// this happens even when the data is null.
		GetComponent<Button>().onClick.RemoveAllListeners();
		GetComponent<Button>().onClick.AddListener(() => {
			if (cb != null) cb(this);							

			Sounds.click();
		});

		// With null data the cell keeps whatever it showed before, and equipData is left
		// unchanged.
		if (_equipData == null) return;
		
		equipData = _equipData;
		
		selectBackImage.gameObject.SetActive( false );
		backImage.gameObject.SetActive( false );
		
		_Datatable.ItemEquip data = Datatable.Inst.dtItemEquip[ equipData.dtItemEquipId ];

		// 레벨 프래임컨트롤
		levelFrame.gameObject.SetActive(true);
		levelFrame.SetLevel(data.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);

		// 썸네일
		thumbImage.gameObject.SetActive( true );
		thumbImage.sprite = MonoSingle<AtelierLogic>.mThis.GetSprite ( data.thumbnail.GetAtlasName (), data.thumbnail.GetSpriteName () );


		// 등급
		for( int i = 0; i < starImages.Length; i++ )
		{
			// Only the star at index grade minus one is shown: grade 3 lights starImages[2] alone,
			// and grade 0 or a grade beyond the array shows none.
			starImages[ i ].gameObject.SetActive( i == _equipData.grade - 1 );
		}

		// 클래스 속성 이미지( attackType )
		string str;

		// A type id of 0 hides the icon. Any other id is cast to AttackType, and its upper-case
		// name, after the prefix, is looked up to get the sprite.
		if ( _equipData.itemEquip.typeId == 0 )
		{
			typeImage1.gameObject.SetActive( false );
		}
		else
		{
			typeImage1.gameObject.SetActive( true );
			str = Datatable.Inst.dtUIImage.GetML( Strings.Prefix.enumAttackType + ( ( AttackType )_equipData.itemEquip.typeId ).ToString().ToUpper() );
			typeImage1.sprite = MonoSingle<AtelierLogic>.mThis.GetSprite( str.GetAtlasName(), str.GetSpriteName() );
		}

		// 속성 이미지( attr )
		if ( _equipData.itemEquip.attrId == 0 )
		{
			typeImage2.gameObject.SetActive( false );
		}
		else
		{
			typeImage2.gameObject.SetActive( true );
			str = Datatable.Inst.dtUIImage.GetML( Strings.Prefix.enumAttr + ( ( Attr )_equipData.itemEquip.attrId ).ToString().ToUpper() );
			typeImage2.sprite = MonoSingle<AtelierLogic>.mThis.GetSprite( str.GetAtlasName(), str.GetSpriteName() );
		}

		// An owner id of 0 means no character uses the item, so the name is cleared; otherwise it
		// is read from the player's characters.
		useCharNameText.text = ( equipData.useCharacterId == 0 ) ? string.Empty : user.Characters[ equipData.useCharacterId ].UnitName;
		
		itemNameText.text = data.itemName;
		
		// 레벨
		itemLevelText.text = string.Format("{0} {1}", Datatable.Inst.dtUIText.GetML(TextConst.COMMON_UI_RANK), data.level);
		
		// No strengthening hides the badge. The maximum level shows the bare number in its own
		// colour, and any level between shows a plus sign, so 3 becomes "+3".
		if (equipData.strengthen == 0)
		{
			strengthenBackImage.gameObject.SetActive(false);
			strengthenText.text = string.Empty;
		}
		else if (equipData.strengthen == GameSetting.Inst.ItemStrengthenMax)
		{
			strengthenBackImage.gameObject.SetActive ( true );
			strengthenText.color = new Color (1f, 61f / 255f, 56f / 255f);
			strengthenText.text = equipData.strengthen.ToString();
		}
		else
		{
			strengthenBackImage.gameObject.SetActive ( true );
			strengthenText.color = new Color(10f / 255f, 230f / 255f, 30f / 255f);;
			strengthenText.text = string.Format("+{0}", equipData.strengthen);
		}
		
		// 보석
		for (int i = 0; i < enchantImages.Length; i++)
		{
			// Images beyond the item's slot count are hidden, so two slots with four images show
			// two. A gem id of 0 shows the empty-slot sprite.
			if (i < _equipData.enchantSlots.Count)
			{
				enchantImages[i].gameObject.SetActive ( true );
				int gemId = _equipData.enchantSlots [ i ].gemId;
				
				if ( gemId != 0 )
				{
					str = Datatable.Inst.dtItemUse[ gemId ].miniThumbnail;
				}
				else
				{
					str = "common2,enchant_icon_empty";
				}
				
				enchantImages[ i ].sprite = MonoSingle<AtelierLogic>.mThis.GetSprite( str );
			}
			else
			{
				enchantImages [ i ].gameObject.SetActive ( false );
			}
		}
		

		// 새로 생긴 아이템이면 
		newImage.gameObject.SetActive ( GameDataManager.inst.equipNewList.Contains( _equipData.id ) );

		nameBGImage.gameObject.SetActive ( true );
	}



	// 최대 도달(ATK / HP) - 연출
	public void ShowMaxAnimation ()
	{
		// Alpha starts at 0 and earlier tweens are cancelled, so a repeated call restarts the
		// effect: fade in over 0.05 seconds, fade out over 3 seconds, then hide.
		maxImage.color = new Vector4 ( maxImage.color.r, maxImage.color.g, maxImage.color.b, 0 );
		maxImage.gameObject.SetActive ( true );
		
		LeanTween.cancel ( maxImage.gameObject );
		LeanTween.alpha( maxImage.rectTransform, 1, 0.05f).setOnComplete( ()=>
        {
			LeanTween.alpha( maxImage.rectTransform, 0,3).setOnComplete( ()=>
            {
				maxImage.gameObject.SetActive ( false );
			});
		} );
	}

	// 장비 선택 Image
	public void SetCheckImage(bool isActive)
	{
		checkIconImage.gameObject.SetActive ( isActive );
	}
	

	public void SetSelectBackImage(bool isActive)
	{
		// The strengthen badge and the select image are set opposite to each other.
		strengthenBackImage.gameObject.SetActive ( !isActive );
		selectImage.gameObject.SetActive ( isActive );
	}

	public void SetSelectImage(bool isActive)
	{
		selectImage.gameObject.SetActive ( isActive );
	}
	
	public void SetSelectBackImage()
	{
		// Level 0 resets the frame; equipData and the button listener are left untouched.
		levelFrame.SetLevel(0, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
		selectBackImage.gameObject.SetActive ( true );
		backImage.gameObject.SetActive ( false );
		typeImage1.gameObject.SetActive( false );
		typeImage2.gameObject.SetActive( false );
		itemNameText.text = string.Empty;
		itemLevelText.text = string.Empty;
		strengthenText.text = string.Empty;
		thumbImage.gameObject.SetActive( false );
		for (int i = 0; i < starImages.Length; i++) starImages[i].gameObject.SetActive(false);
		strengthenBackImage.gameObject.SetActive ( false );
		newImage.gameObject.SetActive ( false );
		nameBGImage.gameObject.SetActive ( false );

		foreach ( var v in enchantImages ) {
			v.gameObject.SetActive(false);
		}
	}
	
	public void SetBackImage ()
	{
		// Unlike the no-argument SetSelectBackImage, this leaves the thumbnail, stars, texts, type
		// icons and gem slots as they were.
		selectBackImage.gameObject.SetActive ( true );
		strengthenBackImage.gameObject.SetActive ( false );
		newImage.gameObject.SetActive ( false );
		backImage.gameObject.SetActive ( false );
		nameBGImage.gameObject.SetActive ( false );
	}
}
