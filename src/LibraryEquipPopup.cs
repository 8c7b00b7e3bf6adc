/*
 * Shows the detail popup for one craftable equipment recipe and sends the player either to
 * crafting or to where the recipe drops. SetData looks up the recipe and the equipment it crafts,
 * fills the texts and icons, and sizes a five-point stat polygon. For equipment of type 2 it also
 * spawns the player's character wearing the item as a preview. That preview changes the shared
 * character info's weapon id, so OnDisable puts the original id back and destroys the actor; Hide
 * triggers OnDisable by deactivating the object. The touch handlers read _targetRecipeId, so
 * SetData must run before any of them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LibraryEquipPopup : PopupUI
{
	[SerializeField]
	private GameObject leftBG;

	[SerializeField]
	private GameObject rightBG;

	[SerializeField]
	private Text rareText;

	[SerializeField]
	private Text nameText;

	[SerializeField]
	private Text recipeGaugeText;

	[SerializeField]
	private Text kindValueText;

	[SerializeField]
	private Text jobValueText;

	[SerializeField]
	private Text etcValueText;

	[SerializeField]
	private Text descText;

	[SerializeField]
	private Text recipeButtonText;

	[SerializeField]
	private Image typeImage;

	[SerializeField]
	private Image attributeImage;

	[SerializeField]
	private Image thumbImage;

	[SerializeField]
	private GaugeBar recipeGaugeBar;

	[SerializeField]
	private GameObject nGonObject;

	[SerializeField]
	private GameObject[] positionGameObjects;

	[SerializeField]
	private GameObject[] nGonPositionGameObjects;

	[SerializeField]
	private SpriteChangebyLevel levelFrame;

	[SerializeField]
	private SpriteChangebyLevel levelBack;

	[SerializeField]
	private Button makeButton;

	[SerializeField]
	private Button recipeButton;

	[SerializeField]
	private EnableJobObject enableJobObject;

	[SerializeField]
	private GameObject charPosition;

	[SerializeField]
	private GameObject ngonPosition;

	[SerializeField]
	private Camera uiCamera;

	[SerializeField]
	private Camera actorCamera;

	[SerializeField]
	private RecipeInfoPopup recipeInfoPopup;

	/// <summary>
	/// Character info of the player's unit, borrowed for the preview; its weapon id is changed
	/// while the preview is on screen.
	/// </summary>
	private LDHandler.CharacterInfo _charInfo;

	/// <summary>
	/// Recipe currently shown; -1 until SetData runs, and every touch handler keys its lookups on
	/// it.
	/// </summary>
	private int _targetRecipeId = -1;

	/// <summary>
	/// Preview actor; it is set only when a type 2 item was shown, and its non-null value is what
	/// tells OnDisable and SetData that cleanup is needed.
	/// </summary>
	private DormActor actor;

	/// <summary>
	/// Weapon id the character had before the preview swapped it in; restored on disable or when
	/// SetData replaces the actor.
	/// </summary>
	private int originalWeaponId;

	/// <summary>
	/// Local x that the right panel and the polygon shift to when the left preview panel is
	/// visible.
	/// </summary>
	private float rightBGOffSetX = 220f;

	/// <summary>
	/// Unscaled local positions of the stat vertices, captured once so that repeated scaling never
	/// compounds.
	/// </summary>
	private List<Vector3> originalPositionList = new List<Vector3>();

	/// <summary>
	/// Joined with the upper-cased EquipType name to form the UI text key for the kind label.
	/// </summary>
	private string uiEquipTextPrefix = "ENUM_EQUIPTYPE_";

	private string uiJobListTextPrefix = "ENUM_JOBLIST_";

	protected override void OnDisable()
	{
		base.OnDisable();
		nGonObject.gameObject.SetActive(false);
		if (actor != null)
		{
			// The weapon id is restored before the atlas is rebuilt, so both the actor and the
			// character handed back to the cache carry the original weapon.
			_charInfo.weaponItemEquipId = originalWeaponId;
			actor.SetWeponAtlas(GameExtendsMethod.FindWeaponEquipData(_charInfo));
			// Turns depth updates back on; SetData switched them off for the preview.
			actor.zPositionUpdate = true;
			Singleton<CharacterCache>.Instance.RecallCharacter(_charInfo);
			UnityEngine.Object.Destroy(actor.gameObject);
		}
	}

	public void SetData(int recipeID)
	{
		LDHandler.User mPlayUser = LDHandler.Inst.m_PlayUser;
		Vector3 zero = Vector3.zero;
		_Datatable.ItemRecipe itemRecipe = Datatable.Inst.dtItemRecipe[recipeID];
		// Null when the player does not own the recipe; later branches use the null to grey out
		// buttons and show an empty gauge.
		LDHandler.SimulationRecipe simulationRecipe = (!mPlayUser.Recipes.ContainsKey(recipeID)) ? null : mPlayUser.Recipes[recipeID];
		_Datatable.ItemEquip itemEquip = Datatable.Inst.dtItemEquip[itemRecipe.craftItemId];
		_targetRecipeId = recipeID;
		if (itemEquip.type == 2)
		{
			leftBG.gameObject.SetActive(true);
			rightBG.gameObject.transform.SetLocalPosX(rightBGOffSetX);
			nGonObject.gameObject.transform.SetLocalPosX(rightBGOffSetX);
			// Opening the popup again without closing it would otherwise leave an earlier actor on
			// screen. The original weapon id is put back before the earlier actor is destroyed.
			if (actor != null)
			{
				_charInfo.weaponItemEquipId = originalWeaponId;
				UnityEngine.Object.Destroy(actor.gameObject);
			}
			_charInfo = mPlayUser.Units[mPlayUser.playerUnitId].CharacterInformation;
			originalWeaponId = _charInfo.weaponItemEquipId;
			// Temporarily equips the crafted item so the spawned actor renders it;
			// FindWeaponEquipData reads this id.
			_charInfo.weaponItemEquipId = itemEquip.itemId;
			actor = Singleton<CharacterCache>.Instance.CreateSpineActor<DormActor>(LDHandler.Inst.m_PlayUser, _charInfo);
			actor.SetWeponAtlas(GameExtendsMethod.FindWeaponEquipData(_charInfo));
			// Depth updates stay off while the actor sits inside the UI; OnDisable turns them on
			// again.
			actor.zPositionUpdate = false;
			charPosition.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
			charPosition.AddChild(actor.gameObject);
			actor.PlayAni(_charInfo.FindAniClipName(Strings.AniType.idle), true, true);
		}
		else
		{
			leftBG.gameObject.SetActive(false);
			rightBG.gameObject.transform.SetLocalPosX(0f);
			nGonObject.gameObject.transform.SetLocalPosX(0f);
		}
		nGonObject.gameObject.SetActive(true);
		// Maps the UI anchor from UI camera world space to screen space and then into actor camera
		// world space; z is zeroed so the polygon sits on the actor plane.
		zero = actorCamera.ScreenToWorldPoint(uiCamera.WorldToScreenPoint(ngonPosition.transform.position));
		nGonObject.transform.position = new Vector3(zero.x, zero.y, 0f);
		levelFrame.SetLevel(itemEquip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
		levelBack.SetLevel(itemEquip.level, GameSetting.Inst.ItemEquipLevelMax, GameSetting.Inst.ItemEquipLevelFrameMax);
		if (simulationRecipe != null)
		{
			makeButton.SetButtonColor(Color.white);
			recipeGaugeBar.SetGauge(simulationRecipe.Count, GameSetting.Inst.ItemRecipeMax);
			// Example: a Count of 3 with ItemRecipeMax 10 gives 0.3 × 100, formatted with two
			// decimals as "30.00%".
			recipeGaugeText.text = $"{(float)((float)simulationRecipe.Count / (float)GameSetting.Inst.ItemRecipeMax) * 100f:N2}%";
		}
		else
		{
			makeButton.SetButtonColor(Color.gray);
			recipeGaugeBar.SetGauge(0, GameSetting.Inst.ItemRecipeMax);
			recipeGaugeText.text = $"{(float)((float)0 / (float)GameSetting.Inst.ItemRecipeMax) * 100f:N2}%";
		}
		// A dropDungeon of 0 means the recipe comes from a scene rather than a dungeon;
		// TouchRecipeButton makes the same split.
		if (itemRecipe.dropDungeon != 0)
		{
			_Datatable.Dungeon dungeon = Datatable.Inst.dtDungeon[itemRecipe.dropDungeon];
			recipeButtonText.text = string.Format(TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.LIBRARY_RECIPE_QUICKLINK), dungeon.GetDungeonLevelString(), dungeon.area.ToString(), dungeon.no.ToString());
			Color color = Color.white;
			// Greyed out when the recipe count has reached the cap or when the dungeon cannot be
			// entered yet.
			if ((simulationRecipe != null && simulationRecipe.count >= GameSetting.Inst.ItemRecipeMax) || !LDHandler.Inst.IsEnableLevelDungeon(dungeon.uid))
			{
				color = Color.gray;
			}
			recipeButton.SetButtonColor(color);
		}
		else
		{
			// The scene name is the dropScene enum value, upper-cased into a UI text key.
			recipeButtonText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, "ENUM_SCENENAME_" + ((SceneName)itemRecipe.dropScene).ToString().ToUpper());
			Color color2 = Color.white;
			if (simulationRecipe != null && simulationRecipe.count >= GameSetting.Inst.ItemRecipeMax)
			{
				color2 = Color.gray;
			}
			recipeButton.SetButtonColor(color2);
		}
		rareText.text = $"{TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.COMMON_UI_RANK)} {itemEquip.level}";
		nameText.text = itemEquip.itemName;
		// A typeId of 0 hides the icon; otherwise the enum name forms a UI image key whose content
		// gives the atlas and sprite names.
		if (itemEquip.typeId == 0)
		{
			typeImage.gameObject.SetActive(false);
		}
		else
		{
			typeImage.gameObject.SetActive(true);
			string content = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, $"{Strings.Prefix.enumAttackType}{((AttackType)itemEquip.typeId).ToString().ToUpper()}");
			typeImage.sprite = LibraryLogic.mThis.GetSprite(GameExtendsMethod.GetAtlasName(content), GameExtendsMethod.GetSpriteName(content));
		}
		if (itemEquip.attrId == 0)
		{
			attributeImage.gameObject.SetActive(false);
		}
		else
		{
			attributeImage.gameObject.SetActive(true);
			string content2 = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, $"{Strings.Prefix.enumAttr}{((Attr)itemEquip.attrId).ToString().ToUpper()}");
			attributeImage.sprite = LibraryLogic.mThis.GetSprite(GameExtendsMethod.GetAtlasName(content2), GameExtendsMethod.GetSpriteName(content2));
		}
		string content3 = itemEquip.thumbnail;
		thumbImage.sprite = LibraryLogic.mThis.GetSprite(GameExtendsMethod.GetAtlasName(content3), GameExtendsMethod.GetSpriteName(content3));
		kindValueText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, $"{uiEquipTextPrefix}{((EquipType)itemEquip.type).ToString().ToUpper()}");
		enableJobObject.SetData(itemEquip.equipJob, itemEquip.unequipJob);
		etcValueText.text = itemEquip.tag;
		descText.text = itemEquip.itemDesc;
		// Captured on the first SetData only; SetStatPoint scales these values, so reading the
		// already-scaled positions later would compound them.
		if (originalPositionList.Count == 0)
		{
			for (int i = 0; i < positionGameObjects.Length; i++)
			{
				originalPositionList.Add(positionGameObjects[i].transform.localPosition);
			}
		}
		// Indices 0 to 4 must match the order of positionGameObjects and nGonPositionGameObjects.
		SetStatPoint(0, itemRecipe.statAtk);
		SetStatPoint(1, itemRecipe.statHp);
		SetStatPoint(2, itemRecipe.statDef);
		SetStatPoint(3, itemRecipe.statEtc);
		SetStatPoint(4, itemRecipe.statAs);
	}

	public void TouchMakeButton()
	{
		// The alert shows only when this recipe is missing and the player owns at least one
		// recipe; with no recipes at all the check fails and the Atelier still loads.
		if (!LDHandler.Inst.m_PlayUser.Recipes.ContainsKey(_targetRecipeId) && LDHandler.Inst.m_PlayUser.Recipes.Count > 0)
		{
			AlertManager.inst.ShowAlertView(TextConst.LIBRARY_RECIPE_POPUP_CRAFT_TITLE, TextConst.LIBRARY_RECIPE_POPUP_CRAFT_TEXT, new TextConst[1]
			{
				TextConst.COMMON_POPUP_CONFIRM
			});
		}
		else
		{
			// The recipe id is handed over through GameDataManager before the scene changes.
			GameDataManager.inst.m_TargetCraftRecipeId = _targetRecipeId;
			Singleton<GameSceneManager>.Instance.LoadSceneLevel("Atelier");
		}
	}

	public void TouchRecipeButton()
	{
		// Checks run in order: recipe already at cap, then dungeon drop (the dungeon must be
		// enterable), then scene drop loaded by its enum name.
		if (LDHandler.Inst.m_PlayUser.Recipes.ContainsKey(_targetRecipeId) && LDHandler.Inst.m_PlayUser.Recipes[_targetRecipeId].Count >= GameSetting.Inst.ItemRecipeMax)
		{
			AlertManager.inst.ShowAlertView(TextConst.LIBRARY_RECIPE_POPUP_MAX_TITLE, TextConst.LIBRARY_RECIPE_POPUP_MAX_TEXT, new TextConst[1]
			{
				TextConst.COMMON_POPUP_CONFIRM
			});
		}
		else if (Datatable.Inst.dtItemRecipe[_targetRecipeId].dropDungeon != 0)
		{
			if (!LDHandler.Inst.IsEnableLevelDungeon(Datatable.Inst.dtItemRecipe[_targetRecipeId].dropDungeon))
			{
				AlertManager.inst.ShowAlertView(TextConst.LIBRARY_RECIPE_POPUP_CANNOT_ENTER_TITLE, TextConst.LIBRARY_RECIPE_POPUP_CANNOT_ENTER_TEXT, new TextConst[1]
				{
					TextConst.COMMON_POPUP_CONFIRM
				});
			}
			else
			{
				// Records which dungeon and recipe to target before the World scene loads.
				GameDataManager.inst.SetRecipeToWorld(Datatable.Inst.dtItemRecipe[_targetRecipeId].dropDungeon, _targetRecipeId);
				Singleton<GameSceneManager>.Instance.LoadSceneLevel("World");
			}
		}
		else
		{
			Singleton<GameSceneManager>.Instance.LoadSceneLevel(((SceneName)Datatable.Inst.dtItemRecipe[_targetRecipeId].dropScene).ToString());
		}
	}

	public void TouchCloseButton()
	{
		Hide();
	}

	public void TouchRecipeInfoButton()
	{
		recipeInfoPopup.SetData(_targetRecipeId, LibraryLogic.mThis, this);
	}

	public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
	{
		// Only deactivates the object and ignores both parameters; the deactivation fires
		// OnDisable, which does the actor cleanup.
		base.gameObject.SetActive(false);
	}

	/// <summary>
	/// Scales the stored base position of one vertex by value, so a base of (40, 20) with value 0.5
	/// becomes (20, 10). It then maps the resulting world point from the UI camera into actor
	/// camera space for the matching polygon vertex, with z set to 0.
	/// </summary>
	private void SetStatPoint(int index, double value)
	{
		positionGameObjects[index].transform.localPosition = new Vector3(originalPositionList[index].x * (float)value, originalPositionList[index].y * (float)value, 0f);
		Vector3 position = positionGameObjects[index].transform.position;
		position = actorCamera.ScreenToWorldPoint(uiCamera.WorldToScreenPoint(position));
		nGonPositionGameObjects[index].transform.position = new Vector3(position.x, position.y, 0f);
	}
}
