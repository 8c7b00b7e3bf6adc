/*
 * Drives the atelier scene, which shows one of three panels (craft, strengthen, enchant) at a
 * time. Awake uses the pending target ids and the recipe count to choose between the UI animation
 * setters and their show-UI calls. Start then picks the opening panel from the target ids held by
 * GameDataManager, and the buttons and equipment overloads switch panels afterwards. Every switch
 * goes through SetButtonState, while targetRecipe, strengthEquip and enchantEquip hold what the
 * active panel should start on.
 */
using UnityEngine;
using UnityEngine.UI;
using static LDHandler;

public class AtelierLogic : SceneLogic<AtelierLogic> {
	[SerializeField] SceneTitle sceneTitle;
	[SerializeField] AtlierCharacter atlierCharacter;
	[SerializeField] GameObject leftBGGameObject;

	[SerializeField] AtlierCraftList craftList;
	[SerializeField] AtlierStrengthenList strengthenList;
	[SerializeField] AtlierEnchantList enchantList;
	[SerializeField] Button craftButton;
	[SerializeField] Button strengthenButton;
	[SerializeField] Button enchantButton;
	
	[SerializeField] Image selectCraftImage;
	[SerializeField] Image selectStrengthenImage;
	[SerializeField] Image selectEnchantImage;

	[SerializeField] GameObject noListObject;

	public GameObject strengthenTapTutorialPanel;
	public GameObject enchantTapTutorialPanel;
	public GameObject choiceRecipeTutorialPanel;
	public GameObject RightEquipTutorialPanel;
	public GameObject SelectGemlTutorialPanel;
	public GameObject MakeButtonTutorialPanel;
	public GameObject MakeConfirmTutorialPanel;
	public GameObject MakeDoneConfirmTutorialPanel;
	public GameObject EnchantDoneConfirmTutorialPanel;
	public GameObject GoHomeTutorialPanel;
	public WorldMapHUD hud;

	public SimulationRecipe targetRecipe;
	public Equipment strengthEquip;
	public Equipment enchantEquip;

	public bool isShowCraft;
	public bool isShowStrengthen;
	public bool isShowEnchant;

