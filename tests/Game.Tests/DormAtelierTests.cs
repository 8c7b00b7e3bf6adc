using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The dormitory's and the atelier's jobs for a user that the game-server stand-in has just made.
[Collection("engine")]
public class DormAtelierTests
{
	static T[] All<T>() where T : Component { return Engine.AllGameObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray(); }

	/// The cell of a tab's list (not of its info panel) that holds the item.
	static void Touch(string list, int itemId)
	{
		Play.At<Transform>(list + "/scrollView").GetComponentsInChildren<StrengthenCell>().Single(c => c.equipData.id == itemId).GetComponent<Button>().OnPointerClick(null);
		Engine.Step();
	}

	static void NoExceptions() { Assert.True(Engine.ExceptionCount == 0, Engine.ExceptionCount + " " + Engine.LastException); }

	/// A tap as the host makes it: on the active Button whose path ends with path (the nth of them).
	static void Click(string path, int nth = 0)
	{
		Engine.AllGameObjects.Where(g => g.activeInHierarchy && Engine.PathOf(g).EndsWith(path)).Select(g => g.GetComponent<Button>()).Where(b => b != null).ElementAt(nth).OnPointerClick(null);
		Engine.Step();
	}

	static string Shown(string path) { return Play.At<Text>(path).text; }

