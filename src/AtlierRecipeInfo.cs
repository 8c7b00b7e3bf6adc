using UnityEngine;
using UnityEngine.UI;
using static LDHandler;
using System.Linq;
using static _Datatable;

/// <summary>
/// Fills the recipe panel: equipment header, crafting gauge, job marks, description and one thumb
/// per material slot.
/// </summary>
public class AtlierRecipeInfo : MonoBehaviour
{
    // 상단 레벨 텍스트
    [SerializeField]
    private Text levelText;
    // 장비 이름 텍스트
    [SerializeField]
    private Text nameText;
    // 장비 타입 이미지
    [SerializeField]
    private Image typeIconImage;
    // 장비 속성 이미지
    [SerializeField]
    private Image attributeIconImage;
    // 아이템 이미지
    [SerializeField]
    private Image itemThumbImage;
    // 아이템 제작 게이지
    [SerializeField]
    private GaugeBar recipeCurrentGaugeBar;
    // 제작 게이지 텍스트
    [SerializeField]
    private Text gaugeText;
    // 장비 종류 텍스트
    [SerializeField]
    private Text kindText;
    // 장비 가능 직업 텍스트
    [SerializeField]
    private Text jobText;
    // 장비 ETC 텍스트
    [SerializeField]
    private Text ETCText;
    // 장비 설명 텍스트
    [SerializeField]
    private Text descriptionText;
    // 소재 정보
    [SerializeField]
    private MaterialThumb[] materialThumbs;
    // 소재 정보 팝업 UI
    [SerializeField]
    private MaterialDungeonInfoPopup materialDungeonInfoPopup;
    // 선택된 사용 가능 직업 리스트 전체
    [SerializeField]
    private EnableJobObject enableJobList;
    // 장비 설명 ScrollView
    [SerializeField]
    private ScrollView scrollView;
    // 장비 상세정보 팝업
    [SerializeField]
    private RecipeInfoPopup recipeInfoPopup;
    // 레벨 Back Image
    [SerializeField]
    private SpriteChangebyLevel levelBackImage;
    // 레벨 Frame Image
    [SerializeField]
    private SpriteChangebyLevel levelFrameImage;

    // 레시피 데이터
    private LDHandler.SimulationRecipe _userRecipe;

    // 텍스트 임시 저장용
    private string _tempString = string.Empty;

