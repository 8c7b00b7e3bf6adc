/*
 * Shows one enchant slot: gemId 0 shows the empty image, -1 hides the whole cell, and a gem id
 * found in dtItemUse shows its thumbnail with the name and description of effectId from
 * dtEnchantEffect. Any other id only logs a warning and leaves the cell as it was. The new marker
 * is cleared on each SetData, so SetNewEnchant must come after it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnchanceInfoCell : MonoBehaviour {

	[SerializeField] private Image emptyImage;
	[SerializeField] private Image lockImage;
	[SerializeField] private Image thumbImage;
	[SerializeField] private Text titleText;
	[SerializeField] private Text valueText;
	[SerializeField] private Image newImage;
	
	public void SetData(int gemId, int effectId, ISceneLogic _logic)
	{
		if (newImage != null)
			newImage.gameObject.SetActive (false);
		
		if (gemId == 0)
		{
			gameObject.SetActive (true);
			
			emptyImage.gameObject.SetActive (true);
			lockImage.gameObject.SetActive (false);
			thumbImage.gameObject.SetActive(false);
			
			titleText.text = string.Empty;
			valueText.text = string.Empty;
		}
		else if (gemId == -1)
		{
			gameObject.SetActive (false);
			
			emptyImage.gameObject.SetActive (false);
			// The lock image is switched on, but stays unseen while the cell itself is inactive.
			lockImage.gameObject.SetActive (true);
			thumbImage.gameObject.SetActive(false);
			
			titleText.text = string.Empty;
			valueText.text = string.Empty;
		}			
		else if (Datatable.Inst.dtItemUse.ContainsKey(gemId))
		{
			gameObject.SetActive (true);
			
			emptyImage.gameObject.SetActive (false);
			lockImage.gameObject.SetActive (false);
			thumbImage.gameObject.SetActive (true);
			
			var thumbFullName = Datatable.Inst.dtItemUse[gemId].thumbnail;			
			thumbImage.sprite = _logic.GetSprite(thumbFullName.GetAtlasName(), thumbFullName.GetSpriteName());
			// Title and text are looked up by effectId, not by the gem.
			titleText.text = Datatable.Inst.dtEnchantEffect[effectId].enchantName;
			valueText.text = Datatable.Inst.dtEnchantEffect[effectId].enchantDesc;
		}
		else
		{
			Debug.LogWarning("invaled gem id" + gemId);
		}
	}
	
	public void SetNewEnchant()
	{
		if (newImage != null)
			newImage.gameObject.SetActive (true);
	}
}
