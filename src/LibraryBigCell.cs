/*
 * Fills one library category cell with a title, an owned/total count for the given item keys, and
 * a grid of small cells ten per row. The cell's minimum layout height is raised to fit the extra
 * rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LibraryBigCell : MonoBehaviour
{
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text countText;
    [SerializeField]
    private RectTransform addChildRectTramsform;
    [SerializeField]
    private LayoutElement layoutElement;

    private float cellDeltaX = 117f;
    private float cellDeltaY = 117f;

    public void SetData(string nameString, List<int> keys, LibraryType type, System.Action<int> cb)
    {
        LDHandler.User user = LDHandler.Inst.m_PlayUser;

        int haveCount = 0;

        // Only the equipment case uses the split. Its first comma-separated part, upper-cased, is
        // appended to the equip subtype prefix to form the text key.
        string[] nameSplit = nameString.Split(new char[] { ',' });
        switch (type)
        {
            case LibraryType.EquipType:
            {
                titleText.text = Datatable.Inst.dtUIText.GetML(string.Format("{0}{1}", Strings.Prefix.enumEquipSubType, nameSplit[0].ToUpper()));
                for (int i = 0; i < keys.Count; i++)
                {
                    if (user.Recipes.ContainsKey(keys[i]))
                        haveCount++;
                }
                countText.text = string.Format("{0}/{1}", haveCount, keys.Count);
            }
            break;

            case LibraryType.MaterialType:
            {
                titleText.text = nameString;
                for (int i = 0; i < keys.Count; i++)
                {
                    if (user.Materials.ContainsKey(keys[i]))
                        haveCount++;
                }
                countText.text = string.Format("{0}/{1}", haveCount, keys.Count);
            }
            break;

            case LibraryType.CharacterType:
            {
                titleText.text = nameString;
                for (int i = 0; i < keys.Count; i++)
                {
                    if (LibraryLogic.mThis.haveCharList.Contains(keys[i]))
                        haveCount++;
                }
                countText.text = string.Format("{0}/{1}", haveCount, keys.Count);
            }
            break;
        }

        // Adds one cell height for each row beyond the first. For example, 15 keys add 117 through
        // the second check, 20 keys add 117 through the first, and 25 keys add 234 through both.
        // The additions stack on the existing minHeight, so each call grows it further.
        if (keys.Count / 10 > 1)
        {
            layoutElement.minHeight += cellDeltaY * (keys.Count / 10 - 1);
        }

        if (keys.Count > 10 && keys.Count % 10 > 0)
        {
            layoutElement.minHeight += cellDeltaY;
        }

        // Sorts the caller's list in place, so cells appear in ascending key order.
        keys.Sort();

        for (int i = 0; i < keys.Count; i++)
        {
            GameObject tempCell = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.LibraryEquipSmallCellPrefab); ;
            tempCell.GetComponent<LibrarySmallCell>().SetData(keys[i], type, cb);
            addChildRectTramsform.AddChild(tempCell);

            // Cell i sits at column i % 10 and row i / 10. For i = 13, that gives x = 117 × 3 − 15
            // = 336 and y = −117.
            tempCell.GetComponent<RectTransform>().anchoredPosition
                = new Vector3(cellDeltaX * (i % 10) - 15, -cellDeltaY * (i / 10), 0);
        }
    }
}