    /// <summary>
    /// Every lookup is keyed by the recipe id or its craftItemId, so a missing table entry throws
    /// here before anything is drawn.
    /// </summary>
    public void SetData(LDHandler.SimulationRecipe userRecipe)
    {
        // 레시피 초기화
        _userRecipe = userRecipe;
        // 아이템 조합 레시피 데이터 받기
        ItemRecipe dt = Datatable.Inst.dtItemRecipe[_userRecipe.id];
        // 장비 데이터 받기
     	ItemEquip itemEquip = Datatable.Inst.dtItemEquip[dt.craftItemId];
		// 레벨 Text 표시
		levelText.text = string.Format ("{0}{1}", Datatable.Inst.dtUIText.GetML (TextConst.COMMON_UI_RANK), itemEquip.level);
		// 장비 Name 텍스트 표시
		nameText.text = itemEquip.itemName;
		// 장비 공격 타입 이미지 표시
		if (itemEquip.typeId == 0) {
			// A typeId of 0 means no attack type, so the icon is hidden instead of looking up a
			// sprite.
			typeIconImage.gameObject.SetActive (false);
		} else {
			typeIconImage.gameObject.SetActive (true);
			// The key is the prefix plus the upper-case enum name, so enum names and image table
			// keys must stay matched.
			string thumbName = Datatable.Inst.dtUIImage.GetML (string.Format ("{0}{1}", Strings.Prefix.enumAttackType,
					       ((AttackType)itemEquip.typeId).ToString ().ToUpper ()));
			typeIconImage.sprite = AtelierLogic.mThis.GetSprite (GameExtendsMethod.GetAtlasName (thumbName), GameExtendsMethod.GetSpriteName (thumbName));
		}
		// 장비 속성 이미지 표시
		if (itemEquip.attrId == 0) {
			// An attrId of 0 means no attribute, handled the same way as the type icon.
			attributeIconImage.gameObject.SetActive (false);
		} else {
			attributeIconImage.gameObject.SetActive (true);
			string thumbName = Datatable.Inst.dtUIImage.GetML (string.Format ("{0}{1}", Strings.Prefix.enumAttr,
					       ((Attr)itemEquip.attrId).ToString ().ToUpper ()));
			attributeIconImage.sprite = AtelierLogic.mThis.GetSprite (GameExtendsMethod.GetAtlasName (thumbName), GameExtendsMethod.GetSpriteName (thumbName));
		}
		// 레벨 이미지 등급별 설정
		levelBackImage.SetLevel(itemEquip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
		// Back and frame images take the same level and caps so the two layers show the same tier.
		levelFrameImage.SetLevel(itemEquip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
        // 아이템 이미지 표시
        string thumbNameTemp = userRecipe.dtRecipe.thumbnail;
        // The thumbnail comes from the recipe row, not from the crafted equipment row.
        itemThumbImage.sprite = AtelierLogic.mThis.GetSprite(GameExtendsMethod.GetAtlasName(thumbNameTemp), GameExtendsMethod.GetSpriteName(thumbNameTemp));
        // 제작 레이드
        recipeCurrentGaugeBar.SetGauge(_userRecipe.Count, GameSetting.Inst.ItemRecipeMax);
        // 제작 레이드 텍스트
        gaugeText.text = (((float)userRecipe.Count / GameSetting.Inst.ItemRecipeMax) * 100f).ToString() + "%";
        // 장비 타입(무기, 방어구)
        kindText.text = Datatable.Inst.dtUIText.GetML(string.Format ("{0}{1}", Strings.Prefix.enumEquipSubType,
            ((EquipTypeSub) itemEquip.group).ToString().ToUpper()));
        // 장비 사용 가능 직업 확인 해서 일치 마크 표시
        enableJobList.SetData(itemEquip.equipJob, itemEquip.unequipJob);
        // ETC 텍스트(전문(공격/방어), 속성(화/빙/전/암))
        ETCText.text = itemEquip.tag;
		// 설명 텍스트
		descriptionText.text = itemEquip.itemDesc;
		// 위치 조정
		descriptionText.rectTransform.anchoredPosition = new Vector2 (0, 0);
        // 스크롤 가능 여부
        scrollView.SetVerticalScroll(scrollView.GetScrollRectHeight() < descriptionText.preferredHeight);
        
        // 아이템 조합 정보별 테이블
        var itemRecipe = Datatable.Inst.dtItemRecipeAndMaterial[_userRecipe.id];
        // 소재 데이터 채우기
        for (int i = 0; i < materialThumbs.Length; i++) {
            // Slots past the end of the recipe's material list get null, and every slot stays
            // active; each thumb must handle a null material.
            var recipeMaterial = itemRecipe.recipeMaterialList.Count <= i ? null : itemRecipe.recipeMaterialList [i];
            materialThumbs[i].gameObject.SetActive (true);
            materialThumbs[i].SetData(recipeMaterial, ShowGoDungeonPopup);
        }
    }

    // 소재 UI 재설정
    public void UpdateMaterialCount()
    {
        // Same fill as SetData, run again when material counts change; _userRecipe must already be
        // set.
        var itemRecipe = Datatable.Inst.dtItemRecipeAndMaterial [_userRecipe.id];
        
		for (int i = 0; i < materialThumbs.Length; i++) 
			{
            var recipeMaterial = itemRecipe.recipeMaterialList.Count <= i ? null : itemRecipe.recipeMaterialList [i];
            materialThumbs[i].gameObject.SetActive (true);
            materialThumbs[i].SetData(recipeMaterial, ShowGoDungeonPopup);
        }
    }

    // 소재 별 정보 표시
    public void ShowGoDungeonPopup(int materialId, int remainCount)
    {
        // Activate first so the popup is live when SetData fills it.
        materialDungeonInfoPopup.gameObject.SetActive(true);
        materialDungeonInfoPopup.SetData(materialId, remainCount, _userRecipe.id, AtelierLogic.mThis);
    }

    // 제작 가능 확인
    public bool GetIsCraftOK()
    {
        // Only active thumbs are checked, so inactive slots never block crafting.
        for (int i = 0; i < materialThumbs.Length; i++)
        {
            if(materialThumbs[i].gameObject.activeInHierarchy && !materialThumbs[i].GetIsOKCraftMaterial())
                return false;
        }

        // True when every active thumb reports enough material, and also when there are no thumbs.
        return true;
    }
    
    // 장비 타이틀 터치시 상세 팝업 활성화
    public void TouchRecipeInfoPopup()
    {
	    // Set before the popup opens so the craft list skips its own reinitialisation.
	    AtlierCraftList.isNoInit = true;
	    recipeInfoPopup.SetData(_userRecipe.id, AtelierLogic.mThis);
    }
    
    // 소재 별 정보 표시
    private void ShowGoDungeonPopup(ItemMaterial material)
    {
        // Overload for ItemMaterial; it only logs, while the material thumbs get the (int, int)
        // version.
        Debug.LogWarning("go material " + material.itemName.ToString());
    }
}
