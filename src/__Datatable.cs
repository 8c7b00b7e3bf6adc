/*
 * Builds derived lookups on top of the loaded data tables. Most methods read tables from
 * Datatable.Inst, while MakeGameSettingEx and GetTypeList use this instance's inherited
 * dtGameSettingData and dtTypeList. MakeItemRecipeWithMaterialList wraps each recipe and fills a
 * reverse index from material id to recipe ids; MakeDungeonInfoRewardList groups dungeon info rows
 * by dungeon; MakeGameSettingEx copies settings into the shared GameSettingEx instance. These must
 * run after the source tables are loaded, and neither build method clears the reverse index or
 * reward dictionary, so a second call appends every entry again. Damage and type lookups log and
 * return 0 or null on a miss.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Globalization;
using AL;


public class __Datatable : _Datatable
{
	/// <summary>
	/// One shared instance, filled by MakeGameSettingEx through AL.Util.GetFields; until that runs
	/// every field holds its default, 0 or null.
	/// </summary>
	public class GameSettingEx : AL.MemberToString
	{		
		static private GameSettingEx _inst = new GameSettingEx();
		public static GameSettingEx Inst { get { return _inst; } }
		
		public int EnergyRegenSec;
		public int EnergyRegenMax;
		public int EnergyMax;
		public int EnergyInit;
		
		public long GoldMax;
		public long GoldInit;
		public long CrystalMax;
		public long CrystalInit;
		public int FriendPointMax;
		public int FriendPointInit;

		public int ItemMaterialMax;
		public int ItemRecipeMax;
		public int PlayerLevelMax;
		public int UnitLevelMax;
		
		public int	InitCharacterIdFemale;
		public int	InitCharacterIdMale;
		
		public int InitInventoryEquip;
		public int InitInventoryUse;
		public int InitInventoryBox;

		public int InitInventoryBoxOpen;
		public int InventoryUseStackMax;
		
		public int DormPlayerSide;
		public int BattlePlayerSide;
		public int BattleEnemySide;

		public int ItemStrengthenMax;
		public int ItemStrengthenMaterialWarning;
				
		public int	InventoryBoxOpenTime;
		public int	InventoryBoxOpenCrystal;
		
		public int	ItemEquipLevelMax;
		public int	ItemEquipLevelFrameMax;
		public int	CharacterPromotionMax;
		public int	CharacterPromotionFrameMax;
		
		public int	LibraryOpenCharacterStory1;		
		public int	LibraryOpenCharacterStory2;		
		public int	LibraryOpenCharacterStory3;		
		
		public int	InventoryBoxSellPrice;		
		
		public float WorldMapPlayerSize;

		public int GoldKey;

		// 전투
		public int	PartyMemberCountMax;
		public int	PartyPositionCountMax;

		public float BattleHitRateMin;
		public float BattleHitRateMax;
		public float BattleHitRateBase;
		public float BattleCriticalRateMin;
		public float BattleCriticalRateMax;
		public float BattleDamageRateMin;
		public float BattleDamageRateMax;
		public float BattlePenetrationMin;
		public float BattlePenetrationMax;
		public float BattleMRMin;
		public float BattleMRMax;
		public int   BattleDamageMin;
		public int   BattleDamageMax;
		public float BattleDrainMin;
		public float BattleDrainMax;
		public float BattleDrainPerHPMin;
		public float BattleDrainPerHPMax;
		public float BattleDrainAreaAlone;
		public float BattleDrainAreaLine;
		public float BattleDrainAreaRow;
		public float BattleDrainAreaCross;
		public float BattleDrainAreaXCross;
		public float BattleDrainAreaAll;

		public int BoxOpenGoldKeyCount;

		public float BattleCounterAttackRateMin;
		public float BattleCounterAttackRateMax;
		public float BattleBonusAttackRateMin;
		public float BattleBonusAttackRateMax;
		
		public int FriendCountMax;
		public int FriendRemovePerDay;
		
		public int ShopMaterialResetCost;

		public float IgnoreRangeTouchMove;

		public float BoardCameraZoomInit;
		public float BoardCameraZoomMin;
		public float BoardCameraZoomMax;
		public float DungeonKeeperMoveInit;
		public float DungeonKeeperMoveAdd;
		public float DungeonKeeperMoveMax;

		public float HealTargetHPRate;
		public float BattleDefFactor;
		
		public int	WeeklyDungeonLimit;
		
		public int	ChronoglassUseBundleCount;
		public int	ChronoglassItemId;
		
		//홈
		public int HomeUnlockLevelEvent;
		public int HomeUnlockLevelTower;
		public int HomeUnlockLevelPVP;

		//주사위
		public int DiceLevelMax;
		public float DiceUISpeedFactor;
		public float DiceUISpeedMax;
		public float DiceUIExcellentBonusMin;
		public float DiceUIExcellentBonusMax;

		public int BattleEnergyRegenSec;
		public int BattleEnergyRegenMax;
		public int BattleEnergyMax;

		// 로비에 나타나는 공지 경과시간 표시
		public float LineNoticePullingFrequency;	// 공지 목록을 가져오는 빈도 (경과 시간 업데이트 frequency)		
		public float LineNoticeDisplayUnder5Min; 	// 5분 미만일 때 공지 경과 시간 표텅할 빈도(초 단위)

		// 아이템 제조 계산식 관련
		public float ItemCraftStatMainMin;
		public float ItemCraftStatMainMax;

		public float ItemCraftStatSubMin;
		public float ItemCraftStatSubMax;

		// PVP관련
		public int PVPBattleLimitTimeSec;
		public int PVPBattleBurstTimeSec;
		public int PVPCostBattleEnergy;
		public int PVPCostCrystal;

		public string PVPBattleBG;

		public float PVPBattleBurstModeRate;


		public float DungeonHelpPopupShowTime;

		public string NewUserWelcomeGiftNPCData;
	}

	/// <summary>
	/// Reverse index from material id to the ids of recipes using it, e.g. recipes 7 and 9 both
	/// using material 3 give {3: [7, 9]}; a recipe listing the same material in two slots appears
	/// twice.
	/// </summary>
	Dictionary<int, List<int>> _materialInRecipeList = new Dictionary<int, List<int>>();
	public Dictionary<int, List<int>> materialInRecipeList
	{
		get
		{
			return _materialInRecipeList;
		}
	}

	/// <summary>
	/// Replaced with a new dictionary on each MakeItemRecipeWithMaterialList call, keyed by recipe
	/// id.
	/// </summary>
	public Dictionary<int, ItemRecipeAndMaterial> dtItemRecipeAndMaterial = new Dictionary<int, ItemRecipeAndMaterial>();

	public class ItemRecipeAndMaterial
	{
		public class RecipeMaterialData
		{
			public ItemMaterial itemMaterial;
            public int materialCount;
			public int id;

            public RecipeMaterialData()
            {
            
            }

			/// <summary>
			/// Looks the material up in Datatable.Inst.dtItemMaterial with the indexer, so an
			/// unknown id throws; recipeMaterialList checks ContainsKey before calling this.
			/// </summary>
			public RecipeMaterialData(int _id, int value) 
			{
				itemMaterial = Datatable.Inst.dtItemMaterial[_id];
				materialCount = value;
				id = _id;
			}

			public RecipeMaterialData(ItemMaterial item, int value) 
			{
				itemMaterial = item;
				materialCount = value;
				id = item.itemId;
			}
		}

		public ItemRecipe itemRecipe;
	
		private List<RecipeMaterialData> _recipeMaterialList = null;
		public List<RecipeMaterialData> recipeMaterialList { 

			// Built on first read and cached, so itemRecipe must be set before then and later
			// changes to it are not seen.
			get {
				if (_recipeMaterialList == null)
				{
					_recipeMaterialList = new List<RecipeMaterialData>();

					Type recipeType = itemRecipe.GetType();

					var fieldInfo = recipeType.GetFields().ToList();

					// The slot count is the number of public fields whose name contains
					// materialId; each slot i is then read from materialId_i and materialCount_i,
					// so those fields must be numbered from 0 without gaps.
					var count = fieldInfo.FindAll(obj => obj.Name.IndexOf("materialId") > -1).Count;

					
					for (int i = 0; i < count; ++i)
					{
						FieldInfo info = recipeType.GetField("materialId_" + i.ToString());

                        int id = (int)info.GetValue(itemRecipe);
                        info = recipeType.GetField("materialCount_" + i.ToString());
                        
						int materialCount = (int)info.GetValue(itemRecipe);

                        var excel = Datatable.Inst.dtItemMaterial;

						// Empty slots drop out here: an id not in dtItemMaterial or a count of 0
						// or less adds nothing, e.g. slots (12, 3) and (0, 0) give one entry.
						if(excel.ContainsKey(id) && materialCount > 0)
						{
                            _recipeMaterialList.Add(new RecipeMaterialData(id, materialCount));
                        }
					}
				}

				return _recipeMaterialList;
			}
		}

		public void SortTargetMaterialFront(int id)
		{
			// Entries with the given id compare as smaller than all others and the rest compare
			// equal, so the target moves to the front; List.Sort is not stable, so the order among
			// the rest may change.
			recipeMaterialList.Sort((x,y) => (x.id == id && y.id != id) ? -1 : (x.id != id && y.id == id) ? 1 : 0);
		}
	}

	public void MakeItemRecipeWithMaterialList()
	{
		// Wraps each recipe without touching its materials; recipeMaterialList builds those
		// lazily.
		dtItemRecipeAndMaterial = new Dictionary<int, ItemRecipeAndMaterial>();
		Debug.LogWarning(Datatable.Inst.dtItemRecipe.Count);
		foreach (KeyValuePair<int, ItemRecipe> recipe in Datatable.Inst.dtItemRecipe)
		{
			ItemRecipeAndMaterial ironm = new ItemRecipeAndMaterial();

			ironm.itemRecipe = recipe.Value;

			dtItemRecipeAndMaterial.Add(recipe.Key, ironm);
			
			// The reverse index reads exactly five slots, materialId_0 to materialId_4, whereas
			// recipeMaterialList counts slots by reflection.
			AddMaterialInRecipeList(recipe.Key, recipe.Value.materialId_0);
			AddMaterialInRecipeList(recipe.Key, recipe.Value.materialId_1);
			AddMaterialInRecipeList(recipe.Key, recipe.Value.materialId_2);
			AddMaterialInRecipeList(recipe.Key, recipe.Value.materialId_3);
			AddMaterialInRecipeList(recipe.Key, recipe.Value.materialId_4);
		}
	}

	/// <summary>
	/// Keyed by dungeon id and filled by MakeDungeonInfoRewardList.
	/// </summary>
	public Dictionary<int, DungenRewardInfo> dungeonInfoRewardDictionary = new Dictionary<int, DungenRewardInfo>();
    
	/// <summary>
	/// Rewards and monsters of one dungeon, grouped by the info row type that produced each entry.
	/// </summary>
	public class DungenRewardInfo
	{
		public class RewardTypeValue
		{
			public RewardType type;
			public int id;

			public RewardTypeValue(RewardType _type, int _id)
			{
				type = _type;
				id = _id;
			}
		}

		public int bossId;
		public List<RewardTypeValue>	boxList = new List<RewardTypeValue>();
		public List<RewardTypeValue>	rareBoxList = new List<RewardTypeValue>();
		public List<RewardTypeValue>	monsterList = new List<RewardTypeValue>();
		public List<RewardTypeValue>	monsterRewardList = new List<RewardTypeValue>();
		public List<RewardTypeValue>	recipeList = new List<RewardTypeValue>();
	}

	public __Datatable()
	{
	}	

	private void AddMaterialInRecipeList(int recipeId, int materialId)
	{
		// Id 0 marks an empty recipe slot and is not indexed.
		if (materialId == 0)
			return;

		if (_materialInRecipeList.ContainsKey(materialId) == false)
		{
			_materialInRecipeList.Add(materialId, new List<int>());
		}
		
		_materialInRecipeList[materialId].Add(recipeId);
	}

	public void MakeGameSettingEx(System.Object args)
	{
		Hashtable gameSettingHash = new Hashtable();
		
		// Builds a Hashtable from each setting's key and its value field and hands it, with the
		// shared GameSettingEx instance, to AL.Util.GetFields.
		AL.Util.ForEach<string, _Datatable.GameSettingData>(dtGameSettingData, (k, v) =>
		{
			gameSettingHash.Add(k, v.value);
		});
				
		AL.Util.GetFields(__Datatable.GameSettingEx.Inst, gameSettingHash);
	}

	public void SortPlayerExp()
	{
		// Sorts Datatable.Inst.dtPlayerEXP in place by ascending level; rows with equal level may
		// swap, as List.Sort is not stable.
		Datatable.Inst.dtPlayerEXP.Sort((x, y) => x.level.CompareTo(y.level));
	}
	
	public void MakeDungeonInfoRewardList()
	{
		for (int index = 0; index < Datatable.Inst.dtDungeonInfoList.Count; index++)
		{
			int dungeonId = Datatable.Inst.dtDungeonInfoList[index].dungeonId;
			
			// A dungeon entry is created on its first row even when that row's infoType matches no
			// case below, leaving it with empty lists and bossId 0.
			if (dungeonInfoRewardDictionary.ContainsKey(dungeonId) == false)
			{
				dungeonInfoRewardDictionary.Add(dungeonId, new DungenRewardInfo());
			}
			
			switch (Datatable.Inst.dtDungeonInfoList[index].infoType)
			{
				case (int)DungeonInfoType.boss:		
					// bossId holds a single value, so with several boss rows for one dungeon the
					// last one read wins; the other types append.
					dungeonInfoRewardDictionary[dungeonId].bossId = Datatable.Inst.dtDungeonInfoList[index].id;
					break;
					
				case (int)DungeonInfoType.rewardmonster:
					dungeonInfoRewardDictionary[dungeonId].monsterRewardList.Add(new DungenRewardInfo.RewardTypeValue((RewardType)Datatable.Inst.dtDungeonInfoList[index].rewardType, Datatable.Inst.dtDungeonInfoList[index].id));					
					break;
					
				case (int)DungeonInfoType.monster:					
					dungeonInfoRewardDictionary[dungeonId].monsterList.Add(new DungenRewardInfo.RewardTypeValue((RewardType)Datatable.Inst.dtDungeonInfoList[index].rewardType, Datatable.Inst.dtDungeonInfoList[index].id));					
					break;
					
				case (int)DungeonInfoType.rewardbox:
					dungeonInfoRewardDictionary[dungeonId].boxList.Add(new DungenRewardInfo.RewardTypeValue((RewardType)Datatable.Inst.dtDungeonInfoList[index].rewardType, Datatable.Inst.dtDungeonInfoList[index].id));
					break;
				case (int)DungeonInfoType.rewardrarebox:
					dungeonInfoRewardDictionary[dungeonId].rareBoxList.Add(new DungenRewardInfo.RewardTypeValue((RewardType)Datatable.Inst.dtDungeonInfoList[index].rewardType, Datatable.Inst.dtDungeonInfoList[index].id));
					break;

				case (int)DungeonInfoType.rewardrecipe:
					dungeonInfoRewardDictionary[dungeonId].recipeList.Add(new DungenRewardInfo.RewardTypeValue((RewardType)Datatable.Inst.dtDungeonInfoList[index].rewardType, Datatable.Inst.dtDungeonInfoList[index].id));
					break;
			}
		}
        Debug.LogWarning(dungeonInfoRewardDictionary.Count);
	}

	/// <summary>
	/// Matches rows of type rewardbox, rewardrarebox or monster whose rewardType is material and
	/// whose id is the material id; a dungeon is added once per matching row, so ids can repeat and
	/// come in table order.
	/// </summary>
	public List<int> GetDungeonIdListConTainMaterial(int materialId)
	{
		List<int> returnValue = new List<int>();
		for( int idx = 0 ; idx < Datatable.Inst.dtDungeonInfoList.Count ; ++idx)
		{
			if( Datatable.Inst.dtDungeonInfoList[idx].infoType == (int)DungeonInfoType.rewardbox ||	
			    Datatable.Inst.dtDungeonInfoList[idx].infoType == (int)DungeonInfoType.rewardrarebox ||
			    Datatable.Inst.dtDungeonInfoList[idx].infoType == (int)DungeonInfoType.monster)
			{
				if( Datatable.Inst.dtDungeonInfoList[idx].rewardType == (int)RewardType.material &&
				    Datatable.Inst.dtDungeonInfoList[idx].id == materialId)
				{
					returnValue.Add(Datatable.Inst.dtDungeonInfoList[idx].dungeonId);
				}
			}
		}
		return returnValue;
	}

	public List<_Datatable.DungeonInfoList> GetDungeonInfoByDungeonId(int dungeonId)
	{
		return Datatable.Inst.dtDungeonInfoList.FindAll(obj => obj.dungeonId == dungeonId);
	}
	/// <summary>
	/// Uses EqualTypeList, so a row whose infoType is -1 matches all three types; it checks
	/// rewardmonster rather than monster and does not look at rewardType.
	/// </summary>
	public List<_Datatable.DungeonInfoList> GetDungeonInfoListContainMaterial(int itemId)
	{
		return Datatable.Inst.dtDungeonInfoList.FindAll(obj => ((EqualTypeList((DungeonInfoType)obj.infoType, DungeonInfoType.rewardbox)==true ||
		                                                        EqualTypeList((DungeonInfoType)obj.infoType, DungeonInfoType.rewardrarebox)==true ||
		                                                        EqualTypeList((DungeonInfoType)obj.infoType, DungeonInfoType.rewardmonster)==true) && obj.id == itemId)  );
	}

	#region dtSkill
    public void MakeSkill( object arg)
	{

	}
	#endregion

	// 공격 속성 전달 가능한 데미지 계산
	public float GetDmgModType(int typeId, int dmgDefenceID)
	{
		_Datatable.AttackTypeTable atkt;
    
        // Every failure path logs and returns 0, so a caller cannot tell a miss from a listed
        // modifier of 0.
        if (Datatable.Inst.dtAttackTypeTable.TryGetValue(typeId, out atkt))
		{
			// dmgMod is a comma-separated list indexed by defender id, e.g. "1,1.5,0.5" gives 1.5
			// for id 1. Parsing uses the invariant culture.
			var values = atkt.dmgMod.Split(',');
			
			if (values.Length > dmgDefenceID)
			{
				float returnValue;
				if (float.TryParse(values[dmgDefenceID], NumberStyles.Float, CultureInfo.InvariantCulture, out returnValue))
				{
					return returnValue;
				}
				else
				{
					Debug.LogError("Don't convert dmgMod");
				}
			}
			else
			{
				Debug.LogError("dmgMod Index is invalid!! typeId : " + typeId + "  dmgDefenceID: " + dmgDefenceID);
			}			
		}
		else
		{
			Debug.LogError("BattleType ID is invalid");
		}

		return 0f;
	}

	// 영웅 속성 전달 가능한 데미지 계산
	public float GetDmgModAttribute(int attributeId, int defenceAttributeID)
	{
		// Same lookup as GetDmgModType but on dtAttrTable, indexed by the defender's attribute id;
		// e.g. "1,2,0.5" with id 2 gives 0.5, and misses log and return 0.
		if (Datatable.Inst.dtAttrTable.ContainsKey(attributeId))
		{
			var values = Datatable.Inst.dtAttrTable[attributeId].dmgMod.Split(',');
			
			if (values.Length > defenceAttributeID)
			{
				float returnValue;
				
				if (float.TryParse(values[defenceAttributeID], NumberStyles.Float, CultureInfo.InvariantCulture, out returnValue))
				{
					return returnValue;
				}
				else
				{
					Debug.LogError("Don't convert dmgMod");
				}
			}
			else
			{
				Debug.LogError("dmgMod Index is invalid  attributeId : " + attributeId + " , defenceAttributeID : " + defenceAttributeID);
			}
		}
		else
		{
			Debug.LogError("BattleType ID is invalid");
		}
		
		return 0f;
	}

	public _Datatable.TypeList GetTypeList(System.Enum type)
	{
		// The key is the enum's full type name and its integer value, e.g. value 3 of a
		// DungeonInfoType in the global namespace gives "DungeonInfoType|3".
		string key = string.Format("{0}|{1}", type.GetType().ToString(), Convert.ToInt32(type));

		if(dtTypeList.ContainsKey(key) == false)
		{
			Debug.LogError(string.Format("{0}.{1} is invalid", type.GetType(), type));
			// Returns null after logging, so callers must check the result.
			return null;
		}
		
		return dtTypeList[key];
	}

	public bool EqualTypeList(System.Enum enum1, System.Enum enum2)
	{
		// Values of different enum types never match, even when one is -1.
		if (enum1.GetType().Equals(enum2.GetType()))
		{
			if(enum1.Equals(enum2))
			{
				return true;
			}
			else
			{
				// Within one type, -1 acts as a wildcard: (DungeonInfoType)(-1) against rewardbox
				// returns true.
				if(Convert.ToInt32(enum1) == -1 || Convert.ToInt32(enum2) == -1)
				{
					return true;
				}
			}
		}
		return false;
	}

	public List<_Datatable.BattlePosition> GetBattlePositionList(int side)
	{
		// Takes every dtBattlePosition entry on the given side, empty if there are none, and sorts
		// by pos ascending; entries with equal pos may come in any order.
		var list = (from element
				    in Datatable.Inst.dtBattlePosition
				    where element.Value.side == side
				    select element.Value).ToList();

		list.Sort((x,y)=>x.pos.CompareTo(y.pos));

		return list;
	}
}
