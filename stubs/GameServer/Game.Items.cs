// Part of the game-server stand-in (a console program standing in for the game's server): party, jobs, skills, equipment, dice and the shop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using D = System.Collections.Generic.Dictionary<string, object>;

namespace GameServer
{
	// Party, jobs, skills, equipment, dice and the shop.
	public partial class Game
	{
		Character OwnCharacter(Req r, string key)
		{
			Character c;
			Check(r.a.characters.TryGetValue(r.Int(key), out c), NET_ERROR_CODE.NOT_FOUND_DATA);
			return c;
		}

		List<int> Party(Req r)
		{
			var party = r.List("partyList").Select(Convert.ToInt32).ToList();
			Check(party.All(id => id <= 0 || r.a.units.ContainsKey(id)) && party.Any(id => id > 0), NET_ERROR_CODE.INVALID_PARAMETER);
			return party;
		}

		void updateParty(Req r, D d)
		{
			User u = U(r);
			int index = r.Int("usingPartyIndex");
			Check(index >= 0 && index < u.partyList.Count, NET_ERROR_CODE.INVALID_PARAMETER);
			u.partyList[index] = Party(r);
			u.usingPartyIndex = index;
			d["User"] = u;
		}

		void updatePvPParty(Req r, D d)
		{
			User u = U(r);
			u.pvpParty = Party(r);
			d["User"] = u;
		}

		/// <summary>A unit plays as one of its characters (one a job); a character of the unit not owned yet joins when its unlock condition is none.</summary>
		void changeJob(Req r, D d)
		{
			U(r);
			int id = r.Int("CharacterId");
			Character c;
			if (!r.a.characters.TryGetValue(id, out c))
			{
				var row = T.Find("Character", id);
				Check(row != null && r.a.units.ContainsKey(row.I("unitId")) && row.I("charUnlockCond") == 0 && !r.a.characters.Values.Any(x => x.dtCharacterId == id), NET_ERROR_CODE.NOT_FOUND_DATA);
				c = AddCharacter(r.a, row);
				Progress(r.a, d, AchievementObject.playerjobget, 0, 1);
			}
			var unit = r.a.units[c.unitId];
			unit.setCharacterId = c.id;
			d["Unit"] = unit;
			d["Characters"] = r.a.characters;
			d["Jobs"] = r.a.jobs;
		}

		void promoteCharacter(Req r, D d)
		{
			U(r);
			var c = OwnCharacter(r, "characterId");
			var job = r.a.jobs[c.jobId];
			var row = T.Find("Character", c.dtCharacterId);
			int promotionId = job.grade >= 1 && job.grade <= 4 ? row.I("promotionId_" + (job.grade - 1)) : 0;
			var promotion = T.Find("CharacterPromotion", promotionId);
			Check(promotion != null, NET_ERROR_CODE.MAX_LEVEL);
			for (int i = 0; i < 3; i++)
			{
				Item book;
				int need = promotion.I("bookCount_" + i);
				Check(promotion.I("book_" + i) == 0 || need == 0 || (r.a.useItems.TryGetValue(promotion.I("book_" + i), out book) && book.count >= need), NET_ERROR_CODE.NOT_ENOUGH_ITEM);
			}
			for (int i = 0; i < 3; i++)
				if (promotion.I("book_" + i) != 0) r.a.useItems[promotion.I("book_" + i)].count -= promotion.I("bookCount_" + i);
			job.grade++;
			QuestProgress(r.a, d, QuestObjectiveType.jobpromote, c.dtCharacterId, job.grade, true);
			d["Character"] = c;
			d["Job"] = job;
		}

		/// <summary>A skill's next level needs the job level and gold of its JobSkillSet's level_N and cost_N (N the current level).</summary>
		void levelupSkill(Req r, D d)
		{
			User u = U(r);
			Skill skill;
			Check(r.a.activeSkills.TryGetValue(r.Int("skillId"), out skill) || r.a.passiveSkills.TryGetValue(r.Int("skillId"), out skill), NET_ERROR_CODE.NOT_FOUND_DATA);
			Job job;
			Check(r.a.jobs.TryGetValue(r.Int("jobId"), out job), NET_ERROR_CODE.NOT_FOUND_DATA);
			var set = T.Find("JobSkillSet", skill.skillSetId);
			Check(set != null && skill.level < set.I("maxLevel"), NET_ERROR_CODE.MAX_LEVEL);
			Check(set.I("level_" + skill.level) <= job.level, NET_ERROR_CODE.REQUIRE_LEVEL);
			Spend(u, MoneyType.gold, set.I("cost_" + skill.level));
			skill.level++;
			Progress(r.a, d, AchievementObject.playerjoblevel, 0, skill.level, true);
			d["Skill"] = new D { { "skill", skill } };
			d["User"] = u;
		}

