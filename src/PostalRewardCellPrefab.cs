/*
 * Fills one reward cell with a thumbnail, a name and a count. How it gets them depends on the
 * reward type. For gold, crystal, energy, fp and pvpcoin, the same TextConst key is looked up in
 * the UI image table for the sprite and in the UI text table for the name. For material and recipe
 * rewards, and for the enchant, book, key and ticket group, the entry is found by reward.id in the
 * matching item table. For any other type the thumbnail keeps its initial value and the name text
 * is not changed. The count is always written.
 */
using UnityEngine;
using UnityEngine.UI;

public class PostalRewardCellPrefab : MonoBehaviour {

	[SerializeField]
	private Image thumbImage;

	[SerializeField]
	private Text countText;

	[SerializeField]
	private	Text nameText;

	public void SetData(RewardObject reward, ISceneLogic scene)
	{
		string thumbnail = string.Empty;
		
		switch(reward.type)
		{
		case RewardType.gold:
			thumbnail = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, TextConst.ENUM_REWARDTYPE_GOLD.ToString());
			nameText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ENUM_REWARDTYPE_GOLD);
			break;
		case RewardType.crystal:
			thumbnail = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, TextConst.ENUM_REWARDTYPE_CRYSTAL.ToString());
			nameText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ENUM_REWARDTYPE_CRYSTAL);
			break;
		case RewardType.energy:
			thumbnail = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, TextConst.ENUM_REWARDTYPE_ENERGY.ToString());
			nameText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ENUM_REWARDTYPE_ENERGY);
			break;
		case RewardType.fp:
			thumbnail = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, TextConst.ENUM_REWARDTYPE_FP.ToString());
			nameText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ENUM_REWARDTYPE_FP);
			break;
		
		case RewardType.pvpcoin:
			thumbnail = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, TextConst.ENUM_REWARDTYPE_PVPCOIN.ToString());
			nameText.text = TableExtendsMethods.GetML(Datatable.Inst.dtUIText, TextConst.ENUM_REWARDTYPE_PVPCOIN);
			break;
			
		case RewardType.material:
			_Datatable.ItemMaterial m = Datatable.Inst.dtItemMaterial[reward.id];
			thumbnail = m.thumbnail;
			nameText.text = m.itemName;
			break;
			
		case RewardType.recipe:
			_Datatable.ItemRecipe r = Datatable.Inst.dtItemRecipe[reward.id];
			thumbnail = r.thumbnail;
			nameText.text = r.itemName;
			break;
		
		case RewardType.enchant:
		case RewardType.book:
		case RewardType.key:
		case RewardType.ticket:
			_Datatable.ItemUse i = Datatable.Inst.dtItemUse[reward.id];
			thumbnail = i.thumbnail;
			nameText.text = i.itemName;
			break;
	
		}

		thumbImage.sprite = scene.GetSprite(GameExtendsMethod.GetAtlasName(thumbnail), GameExtendsMethod.GetSpriteName(thumbnail));
		countText.text = reward.count.ToString();
	}
}
