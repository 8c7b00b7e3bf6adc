using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Puts the text of a TextConst entry, in the current language, on the Text of its object.
/// </summary>
[RequireComponent(typeof(Text))]
public class LocalTextSetter : MonoBehaviour
{
    [SerializeField]
    private TextConst _textConst;

    /// <summary>
    /// Setting it shows the new entry at once.
    /// </summary>
    public TextConst textConst
    {
        get { return _textConst; }
        set
        {
            _textConst = value;
            GetComponent<Text>().text = Datatable.Inst.dtUIText.GetML(_textConst);
        }
    }
}
