/*
 * Builds the library's character list once, on the first enable, from data-table units whose
 * unitType is 2. All of them are shown in a single variable-size scroll cell. Picking a character
 * in that cell opens the info popup for its unit id.
 */
using UnityEngine;
using static LDHandler;
using System.Collections.Generic;
using System.Linq;
using static Strings;

public class LibraryCharObjects : MonoBehaviour
{
    [SerializeField]
    private ScrollView scrollView;

    [SerializeField]
    private LibraryCharInfoPopup charInfoPopup;

    private List<int> charList = new List<int>();
    private bool _isInit = false;

    private void OnEnable()
    {
        // The flag keeps later enables from rebuilding the list and registering the scroll
        // delegates again.
        if (!_isInit)
        {
            SetList();
            ScrollViewDelegateInit();
            _isInit = true;
        }
    }

    private void ScrollViewDelegateInit()
    {
        // One cell only: the whole list goes into a single big cell rather than one cell per
        // character.
        scrollView.countOfCellDelegate = () =>
        {
            return 1;
        };

        // Sorted by unit id before the cell is built, because the cell receives this list.
        charList.Sort();
        scrollView.makeCellDelegate = (RectTransform contentsRectTransform, GameObject cellPreb, int index) =>
        {
            GameObject character = Singleton<ObjectFactory>.Instance.CreateGameObject(Path.LibraryEquipBigCellPrefab);
            character.GetComponent<LibraryBigCell>().SetData(Datatable.Inst.dtUIText.GetML(TextConst.LIBRARY_MENU_CHARACTER), charList, LibraryType.CharacterType, TouchCharButton);
            ((Transform)contentsRectTransform).AddChild(character);

            return character;
        };
        scrollView.SetVariableCellSize(true);
        scrollView.reload(null, false);
    }

    public void TouchCharButton(int unitId)
    {
        // The popup is activated before SetData fills it.
        charInfoPopup.gameObject.SetActive(true);
        charInfoPopup.SetData(unitId);

    }

    private void SetList()
    {
        // Cleared first so the list holds each qualifying unit key once.
        charList.Clear();

        var unitKeys = Datatable.Inst.dtUnit.Keys.ToArray<int>();
        for (int i = 0; i < unitKeys.Length; i++)
        {
            if (Datatable.Inst.dtUnit[unitKeys[i]].unitType != 2)
                continue;

            charList.Add(unitKeys[i]);
        }
    }
}
