/*
 * Groups library-visible craft recipes by equipment type and then by group, showing one scroll
 * view per type with a big cell per group. Filter button index i and scroll view index i both
 * stand for EquipType value i + 2. The scroll views are set up in a coroutine, one per frame,
 * behind a soft loading screen that the last view's reload hides. Switching filters swaps the
 * active button and view by comparing against the current type before it is updated.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static Strings;
using static _Datatable;

public class LibraryEquipObjects : MonoBehaviour
{
    [SerializeField]
    private LibraryFilterButton[] libraryFilterButtons;

    [SerializeField]
    private ScrollView[] scrollViews;

    [SerializeField]
    private LibraryEquipPopup libraryEquipPopup;

    private List<int> _keys;
    private bool _isInit = false;
    /// <summary>
    /// Current filter as an EquipType; subtracting 2 gives its button and view index.
    /// </summary>
    private EquipType  _type = EquipType.weapon;

    /// <summary>
    /// Equipment type, then group, then the recipe keys in that group.
    /// </summary>
    private Dictionary<int, Dictionary<int, List<int>>> equipDictionary = new Dictionary<int, Dictionary<int, List<int>>>();

    private void Start()
    {
        LoadingManager.inst.ShowSoftLoading(0.3f);
        InitUI();
    }

    private void InitUI()
    {
        if (!_isInit)
        {
            for (int i = 0; i < this.libraryFilterButtons.Length; i++)
            {
                // Only the button matching the starting type is marked active; each title comes
                // from the UI text table by the upper-case type name.
                this.libraryFilterButtons[i].SetActive((int)this._type == i+2);
                this.libraryFilterButtons[i].SetTitle(Datatable.Inst.dtUIText.GetML(Prefix.enumEquipType + ((EquipType)i+2).ToString().ToUpper()));
            }

            SetList();
            StartCoroutine(ScrollViewDelegateInit());
            _isInit = true;
        }
    }

    private IEnumerator ScrollViewDelegateInit()
    {
        var maxCount = scrollViews.Length;
        for (int i = 0; i < maxCount; i++)
        {
            // type and keys are declared inside the loop so each delegate captures its own values;
            // capturing i would leave every view with the final index.
            int type = i + 2;
            // Every scroll view index needs entries of type i + 2 in the dictionary, or this
            // lookup throws.
            List<int> keys = equipDictionary[type].Keys.ToList<int>();
            keys.Sort();
            _keys = keys;
            scrollViews[i].countOfCellDelegate = () =>
            {
                return keys.Count;
            };
            scrollViews[i].makeCellDelegate = (RectTransform contentsRectTransform, GameObject cellPreb, int index) =>
            {
                GameObject skillCell = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.LibraryEquipBigCellPrefab);
                // Group keys are shown as their EquipTypeSub name.
                string title = ((EquipTypeSub)keys[index]).ToString();
                skillCell.GetComponent<LibraryBigCell>().SetData(title, equipDictionary[type][keys[index]], LibraryType.EquipType, TouchEquipButton);
                ((Transform)contentsRectTransform).AddChild(skillCell);
                
                return skillCell;
            };
            scrollViews[i].SetVariableCellSize(true);

            // Only the last view's reload hides the soft loading shown in Start.
            if (i + 1 == maxCount)
            {
                scrollViews[i].reload(()=> LoadingManager.inst.HideSoftLoading(), false);
            }
            else
            {
                scrollViews[i].reload(null, false);
            }

            scrollViews[i].gameObject.SetActive((i+2 == (int)_type));

            // Yields a frame between views, spreading the cell building over several frames.
            yield return null;
        }
    }

    public void TouchEquipButton(int id)
    {
        libraryEquipPopup.gameObject.SetActive(true);
        libraryEquipPopup.SetData(id);
    }

    public void TouchFilterButton(int index)
    {
        UpdateButton(index);
        UpdateScrollView(index);

        // _type is updated last because both helpers need the previous type to know which button
        // and view to turn off.
        _type = (EquipType)(index + 2);
    }

    private void UpdateButton(int index)
    {
        // Tapping the filter that is already active changes nothing.
        if (index+2 == (int)_type)
        {
            return;
        }

        libraryFilterButtons[(int)this._type - 2].SetActive(false);
        libraryFilterButtons[index].SetActive(true);
    }

    private void UpdateScrollView(int index)
    {
        if (index+2 == (int)this._type)
            return;

        scrollViews[(int)this._type - 2].gameObject.SetActive(false);
        scrollViews[index].gameObject.SetActive(true);
    }

    void SetList()
    {
        // Built once; later calls keep the existing grouping.
        if (this.equipDictionary.Count > 0)
        {
            return;
        }

        var recipeKeys = Datatable.Inst.dtItemRecipe.Keys.ToArray<int>();
        for (int i = 0; i < recipeKeys.Length; i++)
        {
            if (!Datatable.Inst.dtItemRecipe[recipeKeys[i]].showLibrary)
            {
                continue;
            }

            int id = Datatable.Inst.dtItemRecipe[recipeKeys[i]].craftItemId;

            ItemEquip dt = Datatable.Inst.dtItemEquip[id];
            // Items of group 2 and items of level 0 are left out of the library.
            if (dt == null || dt.group == 2 || dt.level == 0)
            {
                continue;
            }

            int dtItemId = Datatable.Inst.dtItemEquip[id].group;
            if (!this.equipDictionary.ContainsKey(dt.type))
            {
                this.equipDictionary.Add(dt.type, new Dictionary<int, List<int>>());
            }
            if (!this.equipDictionary[dt.type].ContainsKey(dtItemId))
            {
                this.equipDictionary[dt.type].Add(dtItemId, new List<int>());
            }
            // The recipe key is stored here, not the crafted item id.
            this.equipDictionary[dt.type][dtItemId].Add(recipeKeys[i]);
        }
    }
}
