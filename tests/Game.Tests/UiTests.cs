using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// The shared UI parts: a popup's open, back key and close, and a reward list of the tables.
[Collection("engine")]
public class UiTests
{
	/// The scene part that the reward cells take their sprites from.
	class SpriteScene : ISceneLogic
	{
		public Sprite GetSprite(string atlas, string sprite) { return null; }
		public Sprite GetSprite(string str) { return null; }
		public void Clear() { }
		public void SetBackButtonCB(System.Action cb) { }
		public GameObject[] GetDisableObjectsForShop() { return null; }
	}

	/// The dice AI popup of a table row grows in, is listed as the front popup, closes on the
	/// back key after its close animation, and takes its shown prefab away.
	[Fact]
	public void PopupOpensAndClosesOnTheBackKey()
	{
		Engine.Reset();
		Play.LoadTables();
		GameDataManager.inst.m_PopupList.Clear();
		_Datatable.DiceMoveAI row = Datatable.Inst.dtDiceMoveAI.Values.First();
		int id = Datatable.Inst.dtDiceMoveAI.First(p => p.Value == row).Key;

		DiceAIPopup popup = Play.Prefab<DiceAIPopup>();
		GameObject go = popup.gameObject;
		popup.SetData(id);

		Assert.True(go.activeSelf);
		Assert.Same(popup, GameDataManager.inst.m_PopupList.Last());
		Assert.Equal(row.popupTitle, go.transform.Find("titleText").GetComponent<Text>().text);
		Transform position = go.transform.Find("positionObject");
		Assert.Equal(1, position.childCount);
		Engine.Run(15);

		GameDataManager.inst.DefaultBackButtonCB();
		Assert.True(Engine.RunUntil(() => !go.activeSelf, 30));
		Engine.Step();
		Assert.Empty(GameDataManager.inst.m_PopupList);
		Assert.Equal(0, position.childCount);
		Assert.Equal(0, Engine.ExceptionCount);
	}

	/// A reward list of the tables, as RewardObjects, fills the reward popup with a cell per
	/// reward that shows its name and amount.
	[Fact]
	public void RewardPopupListsTheRewardsOfATableReward()
	{
		Engine.Reset();
		Play.LoadTables();
		var shown = new HashSet<RewardType> { RewardType.gold, RewardType.crystal, RewardType.material, RewardType.recipe };
		List<_Datatable.RewardList> rows = Datatable.Inst.dtRewardList.Values.GroupBy(r => r.rewardListId)
			.Select(g => g.Where(r => shown.Contains((RewardType)r.type)).ToList())
			.OrderByDescending(g => g.Count).First();
		List<RewardObject> rewards = rows.Select(r => new RewardObject((RewardType)r.type, r.id, r.value)).ToList();

		RewardPopupScroll popup = Play.Prefab<RewardPopupScroll>();
		GameObject go = popup.gameObject;
		popup.SetData(rewards, "Rewards", new SpriteScene());
		Engine.Run(5);

		PostalRewardCellPrefab[] cells = go.GetComponentsInChildren<PostalRewardCellPrefab>();
		Assert.Equal(rewards.Count, cells.Length);
		for (int i = 0; i < rewards.Count; i++)
		{
			Text[] texts = cells[i].GetComponentsInChildren<Text>();
			Assert.Contains(texts, t => t.text == rewards[i].count.ToString());
			string name = rewards[i].type == RewardType.material ? Datatable.Inst.dtItemMaterial[rewards[i].id].itemName
				: rewards[i].type == RewardType.recipe ? Datatable.Inst.dtItemRecipe[rewards[i].id].itemName
				: null;
			if (name != null)
				Assert.Contains(texts, t => t.text == name);
		}
		Assert.Equal(0, Engine.ExceptionCount);
	}
}
