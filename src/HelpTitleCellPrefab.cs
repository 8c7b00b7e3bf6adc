/*
 * Builds one help-menu group cell. It reads the group row for the stored id, shows its name, and
 * turns its comma-separated id list into sub-title cells. The ids are created in ascending order
 * under the child container, and each cell gets the same callback. The cell's height is then
 * resized to fit its children. SetData drives the whole build and returns the number of children
 * created.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class HelpTitleCellPrefab : MonoBehaviour
{
    [SerializeField]
    private RectTransform thisRectTransform;
    [SerializeField]
    private GameObject childAddObject;
    [SerializeField]
    private Text titleText;

    public int countOfChild = 0;

    public HelpSubTitleCellPrefab firstCell;


    private List<int> keys;

    int _id = -1;
    System.Action<HelpSubTitleCellPrefab> _cb;


    public int SetData(int id, System.Action<HelpSubTitleCellPrefab> cb)
    {
        _id = id;
        _cb = cb;
        MakeSubTitleObject();

        return countOfChild;
    }

    private void MakeSubTitleObject()
    {
        _Datatable.HelpMenuGroup helpMenuGroup = Datatable.Inst.dtHelpMenuGroup[_id];

        titleText.text = helpMenuGroup.helpGroupName;

        string ids = helpMenuGroup.helpListIds;
        keys = new List<int>();
        // When the id list is null or empty, split stays empty: no children are made and the
        // height becomes 55.
        string[] split = { };
        List<int> listKeys = new List<int>();

        if (!string.IsNullOrEmpty(ids))
        {
            split = Datatable.Inst.dtHelpMenuGroup[_id].helpListIds.Split(',');
        }

        foreach (var item in split)
        {
            // int.Parse throws on any entry that is not a plain integer, including the empty entry
            // left by a trailing comma such as "3,5,".
            listKeys.Add(int.Parse(item));
        }
        listKeys.Sort();

        int tempId;

        foreach (var item in listKeys)
        {
            tempId = item;

            GameObject helpSubTitleCellPrefab = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.HelpSubTitleCellPrefab);
            // Only the first created cell is kept, which after the sort is the one with the lowest
            // id.
            if(firstCell == null)
                firstCell = helpSubTitleCellPrefab.GetComponent<HelpSubTitleCellPrefab>();
            helpSubTitleCellPrefab.GetComponent<HelpSubTitleCellPrefab>().SetData(tempId, _cb);
            childAddObject.AddChild(helpSubTitleCellPrefab);
        }

        countOfChild = listKeys.Count;
        // Header height plus one row per child: for example, 3 children give 55 + 60 * 3 = 235.
        thisRectTransform.SetSizeDeltaY(55 + 60 * countOfChild);
    }
}
