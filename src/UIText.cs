/*
 * On Awake, the sibling Text shows the UI text-table entry for the serialized key, or "unknown "
 * plus the key when there is none. It then detaches UpdateText from the global initialized event.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UIText : MonoBehaviour
{
	[SerializeField]
	private string key;

	private Text text;

	private void Awake()
	{
		text = GetComponent<Text>();
		UpdateText();
	}

	private void UpdateText()
	{
		string loc = Datatable.Inst.dtUIText.GetML(string.Empty);
		_Datatable.UIText value;
		if (Datatable.Inst.dtUIText.TryGetValue(key, out value))
			text.text = value.text;
		else
			text.text = "unknown " + key;

		Global.Inst.evtGlobalInitialized -= UpdateText;
	}

	private void Start()
	{
	}
}
