using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The dormitory's and the atelier's jobs for a user that the game-server stand-in has just made.
[Collection("engine")]
public class DormAtelierTests
{
	class Loader : MonoBehaviour { }

	static object Game(Play.Server server)
	{
		object running = typeof(Play.Server).GetField("m_Running", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server);
		return running.GetType().GetField("Game").GetValue(running);
	}

	/// The user's account in the server stand-in.
	static dynamic Account(Play.Server server)
	{
		object game = Game(server);
		return game.GetType().GetMethod("FindAccount").Invoke(game, new object[] { LDHandler.Inst.privateData.uid });
	}

	/// The server gives the user a reward, as a dungeon or a quest would have given it by then.
	static void Give(Play.Server server, RewardType type, int id, int value)
	{
		object game = Game(server);
		MethodInfo grant = game.GetType().GetMethod("Grant", BindingFlags.Instance | BindingFlags.NonPublic);
		lock (game)
			grant.Invoke(game, new object[] { (object)Account(server), new Dictionary<string, object>(), Enum.ToObject(grant.GetParameters()[2].ParameterType, (int)type), id, value });
	}

	/// The user past the tutorial, the user's data loaded as the game loads it, then the scene.
	static void Enter(string scene, Type logic)
	{
		TutorialManager.inst.CurrentTutorialId = TutorialManager.inst.EndTutorialId;
		bool loaded = false;
		new GameObject("loader").AddComponent<Loader>().StartCoroutine(LDHandler.Inst.Req_UserDataRoutine(() => loaded = true, true));
		Assert.True(Play.Wait(() => loaded));
		Datatable.Inst.MakeItemRecipeWithMaterialList();
		Engine.RegisterScene(scene, logic);
		Singleton<GameSceneManager>.Instance.LoadSceneLevel(scene);
		Engine.Run(3);
	}

