/*
 * Shows a timed working message for craft, strengthen or enchant, together with success or fail
 * art. Trailing dots animate for about three seconds, and then the popup hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using static _Datatable;

public class AtelierMakeEffectPopup : MonoBehaviour 
{
	[SerializeField]
	private Text contentText;

	[SerializeField]
	private GameObject successObject;
	[SerializeField]
	private GameObject failObject;

	string[] dots = new string[]{string.Empty, ".", "..", "..."
	,"....", "....."
	};
	int count = 0;

	public void SetData(AtelierState state, AtlierStrengthenList.StrengthenResultType type = AtlierStrengthenList.StrengthenResultType.Success)
	{
		count = 0;
		string contentStr = string.Empty;
		switch(state)
		{
		case AtelierState.Craft :
			contentStr = Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_CRAFT_WORKING);
			break;
		case AtelierState.Strenthen :
			contentStr = Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_STRENGTHEN_WORKING);
			break;
		case AtelierState.Enchant :
			contentStr = Datatable.Inst.dtUIText.GetML(TextConst.ATELIER_ENCHANT_WORKING);
			break;
		}
		successObject.SetActive(type != AtlierStrengthenList.StrengthenResultType.Fail);
		failObject.SetActive(type == AtlierStrengthenList.StrengthenResultType.Fail);
		contentText.text = contentStr;
		// The tween runs from 0 to 30 over 2.8 s, so value/5 steps count from 0 to 6; at value 12
		// the bucket is 2. On each change, the text takes the dots of the bucket just left.
		LeanTween.value(gameObject, 0, 30, 2.8f)
			.setOnUpdate((value) =>
			{
				int tempCount = (int)value /5;
				if(count != tempCount) {
					contentText.text = string.Format("{0}{1}", contentStr, dots[count]);
					count = tempCount;
				}
			});
		gameObject.SetActive(true);
		// Hides after 3 s, just past the end of the tween.
		Invoke("Hide", 3);
	}

	void Hide()
	{
		gameObject.SetActive(false);
	}
}
