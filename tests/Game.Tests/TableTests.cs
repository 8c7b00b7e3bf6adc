using System.Collections;
using Xunit;

[Collection("engine")]
public class TableTests
{
	[Fact]
	public void TablesLoadFromDataAndReadThroughTheCallersLookups()
	{
		var dt = Datatable.Inst;
		IEnumerator load = dt.Load();
		while (load.MoveNext()) { }

		// texts: a row's own column, the UI texts through TableExtendsMethods, the settings
		Assert.Equal("Dewdrop Path", dt.dtDungeon[110101].name);
		Assert.Equal("Login failed", dt.dtUIText.GetML(TextConst.OPTION_POPUP_LOGINFAIL_TITLE));
		Assert.Equal(300, __Datatable.GameSettingEx.Inst.EnergyRegenSec);

		// a starting character's rows reach each other
		var hero = dt.dtCharacter[__Datatable.GameSettingEx.Inst.InitCharacterIdMale];
		Assert.Equal(hero.defaultSkinId, hero.FindDefaultSkinData().skinId);
		Assert.Equal(hero.FindJobData().defaultWeaponId, hero.FindDefaultWeaponData().itemId);
		Assert.Equal(2, dt.dtPlayerEXP.GetLevel(dt.dtPlayerEXP[1].totalExp));

		// the derived lookups built by __Datatable
		dt.dungeonInfoRewardDictionary.Clear();
		dt.MakeDungeonInfoRewardList();
		dt.MakeItemRecipeWithMaterialList();
		Assert.Equal(dt.dtDungeon[110103].bossCharacterId, dt.dungeonInfoRewardDictionary[110103].bossId);
		Assert.Contains(40001, dt.materialInRecipeList[30001]);
	}
}