	/// The party editor's move puts the member in the third slot (the friend's slot taking the
	/// first empty one); leaving the party is refused for its last member; auto party fills it.
	[Fact]
	public void PartyEditMovesRefusesTheLastLeaverAndMakesAnAutoParty()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.fellow, 1101, 1);
			BuiltInStringTable.Instance.Load(); // as the title does
			Play.Enter("Dorm", typeof(DormLogic));
			var user = LDHandler.Inst.m_PlayUser;
			Click("dormPartyEdit/changePositionButton");
			Click("patyPositionChangeButton/slot2");
			string name = user.Units[user.playerUnitId].CharacterInformation.UnitName;
			Assert.True(Play.Wait(() => Shown("partyCell2/nameText") == name));
			Assert.Equal(new[] { -1, 0, user.playerUnitId, 0, 0, 0 }, server.Account().user.partyList[user.usingPartyIndex]);

			Click("dormPartyEdit/partyOffButton");
			Assert.True(Play.Wait(() => Play.Find<AlertView>() != null));	// the server's refusal
			Click("OkButton");
			Assert.Equal(new[] { -1, 0, user.playerUnitId, 0, 0, 0 }, server.Account().user.partyList[user.usingPartyIndex]);
			Assert.Equal(name, Shown("partyCell2/nameText"));

			Click("dormPartyEdit/autoButton");
			Click("LeftButton");
			Assert.True(Play.Wait(() => ((List<int>)server.Account().user.partyList[user.usingPartyIndex]).Count(id => id > 0) == 2));
			NoExceptions();
		}
	}

	/// In the fitting room the equip list's armour goes on (slot 2) and the shown HP rises; the
	/// worn item's popup takes it off and the HP falls back.
	[Fact]
	public void FittingRoomEquipsAndUnequipsAnArmour()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.equip, 20001, 1);
			Play.Enter("Dorm", typeof(DormLogic));
			var user = LDHandler.Inst.m_PlayUser;
			Click("dormPartyEdit/equipButton");
			string hp = Shown("characterInfoBottomBox/stat1ValueText");

			var cell = All<DormEquipInfoCell>().Single(c => c.equip.dtItemEquipId == 20001);	// the new user's first item is listed too
			int id = cell.equip.id;
			cell.transform.Find("equipButton").GetComponent<Button>().OnPointerClick(null);
			Assert.True(Play.Wait(() => user.EquipmentsSet.ContainsKey(id)));
			Assert.Equal(id, (int)server.Account().characters[user.Units[user.playerUnitId].setCharacterId].equipments[2]);
			Assert.True(int.Parse(Shown("characterInfoBottomBox/stat1ValueText")) > int.Parse(hp));

			Click("fitting/equipButton2");
			Click("dormEquipDetailInfoPopup/equipCompareButton1");
			Assert.True(Play.Wait(() => user.Units[user.playerUnitId].CharacterInformation.equipments[2] == 0));
			Assert.True(server.Account().equipments.ContainsKey(id));
			Assert.Equal(hp, Shown("characterInfoBottomBox/stat1ValueText"));
			NoExceptions();
		}
	}

	/// On the skill tab the set skill's popup takes it off its slot; then its equip and the slot
	/// choice set it in the second slot, and the server keeps the job's new slots.
	[Fact]
	public void SkillTabSetsTheSkillInTheChosenSlot()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			Play.Enter("Dorm", typeof(DormLogic));
			var user = LDHandler.Inst.m_PlayUser;
			Click("dormPartyEdit/equipButton");
			Click("tapButtons/tab1");
			var job = user.Units[user.playerUnitId].CharacterInformation.MyJob;
			int skill = job.setSkills[0];
			Click("SkillCellPrefab(Clone)");
			Click("skillInfoPopup/choiceButton");
			Assert.True(Play.Wait(() => user.JobBag[job.id].setSkills[0] == 0));
			Click("SkillCellPrefab(Clone)");
			Click("skillInfoPopup/choiceButton");
			Click("selectIndexButton/skill2");
			Assert.True(Play.Wait(() => user.JobBag[job.id].setSkills[1] == skill));
			Assert.Equal(new[] { 0, skill }, (List<int>)server.Account().jobs[job.id].setSkills);
			// The passive page lists the job's passive skills.
			Click("skillList/passiveButton");
			Assert.NotEmpty(job.passiveSkills);
			Assert.Equal(job.passiveSkills.Count, UnityEngine.Object.FindObjectsOfType<DormSkillCell>().Length);
			NoExceptions();
		}
	}

	/// A second job of the unit, once owned, is listed on the job tab; its change button makes it
	/// the unit's character on the server and in the user's units.
	[Fact]
	public void JobTabChangesTheUnitsJob()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.fellow, 2002, 1);
			Play.Enter("Dorm", typeof(DormLogic));
			var user = LDHandler.Inst.m_PlayUser;
			Click("dormPartyEdit/equipButton");
			Click("tapButtons/tab2");
			Click("jobChnageButton");
			Assert.True(Play.Wait(() => user.Units[user.playerUnitId].CharacterInformation.dtCharacterId == 2002));
			Assert.Equal(user.Units[user.playerUnitId].setCharacterId, (int)server.Account().units[user.playerUnitId].setCharacterId);
			NoExceptions();
		}
	}

	/// The promotion tab's button stays off while the books are short; with them the promotion
	/// raises the job's grade on the server and uses the books.
	[Fact]
	public void PromotionIsRefusedWithoutItsBooksAndDoneWithThem()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.book, 50101, 1);
			Play.Enter("Dorm", typeof(DormLogic));
			var user = LDHandler.Inst.m_PlayUser;
			var job = user.Units[user.playerUnitId].CharacterInformation.MyJob;
			Click("dormPartyEdit/equipButton");
			Click("tapButtons/tab3");
			Assert.Equal("1/2", Shown("promotion/book0/countText"));
			Click("promotion/promotionButton");
			Assert.Null(Play.Find<AlertView>());

			server.Give(RewardType.book, 50101, 1);
			user.UseItems[50101].count = 2;
			Click("tapButtons/tab2");
			Click("tapButtons/tab3");
			Click("promotion/promotionButton");
			Click("LeftButton");
			Assert.True(Play.Wait(() => user.JobBag[job.id].grade == 2));
			Assert.Equal(0, (int)server.Account().useItems[50101].count);
			NoExceptions();
		}
	}

	/// The atelier's craft is refused without the recipe's materials (no confirm opens); with them
	/// the recipe cell, the craft button and the confirm popup send it, the server takes the gold
	/// that the button shows and the materials, and the item comes to the bag.
	[Fact]
	public void AtelierCraftIsChargedWhatItShowsAndRefusedWithoutMaterials()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			_Datatable.ItemRecipe recipe = Datatable.Inst.dtItemRecipe[40001];
			server.Give(RewardType.recipe, 40001, 10);	// ten held take the RecipeBonus row of 10
			server.Give(RewardType.material, recipe.materialId_0, recipe.materialCount_0);
			Play.Enter("Atelier", typeof(AtelierLogic));
			var user = LDHandler.Inst.m_PlayUser;
			Click("RecipeCellPrefab(Clone)");
			Click("craft/doButton");
			Assert.False(Play.At<Transform>("craft/atlierConfirmPopup").gameObject.activeSelf);

			server.Give(RewardType.material, recipe.materialId_1, recipe.materialCount_1);
			Play.Enter("Atelier", typeof(AtelierLogic));
			user = LDHandler.Inst.m_PlayUser;
			long gold = user.Gold;
			Click("RecipeCellPrefab(Clone)");
			int shown = int.Parse(Shown("craft/buttonLeftText"));
			Click("craft/doButton");
			Click("craft/atlierConfirmPopup/confirmButton");
			Assert.True(Play.Wait(() => user.Equipments.Count == 2));	// the new user's first item and the made one
			Assert.Contains(recipe.craftItemId, user.Equipments.Values.Select(e => e.dtItemEquipId));
			Assert.Equal((int)(recipe.gold * Datatable.Inst.dtRecipeBonus[9].goldBonus), shown);
			Assert.Equal(gold - shown, (long)server.Account().user.gold);
			Assert.Equal(0, user.Materials[recipe.materialId_0].count);
			Assert.Equal(9, (int)server.Account().recipes[40001].count);
			NoExceptions();
		}
	}

	/// The enchant tab sets a gem in the first slot of an item for the gem's enchant price; the
	/// result popup shows the slot's gem; once the item is worn its gem passive is the wearer's.
	[Fact]
	public void AtelierEnchantsAnItemWhosePassiveTheWearerGets()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.equip, 20001, 1);
			server.Give(RewardType.enchant, 50201, 1);
			Play.Enter("Atelier", typeof(AtelierLogic));
			var user = LDHandler.Inst.m_PlayUser;
			long gold = user.Gold;
			Click("enchantButton");
			var item = user.Equipments.Values.Single(e => e.dtItemEquipId == 20001);
			Touch("enchant", item.id);
			Click("enchantInfo/enchantGemCell");
			All<EnchantGemCell>().First(c => c.gemId == 50201).GetComponent<Button>().OnPointerClick(null);
			Click("enchant/doButton");
			Click("enchant/atlierConfirmPopup/confirmButton");
			Assert.True(Play.Wait(() => user.Equipments[item.id].enchantSlots[0].gemId == 50201));
			Assert.Equal(1, user.Equipments[item.id].enchantSlots[0].enchantEffectId);
			Assert.Equal(gold - Datatable.Inst.dtItemUse[50201].enchantPrice, (long)server.Account().user.gold);
			Assert.True(Play.Wait(() => Play.At<Transform>("enchant/equipDetailInfoPopup").gameObject.activeSelf));

			var character = user.Units[user.playerUnitId].CharacterInformation;
			Play.Send(ReqObject.Create(REQ_CMDS.setEquipment).AddParam("characterId", character.id).AddParam("slotId", 2).AddParam("equipmentId", item.id),
				recv => { user.EquipmentsSet.UpdateValues(recv.GetData(RES_CMDS.EquipmentsSet)); user.Characters.UpdateValue(character.id, recv.GetData(RES_CMDS.Character)); });
			string skill = Datatable.Inst.dtEnchantEffect[1].skillUid;
			Assert.Contains(character.MyJob.GetPassiveSkills(), p => p.skillId == Datatable.Inst.dtSkill[skill].skillId);
			NoExceptions();
		}
	}

	/// Two gems used up one after the other on an item's two slots each leave the gem list, the one
	/// whose cell came after the first too.
	[Fact]
	public void AtelierEnchantUsesUpTwoGemsInTurn()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.equip, 20001, 1);
			server.Give(RewardType.enchant, 50201, 1);
			server.Give(RewardType.enchant, 50202, 1);
			foreach (dynamic e in (IEnumerable)server.Account().equipments.Values)
				if ((int)e.dtItemEquipId == 20001)
				{
					dynamic slot = System.Activator.CreateInstance(((object)e.enchantSlots).GetType().GetGenericArguments()[1]);
					slot.id = 1;
					e.enchantSlots[1] = slot;
				}
			Play.Enter("Atelier", typeof(AtelierLogic));
			var user = LDHandler.Inst.m_PlayUser;
			Click("enchantButton");
			var item = user.Equipments.Values.Single(e => e.dtItemEquipId == 20001);
			Touch("enchant", item.id);
			Click("enchantInfo/enchantGemCell");
			for (int slot = 0; slot < 2; slot++)
			{
				EnchantGemCell gem = All<EnchantGemCell>().Where(c => c.transform.parent.name != "enchantInfo").OrderBy(c => c.index).First();
				int gemId = gem.gemId;
				gem.GetComponent<Button>().OnPointerClick(null);
				Click("enchant/doButton");
				Click("enchant/atlierConfirmPopup/confirmButton");
				Assert.True(Play.Wait(() => user.Equipments[item.id].enchantSlots[slot].gemId == gemId));
				Assert.True(Play.Wait(() => Play.At<Transform>("enchant/equipDetailInfoPopup").gameObject.activeSelf));
				Click("enchant/equipDetailInfoPopup/closeButton1");
			}
			NoExceptions();
		}
	}

	/// The strengthen tab feeds a second item to a +2 one for the cost it shows (the base item's strengthen cost
	/// times the Strengthen row's of +2); the server uses up the material item and answers the base item's new
	/// state, its multiple the Strengthen row's value of its level, as the other screens show it.
	[Fact]
	public void AtelierStrengthensAnItemWithAnother()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.equip, 20001, 2);
			foreach (dynamic e in (IEnumerable)server.Account().equipments.Values)
				if ((int)e.dtItemEquipId == 20001) { e.strengthen = 2; e.multiple = (float)Datatable.Inst.dtStrengthen[2].value; }
			Play.Enter("Atelier", typeof(AtelierLogic));
			var user = LDHandler.Inst.m_PlayUser;
			long gold = user.Gold;
			Click("strengthenButton");
			int[] ids = user.Equipments.Values.Where(e => e.dtItemEquipId == 20001).Select(e => e.id).ToArray();
			Touch("strengthen", ids[0]);
			// the info panel's material cell turns the list to the materials for it
			Play.Find<AtlierStrengthenInfo>().GetComponentsInChildren<StrengthenCell>().Last().GetComponent<Button>().OnPointerClick(null);
			Engine.Step();
			Touch("strengthen", ids[1]);
			int shown = int.Parse(Shown("strengthen/buttonLeftText"));
			Click("strengthen/doButton");
			Click("strengthen/atlierConfirmPopup/confirmButton");
			Assert.True(Play.Wait(() => !user.Equipments.ContainsKey(ids[1])));
			Assert.DoesNotContain(ids[1], (IEnumerable<int>)server.Account().equipments.Keys);
			Assert.Contains(ids[0], (IEnumerable<int>)server.Account().equipments.Keys);
			Assert.Equal(gold - shown, (long)server.Account().user.gold);
			Assert.Equal((int)server.Account().equipments[ids[0]].strengthen, user.Equipments[ids[0]].strengthen);
			Assert.Equal((float)Datatable.Inst.dtStrengthen[user.Equipments[ids[0]].strengthen].value, user.Equipments[ids[0]].multiple);
			NoExceptions();
		}
	}

	/// A dungeon's clear gives what its DungeonInfoList rows say: the recipes of the clear, a
	/// monster's drops (materials, a book) for each battle won, a box's contents (a fellow) for
	/// each box opened.
	[Fact]
	public void DungeonClearGivesTheRecipesMaterialsAndBoxOfItsTables()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			IDictionary events = null;
			Play.Send(ReqObject.Create(REQ_CMDS.entryDungeon).AddParam("dungeonId", 110101), recv => events = recv.GetData(RES_CMDS.EntryDungeon));
			var hit = ((IDictionary)events["dungeonEvent"]).Keys.Cast<object>().ToDictionary(k => k.ToString(), k => (object)new Dictionary<string, object>());
			var data = new Dictionary<string, object> { { "dungeonId", 110101 }, { "entryNumber", events["entryNumber"] }, { "clearType", "" }, { "events", hit } };
			Play.Send(ReqObject.Create(REQ_CMDS.clearDungeon).AddParam("dungeonData", data));

			var account = server.Account();
			Assert.Equal(1, (int)account.recipes[40004].count);
			Assert.Equal(1, (int)account.recipes[40007].count);
			int battles = ((IDictionary)events["dungeonEvent"]).Values.Cast<IDictionary>().Count(e => e.Contains("monsters"));
			Assert.True((int)account.materials[30002].count >= battles);
			Assert.Equal(battles, (int)account.useItems[50101].count);
			bool box = ((IDictionary)events["dungeonEvent"]).Values.Cast<IDictionary>().Any(e => (string)e["type"] == "box");
			Assert.Equal(box, ((IEnumerable)account.characters.Values).Cast<dynamic>().Any(c => (int)c.dtCharacterId == 1101));
		}
	}

	/// The server refuses what the screens refuse: a craft short of its materials, a promotion
	/// short of its books, a party with no member; nothing is taken.
	[Fact]
	public void ServerRefusesACraftWithoutMaterialsAPromotionWithoutBooksAndAnEmptyParty()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			server.Give(RewardType.recipe, 40001, 1);
			var user = LDHandler.Inst.m_PlayUser;
			Func<ReqObject, NET_ERROR_CODE> error = req => Play.Request(req).errorCode;
			Assert.Equal(NET_ERROR_CODE.NOT_ENOUGH_MATERIAL, error(ReqObject.Create(REQ_CMDS.makeEquipment).AddParam("recipeId", 40001)));
			Assert.Equal(NET_ERROR_CODE.NOT_ENOUGH_ITEM, error(ReqObject.Create(REQ_CMDS.promoteCharacter).AddParam("characterId", (int)server.Account().units[user.playerUnitId].setCharacterId)));
			Assert.Equal(NET_ERROR_CODE.INVALID_PARAMETER, error(ReqObject.Create(REQ_CMDS.updateParty).AddParam("usingPartyIndex", 0).AddParam("partyList", new List<int> { -1, 0, 0, 0, 0, 0 })));
			Assert.Equal(1, (int)server.Account().recipes[40001].count);
			Assert.Equal(user.Gold, (long)server.Account().user.gold);
		}
	}
}