		void changeSkill(Req r, D d)
		{
			U(r);
			var c = OwnCharacter(r, "characterId");
			var job = r.a.jobs[c.jobId];
			var ids = r.List("setSkills").Select(Convert.ToInt32).ToList();
			Check(ids.All(id => id == 0 || job.skills.Contains(id)), NET_ERROR_CODE.INVALID_PARAMETER);
			job.setSkills = ids;
			d["Job"] = job;
		}

		/// <summary>Puts an unequipped item in a character's slot (0 takes the slot's item off); the item there before goes back to the bag.</summary>
		void setEquipment(Req r, D d)
		{
			U(r);
			var c = OwnCharacter(r, "characterId");
			int slot = r.Int("slotId"), id = r.Int("equipmentId");
			Equipment item = null;
			Check(id == 0 || r.a.equipments.TryGetValue(id, out item), NET_ERROR_CODE.NOT_FOUND_ITEM);
			int old;
			c.equipments.TryGetValue(slot, out old);
			Equipment oldItem;
			if (old != 0 && r.a.equipmentsSet.TryGetValue(old, out oldItem))
			{
				r.a.equipmentsSet.Remove(old);
				oldItem.useCharacterId = 0;
				r.a.equipments[old] = oldItem;
			}
			if (item != null)
			{
				r.a.equipments.Remove(id);
				item.useCharacterId = c.id;
				r.a.equipmentsSet[id] = item;
			}
			c.equipments[slot] = id;
			d["Character"] = c;
			d["Equipments"] = r.a.equipments;
			d["EquipmentsSet"] = r.a.equipmentsSet;
			d["ChangeEquipInfo"] = new D { { "old", old }, { "new", id } };
		}