	static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }
	static T[] All<T>() where T : Component { return Engine.AllGameObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray(); }
	static T At<T>(string path) where T : Component { return Engine.AllGameObjects.First(g => Engine.PathOf(g).EndsWith(path)).GetComponent<T>(); }

	/// The cell of a tab's list (not of its info panel) that holds the item.
	static void Touch(string list, int itemId)
	{
		At<Transform>(list + "/scrollView").GetComponentsInChildren<StrengthenCell>().Single(c => c.equipData.id == itemId).GetComponent<Button>().onClick.Invoke();
	}

	static void NoExceptions() { Assert.True(Engine.ExceptionCount == 0, Engine.ExceptionCount + " " + Engine.LastException); }

	/// The party editor puts the selected member in the third slot; the server saves the party
	/// (the friend's slot taking the first empty one) and the slot shows the member.
	[Fact]
	public void PartyEditSavesTheMemberInItsNewSlot()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			Enter("Dorm", typeof(DormLogic));
			var user = LDHandler.Inst.m_PlayUser;
			var edit = Find<DormPartyEdit>();
			edit.TouchChangePartyPositionButton();
			edit.TouchPartyPanelCellCB(2);

			string name = user.Units[user.playerUnitId].CharacterInformation.UnitName;
			Assert.True(Play.Wait(() => At<Text>("partyCell2/nameText").text == name));
			List<int> saved = Account(server).user.partyList[user.usingPartyIndex];
			Assert.Equal(new[] { -1, 0, user.playerUnitId, 0, 0 }, saved);
			Assert.Equal(saved, user.partyList[user.usingPartyIndex]);
			NoExceptions();
		}
	}

	/// In the fitting room the equip list shows an armour of the bag; its equip button puts it on
	/// the character (slot 2) and the server moves it to the worn items.
	[Fact]
	public void FittingRoomEquipsAnArmourOfTheBag()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			Give(server, RewardType.equip, 20001, 1);
			Enter("Dorm", typeof(DormLogic));
			var user = LDHandler.Inst.m_PlayUser;
			Find<DormPartyEdit>().TouchEquipChangeButton();
			Engine.Step();

			DormEquipInfoCell cell = Assert.Single(All<DormEquipInfoCell>());
			int id = cell.equip.id;
			cell.transform.Find("equipButton").GetComponent<Button>().onClick.Invoke();
			var character = user.Units[user.playerUnitId].CharacterInformation;
			Assert.True(Play.Wait(() => user.EquipmentsSet.ContainsKey(id)));
			Assert.Equal(id, user.Characters[character.id].equipments[2]);
			Assert.Equal(id, (int)Account(server).characters[character.id].equipments[2]);
			Assert.False(Account(server).equipments.ContainsKey(id));
			NoExceptions();
		}
	}

	/// On the skill tab the equipped skill's popup swaps the two skill slots; the server keeps the
	/// job's new slots and the character's job shows them.
	[Fact]
	public void SkillTabMovesTheSkillToTheOtherSlot()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			Enter("Dorm", typeof(DormLogic));
			var user = LDHandler.Inst.m_PlayUser;
			Find<DormPartyEdit>().TouchEquipChangeButton();
			Find<FittingRoom>().GetComponentInChildren<TapButtons>(true).TouchTapUIButton((int)FittingRoom.FittingRoomState.skill);
			Engine.Step();

			var job = user.Units[user.playerUnitId].CharacterInformation.MyJob;
			int skill = job.setSkills[0];
			All<DormSkillCell>()[0].TouchButton();
			Find<DormSkillList>().TouchChangeButtonCB();
			Assert.True(Play.Wait(() => user.JobBag[job.id].setSkills[0] == 0));
			Assert.Equal(new[] { 0, skill }, user.JobBag[job.id].setSkills);
			Assert.Equal(new[] { 0, skill }, (List<int>)Account(server).jobs[job.id].setSkills);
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
			Give(server, RewardType.fellow, 2002, 1);
			Enter("Dorm", typeof(DormLogic));
			var user = LDHandler.Inst.m_PlayUser;
			Find<DormPartyEdit>().TouchEquipChangeButton();
			Find<FittingRoom>().TouchChangeJobButton();
			Engine.Step();

			JobCellPrefab cell = All<JobCellPrefab>().Single(c => c.GetComponentsInChildren<Button>().Any(b => b.gameObject.activeInHierarchy && b.name == "jobChnageButton"));
			cell.TouchJobChangeButton();
			Assert.True(Play.Wait(() => user.Units[user.playerUnitId].CharacterInformation.dtCharacterId == 2002));
			Assert.Equal(user.Units[user.playerUnitId].setCharacterId, (int)Account(server).units[user.playerUnitId].setCharacterId);
			NoExceptions();
		}
	}

	/// The atelier crafts a recipe's equipment: the recipe cell, the craft button and the confirm
	/// popup send it; the server takes the materials and the item comes to the bag.
	[Fact]
	public void AtelierCraftsTheRecipesEquipment()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			_Datatable.ItemRecipe recipe = Datatable.Inst.dtItemRecipe[40001];
			Give(server, RewardType.recipe, 40001, 1);
			Give(server, RewardType.material, recipe.materialId_0, recipe.materialCount_0);
			Give(server, RewardType.material, recipe.materialId_1, recipe.materialCount_1);
			Enter("Atelier", typeof(AtelierLogic));
			var user = LDHandler.Inst.m_PlayUser;

			All<AtlieRecipeCell>().Single(c => c.recipeData != null && c.recipeData.id == 40001).GetComponent<Button>().onClick.Invoke();
			At<Button>("craft/doButton").onClick.Invoke();
			Find<AtlierConfirmPopup>().TouchConfirmButton();
			Assert.True(Play.Wait(() => user.Equipments.Count == 1));
			Assert.Equal(recipe.craftItemId, user.Equipments.Values.Single().dtItemEquipId);
			Assert.Equal(0, user.Materials[recipe.materialId_0].count);
			Assert.Equal(0, (int)Account(server).recipes[40001].count);
			NoExceptions();
		}
	}

	/// The enchant tab sets a gem in the first slot of an item; the server gives the slot the gem's
	/// effect, and once the item is worn its gem passive is among the character's passive skills.
	[Fact]
	public void AtelierEnchantsAnItemWhosePassiveTheWearerGets()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			Give(server, RewardType.equip, 20001, 1);
			Give(server, RewardType.enchant, 50201, 1);
			Enter("Atelier", typeof(AtelierLogic));
			var user = LDHandler.Inst.m_PlayUser;
			Find<AtelierLogic>().TouchEnchentButton();
			Engine.Step();

			var item = user.Equipments.Values.Single();
			Touch("enchant", item.id);
			Find<AtlierEnchantList>().TouchSelectGemCell(null);
			Engine.Step();
			All<EnchantGemCell>().First(c => c.gemId == 50201).GetComponent<Button>().onClick.Invoke();
			At<Button>("enchant/doButton").onClick.Invoke();
			Find<AtlierConfirmPopup>().TouchConfirmButton();
			Assert.True(Play.Wait(() => user.Equipments[item.id].enchantSlots[0].gemId == 50201));
			Assert.Equal(1, user.Equipments[item.id].enchantSlots[0].enchantEffectId);

			var character = user.Units[user.playerUnitId].CharacterInformation;
			Play.Send(ReqObject.Create(REQ_CMDS.setEquipment).AddParam("characterId", character.id).AddParam("slotId", 2).AddParam("equipmentId", item.id),
				recv => { user.EquipmentsSet.UpdateValues(recv.GetData(RES_CMDS.EquipmentsSet)); user.Characters.UpdateValue(character.id, recv.GetData(RES_CMDS.Character)); });
			string skill = Datatable.Inst.dtEnchantEffect[1].skillUid;
			Assert.Contains(character.MyJob.GetPassiveSkills(), p => p.skillId == Datatable.Inst.dtSkill[skill].skillId);
			NoExceptions();
		}
	}

	/// The strengthen tab feeds a second item to the first; the server uses up the material item
	/// and answers the base item's new state.
	[Fact]
	public void AtelierStrengthensAnItemWithAnother()
	{
		using (var server = new Play.Server())
		{
			Play.NewUser();
			Give(server, RewardType.equip, 20001, 2);
			Enter("Atelier", typeof(AtelierLogic));
			var user = LDHandler.Inst.m_PlayUser;
			Find<AtelierLogic>().TouchStrengthenButton();
			Engine.Step();

			int[] ids = user.Equipments.Keys.ToArray();
			Touch("strengthen", ids[0]);
			// the info panel's material cell turns the list to the materials for it
			Find<AtlierStrengthenInfo>().GetComponentsInChildren<StrengthenCell>().Last().GetComponent<Button>().onClick.Invoke();
			Engine.Step();
			Touch("strengthen", ids[1]);
			At<Button>("strengthen/doButton").onClick.Invoke();
			Find<AtlierConfirmPopup>().TouchConfirmButton();
			Assert.True(Play.Wait(() => !user.Equipments.ContainsKey(ids[1])));
			Assert.Equal(new[] { ids[0] }, ((IEnumerable<int>)Account(server).equipments.Keys).ToArray());
			Assert.Equal((int)Account(server).equipments[ids[0]].strengthen, user.Equipments[ids[0]].strengthen);
			NoExceptions();
		}
	}
}