	//enhancedEquipがあった時にアニメーションさせない
	protected override void Awake(){
		base.Awake ();
		Debug.LogWarning ("atelier awake");
		// True when a strengthen or enhance target id is pending or the user holds 50 or more
		// recipes; for example, 49 recipes with both ids at 0 gives false.
		bool isAnimationPlay = GameDataManager.inst.m_TargetStrengthenEquipId != 0 || GameDataManager.inst.m_TargetEnhanceEquipId != 0 || LDHandler.Inst.m_PlayUser.Recipes.Count >= 50;
		// The run flag takes isAnimationPlay and every setter's show-UI flag takes its opposite,
		// so only one of the two paths is enabled.
		isUIAnimationSetterRun = isAnimationPlay;
		foreach (UIAnimationSetter uiSetter in uiAnimationSetters) {
			uiSetter.isCallShowUIMethod = !isAnimationPlay;
		}
	}
	protected override void Start () {
		//強化・エンチャント・作成の中でUSERのデータを利用しているため、あらかじめ作成段階で参照をクリアしておく
		if (!TutorialManager.inst.isClearTutorial)
			GameDataManager.inst.recipeNewList.Clear ();
		base.Start();
		sceneTitle.SetTitleImage(SceneName.atelier, this);
		craftButton.onClick.AddListener ( TouchCraftButton );
		strengthenButton.onClick.AddListener( TouchStrengthenButton);
		enchantButton.onClick.AddListener (TouchEnchentButton);
		User playUser = LDHandler.Inst.m_PlayUser;
		int targetRecipeId =  GameDataManager.inst.m_TargetCraftRecipeId;
		//作成のアニメーションをスキップするため、データが無かった場合には何もしない
		if (! playUser.Recipes.ContainsKey (targetRecipeId) || playUser.Recipes [targetRecipeId].Count <= 0) {
			targetRecipeId = 0;
			GameDataManager.inst.SetDefaultFindToWorld();
		}

		// Only the first pending target is used, in the order craft recipe, strengthen, enchant.
		if (targetRecipeId != 0) {
			targetRecipe = playUser.Recipes [GameDataManager.inst.m_TargetCraftRecipeId];
			SetButtonState(AtelierState.Craft);
		}
		else if(GameDataManager.inst.m_TargetStrengthenEquipId != 0) {
			// The id is looked up in Equipments first, then EquipmentsSet; if neither holds it,
			// strengthEquip keeps its current value but the strengthen panel still opens.
			if( playUser.Equipments.ContainsKey( GameDataManager.inst.m_TargetStrengthenEquipId ) ){
				strengthEquip = playUser.Equipments[ GameDataManager.inst.m_TargetStrengthenEquipId ];
			}else if ( playUser.EquipmentsSet.ContainsKey( GameDataManager.inst.m_TargetStrengthenEquipId ) ){
				strengthEquip = playUser.EquipmentsSet[ GameDataManager.inst.m_TargetStrengthenEquipId ];
			}
			// Reset once consumed so the same equipment is not picked up again.
			GameDataManager.inst.m_TargetStrengthenEquipId = 0;
			SetButtonState (AtelierState.Strenthen);
		}
		else if(GameDataManager.inst.m_TargetEnhanceEquipId != 0) {
			
			if( playUser.Equipments.ContainsKey( GameDataManager.inst.m_TargetEnhanceEquipId ) ){
				enchantEquip = playUser.Equipments[ GameDataManager.inst.m_TargetEnhanceEquipId ];
			}else if ( playUser.EquipmentsSet.ContainsKey( GameDataManager.inst.m_TargetEnhanceEquipId ) ){
				enchantEquip = playUser.EquipmentsSet[ GameDataManager.inst.m_TargetEnhanceEquipId ];
			}
				GameDataManager.inst.m_TargetEnhanceEquipId = 0;
			SetButtonState (AtelierState.Enchant);
		}else{
			//何も無ければ作成先から
			SetButtonState (AtelierState.Craft);
		}
		TutorialManager.inst.NextSetpTutorial (null);
	}

	void OnDisable(){
		GameDataManager.inst.InitNewList (false, false, isShowEnchant || isShowStrengthen, isShowCraft);
	}

	//////////////////////////////////////////////

	public void TouchCraftButton(){
		SetButtonState (AtelierState.Craft);
		targetRecipe = null;
	}
	public void TouchStrengthenButton(){
		SetButtonState (AtelierState.Strenthen);
		strengthEquip = null;
	}
	/// <summary>
	/// The equipment is assigned before the switch, so the field already holds it when the list is
	/// activated; the parameterless overloads clear it instead.
	/// </summary>
	public void TouchStrengthenButton(Equipment equip){
		strengthEquip = equip;
		SetButtonState (AtelierState.Strenthen);
	}
	public void TouchEnchentButton(){
		enchantEquip = null;
		SetButtonState (AtelierState.Enchant);
	}
	public void TouchEnchentButton(Equipment equip){
		enchantEquip = equip;
		SetButtonState (AtelierState.Enchant);
	}

	void SetButtonState(AtelierState state){
		// Clears the no-init flags of all three lists before switching; the craft list's flag is
		// static.
		AtlierCraftList.isNoInit = false;
		strengthenList.isNoInitSene = false;
		enchantList.isNoInint = false;
		// Update each gameObject.
		craftList.gameObject.SetActive(state == AtelierState.Craft);
		selectCraftImage.gameObject.SetActive (state == AtelierState.Craft);

		strengthenList.gameObject.SetActive(state == AtelierState.Strenthen);
		selectStrengthenImage.gameObject.SetActive(state == AtelierState.Strenthen);

		enchantList.gameObject.SetActive (state == AtelierState.Enchant);
		selectEnchantImage.gameObject.SetActive (state == AtelierState.Enchant);
	}
	public void SetNoListObject(bool isEnable){
		noListObject.SetActive (isEnable);
	}
}