		/// <summary>
		/// Crafts a recipe's item: uses one recipe, its materials and gold. The item's main and sub
		/// stats are the ItemEquip row's stat columns named by its main and sub columns, scaled by a
		/// roll in ItemCraftStatMain/SubMin..Max; the roll also gives its grade (1 to 3 stars).
		/// </summary>
		void makeEquipment(Req r, D d)
		{
			User u = U(r);
			var row = T.Find("ItemRecipe", r.Int("recipeId"));
			Check(row != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			Recipe recipe;
			Check(r.a.recipes.TryGetValue(row.I("itemId"), out recipe) && recipe.count > 0, NET_ERROR_CODE.NOT_FOUND_ITEM);
			for (int i = 0; i < 5; i++)
			{
				Item m;
				int need = row.I("materialCount_" + i);
				Check(row.I("materialId_" + i) == 0 || need == 0 || (r.a.materials.TryGetValue(row.I("materialId_" + i), out m) && m.count >= need), NET_ERROR_CODE.NOT_ENOUGH_MATERIAL);
			}
			Check(r.a.equipments.Count < u.inventoryEquipmentSlot, NET_ERROR_CODE.INVENTORY_FULL);
			var itemRow = T.Find("ItemEquip", row.I("craftItemId"));
			Check(itemRow != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			var bonus = T.Find("RecipeBonus", recipe.count);	// the craft costs what the atelier shows: gold x the goldBonus of the recipes held
			Spend(u, MoneyType.gold, (long)(row.I("gold") * (bonus == null ? 1 : bonus.D("goldBonus"))));
			for (int i = 0; i < 5; i++)
				if (row.I("materialId_" + i) != 0) r.a.materials[row.I("materialId_" + i)].count -= row.I("materialCount_" + i);
			recipe.count--;
			u.craftCount++;
			var e = NewEquipment(r.a, itemRow);
			r.a.equipments[e.id] = e;
			Progress(r.a, d, AchievementObject.crafttry, row.I("itemId"), 1);
			QuestProgress(r.a, d, QuestObjectiveType.makerecipe, row.I("itemId"), 1, false);
			d["User"] = u;
			d["Materials"] = r.a.materials;
			d["Equipment"] = e;
		}

		Equipment NewEquipment(Account a, Row itemRow)
		{
			double roll = m_Random.NextDouble();
			Func<string, string, double> scale = (min, max) =>
			{
				double lo = T.Setting(min) == "" ? 0.8 : double.Parse(T.Setting(min), CultureInfo.InvariantCulture);
				double hi = T.Setting(max) == "" ? 1.2 : double.Parse(T.Setting(max), CultureInfo.InvariantCulture);
				return lo + (hi - lo) * roll;
			};
			var e = new Equipment { id = a.nextId++, dtItemEquipId = itemRow.I("itemId"), grade = roll > 0.9 ? 3 : roll > 0.6 ? 2 : 1 };
			var main = StatIds(itemRow.S("main"));
			var sub = StatIds(itemRow.S("sub"));
			if (main.Count > 0) { e.mainStatEnum = main[0]; e.mainStat = Math.Round(itemRow.D(((Stat)main[0]).ToString()) * scale("ItemCraftStatMainMin", "ItemCraftStatMainMax"), 2); }
			if (sub.Count > 0) { e.subStatEnum1 = sub[0]; e.subStat1 = Math.Round(itemRow.D(((Stat)sub[0]).ToString()) * scale("ItemCraftStatSubMin", "ItemCraftStatSubMax"), 2); }
			if (sub.Count > 1) { e.subStatEnum2 = sub[1]; e.subStat2 = Math.Round(itemRow.D(((Stat)sub[1]).ToString()) * scale("ItemCraftStatSubMin", "ItemCraftStatSubMax"), 2); }
			for (int i = 0; i < e.grade; i++) e.enchantSlots[i] = new EnchantSlot { id = i };	// an empty gem slot a star
			return e;
		}

		/// <summary>"atk" or "2", or a comma list of them, as Stat numbers.</summary>
		static List<int> StatIds(string s)
		{
			var ids = new List<int>();
			foreach (var part in s.Split(',').Select(x => x.Trim()).Where(x => x.Length > 0))
			{
				Stat st;
				if (Enum.TryParse(part, out st) && (int)st != 0) ids.Add((int)st);
			}
			return ids;
		}

		Equipment OwnEquipment(Req r, string key)
		{
			Equipment e;
			Check(r.a.equipments.TryGetValue(r.Int(key), out e) || r.a.equipmentsSet.TryGetValue(r.Int(key), out e), NET_ERROR_CODE.NOT_FOUND_ITEM);
			return e;
		}

		/// <summary>A gem (a use item) fills an enchant slot with one of its enchantEffectList effects, for its enchantPrice in gold.</summary>
		void enchantEquipment(Req r, D d)
		{
			User u = U(r);
			var e = OwnEquipment(r, "equipmentId");
			Item gem;
			Check(r.a.useItems.TryGetValue(r.Int("gemId"), out gem) && gem.count > 0, NET_ERROR_CODE.NOT_ENOUGH_ITEM);
			var gemRow = T.Find("ItemUse", gem.id);
			Check(gemRow != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			Spend(u, MoneyType.gold, gemRow.I("enchantPrice"));
			gem.count--;
			var effects = gemRow.Ints("enchantEffectList");
			int slot = r.Int("slotId");
			e.enchantSlots[slot] = new EnchantSlot { id = slot, gemId = gem.id, enchantEffectId = effects.Count == 0 ? 0 : effects[m_Random.Next(effects.Count)] };
			Progress(r.a, d, AchievementObject.enchanttry, e.dtItemEquipId, 1);
			d["Equipment"] = e;
			d["User"] = u;
			d["UseItem"] = gem;
		}

		/// <summary>
		/// Feeds an unequipped item to another, for its strengthenCost times the Strengthen row's cost
		/// of its level (as the atelier shows it). The chance is the StrengthenSuccessRate row of the
		/// level gap between the two; a great success (the Strengthen row's rateGreat of the successes) adds two
		/// steps, a failure adds the row's failBonusRate to the next try. The new level's Strengthen
		/// row's value is the item's multiple.
		/// </summary>
		void strengthenEquipment(Req r, D d)
		{
			User u = U(r);
			var baseItem = OwnEquipment(r, "baseEquipId");
			Equipment material;
			Check(r.a.equipments.TryGetValue(r.Int("materialEquipId"), out material) && material.id != baseItem.id, NET_ERROR_CODE.NOT_FOUND_ITEM);
			Check(baseItem.strengthen < Setting("ItemStrengthenMax", 10), NET_ERROR_CODE.MAX_LEVEL);
			var baseRow = T.Find("ItemEquip", baseItem.dtItemEquipId);
			var materialRow = T.Find("ItemEquip", material.dtItemEquipId);
			var levelRow = T.Find("Strengthen", baseItem.strengthen);
			Spend(u, MoneyType.gold, baseRow == null ? 0 : (int)(baseRow.I("strengthenCost") * levelRow.D("cost")));
			int gap = (baseRow == null ? 0 : baseRow.I("level")) - (materialRow == null ? 0 : materialRow.I("level"));
			var rate = T["StrengthenSuccessRate"].OrderBy(x => Math.Abs(x.I("rankGap") - gap)).FirstOrDefault();
			double chance = (rate == null ? 0.5 : rate.D("successRate")) + baseItem.strengthenBonus;
			double roll = m_Random.NextDouble();
			string result = roll < chance * levelRow.D("rateGreat") ? "great" : roll < chance ? "success" : "fail";
			if (result == "fail") baseItem.strengthenBonus += rate == null ? 0.1 : rate.D("failBonusRate");
			else
			{
				baseItem.strengthen = Math.Min(Setting("ItemStrengthenMax", 10), baseItem.strengthen + (result == "great" ? 2 : 1));
				baseItem.strengthenBonus = 0;
				baseItem.multiple = (float)T.Find("Strengthen", baseItem.strengthen).D("value");
			}
			r.a.equipments.Remove(material.id);
			Progress(r.a, d, AchievementObject.strengthentry, baseItem.dtItemEquipId, 1);
			if (result != "fail") Progress(r.a, d, result == "great" ? AchievementObject.strengthengreatsuccess : AchievementObject.strengthensuccess, 0, 1);
			d["User"] = u;
			d["StrengthenEquipment"] = new D { { "baseEquipment", baseItem }, { "materialEquipment", material }, { "successType", result } };
		}

		#region dice
		void buyDice(Req r, D d)
		{
			User u = U(r);
			var row = T.Find("Dice", r.Int("diceId"));
			Check(row != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			Check(!r.a.dices.ContainsKey(row.I("diceId")), NET_ERROR_CODE.ALREADY_RECEIVED);
			Spend(u, (MoneyType)row.I("moneyType"), row.I("price"));
			r.a.dices[row.I("diceId")] = new Dice { id = row.I("diceId") };
			d["User"] = u;
			d["Dices"] = r.a.dices;
		}

		/// <summary>A level costs the dice's levelUpPrice times the DiceExp row's levelUpCost, in gold (as the dice cell shows and checks it).</summary>
		void levelUpDice(Req r, D d)
		{
			User u = U(r);
			Dice dice;
			Check(r.a.dices.TryGetValue(r.Int("diceId"), out dice), NET_ERROR_CODE.NOT_FOUND_ITEM);
			Check(dice.level < Setting("DiceLevelMax", 10), NET_ERROR_CODE.MAX_LEVEL);
			var row = T.Find("Dice", dice.id);
			var exp = T.Find("DiceExp", dice.level);
			Spend(u, MoneyType.gold, (long)(row.I("levelUpPrice") * (exp == null ? 1 : Math.Max(1, exp.D("levelUpCost")))));
			dice.level++;
			var next = T.Find("DiceExp", dice.level);
			if (next != null) dice.totalExp = next.I("totalExp");
			d["User"] = u;
			d["Dices"] = r.a.dices;
		}

		void setDice(Req r, D d)
		{
			User u = U(r);
			Check(r.a.dices.ContainsKey(r.Int("diceId")), NET_ERROR_CODE.NOT_FOUND_ITEM);
			u.useDice = r.Int("diceId");
			d["User"] = u;
		}
		#endregion

		#region shop
		const long ShopPeriod = 3 * 3600 * 1000L;

		/// <summary>The material shop: every Goods row with a materialId, five of each a period; a new period comes every three hours or for ShopMaterialResetCost crystals.</summary>
		D ShopMaterialList(Account a)
		{
			if (Now - a.shopPeriodStart >= ShopPeriod) { a.shopPeriodStart = Now - (Now % ShopPeriod); a.shopBought.Clear(); }
			var goods = new D();
			foreach (var g in T["Goods"].Where(x => x.I("materialId") != 0))
			{
				int bought;
				a.shopBought.TryGetValue(g.I("goodsId"), out bought);
				goods[g.S("goodsId")] = new D { { "goodsId", g.I("goodsId") }, { "remain", 5 - bought }, { "total", 5 } };
			}
			return new D { { "startTime", a.shopPeriodStart }, { "finishTime", a.shopPeriodStart + ShopPeriod }, { "currentSheet", a.shopSheet }, { "goods", goods } };
		}

		void getShopMaterialList(Req r, D d)
		{
			U(r);
			d["ShopMaterialList"] = ShopMaterialList(r.a);
		}

		void resetShopMaterialList(Req r, D d)
		{
			User u = U(r);
			if (r.Str("resetType") == "crystal")
			{
				Spend(u, MoneyType.crystal, Setting("ShopMaterialResetCost", 10));
				r.a.shopPeriodStart = Now;
				r.a.shopBought.Clear();
			}
			r.a.shopSheet = r.Has("currentSheet") ? r.Int("currentSheet") + 1 : r.a.shopSheet;
			d["User"] = u;
			d["ShopMaterialList"] = ShopMaterialList(r.a);
		}

		/// <summary>
		/// In-app goods only answer requireIAB (the purchase goes through chargeCash). Others cost
		/// their price (less the sale rate while on sale) in their money and give their reward id,
		/// or one of the material they sell; the items come back with their new totals.
		/// </summary>
		void buyShopItem(Req r, D d)
		{
			User u = U(r);
			var g = T.Find("Goods", r.Int("goodsId"));
			Check(g != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			if (g.I("inAppType") == 1 || (MoneyType)g.I("moneyType") == MoneyType.cash)
			{
				d["ShopItem"] = new D { { "requireIAB", true } };
				return;
			}
			int bought = 0;
			if (g.I("materialId") != 0)
			{
				ShopMaterialList(r.a);
				r.a.shopBought.TryGetValue(g.I("goodsId"), out bought);
				Check(bought < 5, NET_ERROR_CODE.NOT_ENOUGH_ITEM);
			}
			long price = g.I("price");
			if (g.D("saleRate") > 0) price = (long)Math.Round(price * (1 - g.D("saleRate")));
			Spend(u, (MoneyType)g.I("moneyType"), price);
			var reward = new D();
			if (g.I("materialId") != 0) { Grant(r.a, reward, RewardType.material, g.I("materialId"), 1); r.a.shopBought[g.I("goodsId")] = bought + 1; }
			else GrantRewardId(r.a, reward, g.S("rewardId"));
			d["ShopItem"] = ShopItem(r.a, reward);
			d["User"] = u;
			if (g.I("materialId") != 0) d["ShopMaterialList"] = ShopMaterialList(r.a);
		}

		/// <summary>The shop's answer form: the bought items with the player's new totals, by kind.</summary>
		D ShopItem(Account a, D reward)
		{
			var item = new D { { "requireIAB", false } };
			object o;
			if (reward.TryGetValue("material", out o))
				item["material"] = ((D)o).Keys.ToDictionary(k => k, k => (object)a.materials[int.Parse(k)]);
			if (reward.TryGetValue("recipe", out o))
				item["recipe"] = ((D)o).Keys.ToDictionary(k => k, k => (object)a.recipes[int.Parse(k)]);
			if (reward.TryGetValue("UseItems", out o))
				foreach (var k in ((D)o).Keys)
				{
					var it = a.useItems[int.Parse(k)];
					Sub(item, it.type)[k] = it;
				}
			return item;
		}

		/// <summary>In-app purchases: no store can be asked here, so no order is taken as paid.</summary>
		void chargeCash(Req r, D d)
		{
			U(r);
			Check(T.Find("Goods", r.Int("goodsId")) != null, NET_ERROR_CODE.NOT_FOUND_DATA);
			Fail(NET_ERROR_CODE.NOT_PURCHASED);
		}
		#endregion
	}
}
