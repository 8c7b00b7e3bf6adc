/*
 * Shows the player's equipment for one character in a scroll view, filtered by type and sub-type
 * and ordered so that items the character can wear come first, then new items, then higher ids.
 * SetData must run first: it stores the character, loads the cell prefab, wires the scroll view
 * delegates and builds the list. Equipping goes from a cell through OnEquipCB, which may ask for
 * an accessory slot or a weapon confirmation, to OnEquipRoutine. On the server's reply it updates
 * user data, swaps or removes the affected cell in place and reports to the caller's callback.
 * equipDictionary, _keys and cellList are shared by these steps.
 */
using System.Collections.Generic;
using static LDHandler;
using AL;
using UnityEngine;
using System.Collections;
using System.Linq;
using UnityEngine.UI;
using System;

public class EquipList : MonoBehaviour
{
    [SerializeField]
    private FilterPopup filterPopup;
    [SerializeField]
    private FilterButton typeFilterButton;
    [SerializeField]
    private FilterButton subTypeFilterButton;
    [SerializeField]
    private EquipAlreadyConfirmPopup equipAlreadyConfirmPopup;
    [SerializeField]
    private ScrollView scrollView;
    [SerializeField]
    private Button accessorySelectIndexButton;
    [SerializeField]
    private DormEquipDetailInfoPopup equipDetailInfoPopup;
    [SerializeField]
    private GameObject noListObject;
    /// <summary>
    /// Equipment shown under the current filters, keyed by equipment id; with the type filter on
    /// all, this is the user's own Equipments dictionary itself, as returned by FilterList.
    /// </summary>
    private Dictionary<int, Equipment> equipDictionary = new Dictionary<int, Equipment>();
    /// <summary>
    /// Live cells keyed by equipment id, cleared on every reload and filled by makeCellDelegate;
    /// OnEquipRoutine uses it to find and refresh cells without rebuilding the list.
    /// </summary>
    private Dictionary<int, DormEquipInfoCell> cellList = new Dictionary<int, DormEquipInfoCell>();
    private LDHandler.CharacterInfo _charInfo;
    private DormEquipInfoCell _targetCell;
    private EquipButton[] _equipButtons;
    private Action<int, int> _equipCB;
    private GameObject _cellObject;
    private EquipType _type = EquipType.all;
    private EquipTypeSub _subType = EquipTypeSub.all;
    private string typeDTString = "ENUM_EQUIPTYPE_";
    private string subTypeDTString = "ENUM_EQUIPTYPESUB_";
    /// <summary>
    /// Display order: row i of the scroll view shows equipDictionary[_keys[i]].
    /// </summary>
    private List<int> _keys = new List<int>();

    /// <summary>
    /// Order matters: the prefab must be loaded before ScrollViewInit's cell delegate instantiates
    /// it, and _charInfo must be set before ReloadScrollView, whose sort checks the character's
    /// job.
    /// </summary>
    public void SetData(LDHandler.CharacterInfo info, EquipButton[] equipButtons, Action<int, int> equipCB)
    {
        _equipCB = equipCB;
        _charInfo = info;
        _equipButtons = equipButtons;
        _cellObject = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>(Strings.Path.DormEquipInfoCellPrefab, false);
        ScrollViewInit();
        ReloadScrollView();
    }

    /// <summary>
    /// Restores the grid layout and normal scrolling that ReloadScrollView switches off for lists
    /// longer than 30.
    /// </summary>
    private void OnDisable()
    {
        scrollView.gridLayoutGroup.enabled = true;
        scrollView.SetCellDisableScroll(false, null);
        noListObject.SetActive(false);

    }

    /// <summary>
    /// The chosen type comes back through TouchTypeFilterItemActionCB.
    /// </summary>
    public void TouchTypeFilterButton(int index)
    {
        filterPopup.ShowTypeFilterPopup(TouchTypeFilterItemActionCB, false, SceneLogicInfo.current);
    }

    public void TouchSubTypeFilterButton(int index)
    {
        filterPopup.ShwoSubTypeFilterPopup(_type, TouchSubTypeFilterItemActionCB, SceneLogicInfo.current);
    }

    public void TouchAccessoryIndexCancelButton()
    {
        accessorySelectIndexButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// _targetCell was set by OnEquipCB before the slot chooser was shown, so this puts that
    /// accessory into slot 7.
    /// </summary>
    public void TouchAccessory7CancelButton()
    {
        OnEquip(7, _targetCell.equip.id);
        accessorySelectIndexButton.gameObject.SetActive(false);
    }

    public void TouchAccessory8CancelButton()
    {
        OnEquip(8, _targetCell.equip.id);
        accessorySelectIndexButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// A new type resets the sub-type to all. The sub-type button is enabled only when the type's
    /// datatable row lists more than one comma-separated sub-type: "1,2" splits into 2 parts and
    /// enables it, while "1" or a missing row disables it.
    /// </summary>
    private void TouchTypeFilterItemActionCB(EquipType _EquipType)
    {
        var type = (int)_EquipType;
        _type = (EquipType)type;
        _subType = EquipTypeSub.all;

        if (!Datatable.Inst.dtItemEquipType.ContainsKey(type) ||
            Datatable.Inst.dtItemEquipType[type].typeSub.Split(',').Length <= 1)
        {
            subTypeFilterButton.SetEnable(false);
        }
        else
        {
            subTypeFilterButton.SetEnable(true);
        }
        ReloadScrollView();
    }

    private void TouchSubTypeFilterItemActionCB(EquipTypeSub _sub)
    {
        _subType = _sub;
        ReloadScrollView();
    }

    private void SetFilterButton()
    {
        // Image and label keys come from the uppercased enum name, e.g. EquipType.weapon gives
        // typeDTString + "WEAPON", i.e. "ENUM_EQUIPTYPE_WEAPON".
        var path = Datatable.Inst.dtUIImage.GetML(Strings.Prefix.enumEquipType + _type.ToString().ToUpper());
        typeFilterButton.SetFilterButton<int>(0, Datatable.Inst.dtUIText.GetML(typeDTString + _type.ToString().ToUpper()),
            MonoSingle<DormLogic>.mThis.GetSprite(path.GetAtlasName(), path.GetSpriteName()), TouchTypeFilterButton);
        path = Datatable.Inst.dtUIImage.GetML(Strings.Prefix.enumEquipSubType + _subType.ToString().ToUpper());
        subTypeFilterButton.SetFilterButton<int>(1, Datatable.Inst.dtUIText.GetML(subTypeDTString + _subType.ToString().ToUpper()),
            MonoSingle<DormLogic>.mThis.GetSprite(path.GetAtlasName(), path.GetSpriteName()), TouchSubTypeFilterButton);
    }

    /// <summary>
    /// Fixes the view to a 560-wide column of 130-high rows and has the scroll view read its cell
    /// count and cells from _keys and equipDictionary.
    /// </summary>
    private void ScrollViewInit()
    {
        scrollView.SetContentLocalPositionX(-1.5f);
        scrollView.SetContentViewWidth(560);
        scrollView.SetScrollViewValue(560, 130, 0, 0, 1);
        scrollView.countOfCellDelegate = delegate ()
        {
            return _keys.Count;
        };

        scrollView.makeCellDelegate = ((contentsRectTransform, cellPreb, index) =>
        {
            // Each cell gets its equipment and both callbacks and is registered in cellList;
            // Dictionary.Add throws if that id is already present, which is why ReloadScrollView
            // clears cellList first.
            var cell = (GameObject)Instantiate(_cellObject);
            cell.GetComponent<DormEquipInfoCell>().SetData(equipDictionary[_keys[index]], _charInfo, MonoSingle<DormLogic>.mThis, OnEquipCB, infoEquipCB);
            cellList.Add(equipDictionary[_keys[index]].id, cell.GetComponent<DormEquipInfoCell>());
            contentsRectTransform.AddChild(cell);
            // Above 30 items the grid layout is disabled, so rows are placed by hand at 130 px
            // each below a 15 px offset, e.g. index 2 goes to y = -15 - 260 = -275.
            if (_keys.Count > 30)
            {
                cell.transform.SetLocalPosXY(0, -15 - (index)*130);
            }
            return cell;
        });

    }

    /// <summary>
    /// Accessories go to a slot the user picks, 7 or 8, through accessorySelectIndexButton. A
    /// weapon whose group differs from the current weapon's group asks for confirmation first.
    /// Everything else equips at once into slot type - 1, e.g. type 3 goes to slot 2.
    /// </summary>
    private void OnEquipCB(DormEquipInfoCell cell)
    {
        var myUser = LDHandler.Inst.m_PlayUser;
        _targetCell = cell;
        if (cell.equip.itemEquip.type == (int)EquipType.accessory)
        {
            accessorySelectIndexButton.gameObject.SetActive(true);
        }
        else if (cell.equip.itemEquip.type == (int)EquipType.weapon && cell.equip.itemEquip.group != _charInfo.FindWeaponEquipData().group)
        {
            AlertManager.inst.ShowAlertView(Datatable.Inst.dtUIText.GetML(TextConst.DORMITORY_ITEM_POPUP_TITLE),
                Datatable.Inst.dtUIText.GetML(TextConst.DORMITORY_ITEM_POPUP_DESC_SKILL),
                new string[] {
                    Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CONFIRM),
                    Datatable.Inst.dtUIText.GetML(TextConst.COMMON_POPUP_CANCEL)
                }, false,
                delegate (AlertView view, Button btn)
                {
                    OnEquip(cell.equip.itemEquip.type - 1, cell.equip.id);
                    return;
                }, null ,null ,false);
        }
        else
        {
            OnEquip(cell.equip.itemEquip.type - 1, cell.equip.id);
        }
    }

    /// <summary>
    /// Remembers the cell so the popup's equip button can return to OnEquipCB through
    /// DetailPopupEquipButtonCB.
    /// </summary>
    private void infoEquipCB(DormEquipInfoCell cell)
    {
        _targetCell = cell;
        equipDetailInfoPopup.gameObject.SetActive(true);
        equipDetailInfoPopup.SetData(cell.equip, MoveStrengthenEquip, MoveEnhanceEquip, DetailPopupEquipButtonCB, MonoSingle<DormLogic>.mThis, true, cell.isEnableEquip);
    }

    public void DetailPopupEquipButtonCB()
    {
        OnEquipCB(_targetCell);
    }

    /// <summary>
    /// The id is left in GameDataManager for the Atelier scene to read after it loads.
    /// </summary>
    public void MoveStrengthenEquip(int equipId)
    {
        GameDataManager.inst.m_TargetStrengthenEquipId = equipId;
        Singleton<GameSceneManager>.Instance.LoadSceneLevel("Atelier");
    }

    public void MoveEnhanceEquip(int equipId)
    {
        GameDataManager.inst.m_TargetEnhanceEquipId = equipId;
        Singleton<GameSceneManager>.Instance.LoadSceneLevel("Atelier");
    }

    /// <summary>
    /// Rebuilds the filtered set and its order, then reloads the view. Long lists (over 30) drop
    /// the grid layout, load asynchronously and let DisableScrollCB hide rows far from view; short
    /// lists use the grid and a plain reload.
    /// </summary>
    public void ReloadScrollView()
    {
        equipDictionary = FilterList();
        SetKeys();
        cellList.Clear();
        if (_keys.Count > 30)
        {
            scrollView.gridLayoutGroup.enabled = false;
            scrollView.SetCellDisableScroll(true, DisableScrollCB);
            scrollView.AsyncReload(15);
        }
        else
        {
            scrollView.gridLayoutGroup.enabled = true;
            scrollView.SetCellDisableScroll(false, null);
            scrollView.reload();
        }
        SetFilterButton();
        // The empty-state object shows only when the filters leave nothing.
        noListObject.SetActive(_keys.Count <= 0);
    }
    private Coroutine OnEquip(int index, int equipId)
    {
        return StartCoroutine(OnEquipRoutine(index, equipId));
    }

    private IEnumerator OnEquipRoutine(int index, int equipId)
    {
        var EditUser = LDHandler.Inst.m_PlayUser;
        LoadingManager.inst.ShowSoftLoading(0.3f);
        // tutorialSeq is sent as 0 once the tutorial is cleared, otherwise as a fixed step value.
        var tutorialId = (TutorialManager.inst.isClearTutorial) ? 0 : 1207;

        Debug.LogWarning("OnEquip Send...Start");
        
        var ReqAccout = ReqObject.Create(REQ_CMDS.setEquipment);
        ReqAccout.AddParam("uidUser", EditUser.uidUser);
        ReqAccout.AddParam("characterId", _charInfo.id);
        ReqAccout.AddParam("slotId", index);
        ReqAccout.AddParam("equipmentId", equipId);
        ReqAccout.AddParam("tutorialSeq", tutorialId);

        // All work happens in the callbacks: the success callback updates data and the view, the
        // failure callback logs and hides the loading overlay, and the coroutine only waits until
        // the handler is done.
        using (var hander = PacketHandler.Request(ReqAccout, 
            delegate (RecvData recv)
        {
            Debug.LogWarning("OnEquip complete...");

            var Char = recv.GetData(RES_CMDS.Character);
            // The slot's previous equipment is read from _charInfo before the server's character
            // data replaces it.
            var oldCharEquipId = _charInfo.equipments[index];
            if (oldCharEquipId != 0)
            {
                Debug.LogWarning("remove");
                EditUser.EquipmentsSet.Remove(oldCharEquipId);
            }
            LDHandler.CharacterInfo Info = new LDHandler.CharacterInfo();
            Info.GetFields(Char);
            EditUser.Characters.UpdateValue(Info.id, Char);
            // _charInfo now points at the refreshed entry, and its passives are reset to match the
            // new equipment.
            _charInfo = EditUser.Characters[Info.id];
            _charInfo.MyJob.ResetPassives();
            
            IDictionary Equips = recv.GetData(RES_CMDS.Equipments);
            EditUser.Equipments.UpdateValues(Equips);
            
            Equips = recv.GetData(RES_CMDS.EquipmentsSet);
            EditUser.EquipmentsSet.UpdateValues(Equips);

            // "old" is the equipment that left the slot and returns to the list; 0 means the slot
            // was empty.
            var oldEquipId = Convert.ToInt32(recv.GetData(RES_CMDS.ChangeEquipInfo)["old"]);
            var targetCellIndex = _keys.IndexOf(equipId); 
            _keys.RemoveAt(targetCellIndex);
            cellList.Remove(oldCharEquipId);
            DormEquipInfoCell newEquipTargetCell;
            // The returned item takes the equipped item's row: the existing cell is reused and its
            // key inserted at the same index. For example, keys [5, 9, 12] with 9 equipped and 4
            // returned become [5, 4, 12]. Otherwise the row is removed, and long lists roll up
            // their hand-placed cells.
            if (oldEquipId != 0)
            {
                newEquipTargetCell = scrollView.GetCellGameObject(targetCellIndex).GetComponent<DormEquipInfoCell>();
                newEquipTargetCell.SetData(EditUser.Equipments[oldEquipId], _charInfo, MonoSingle<DormLogic>.mThis, OnEquipCB, infoEquipCB);
                cellList.Add(oldEquipId, newEquipTargetCell);
                _keys.Insert(targetCellIndex, oldEquipId);
            }
            else
            {
                scrollView.removeAt(targetCellIndex);
                if (_keys.Count > 0)
                {
                    if (_keys.Count > 30)
                    {
                        scrollView.RollUpScrollView(targetCellIndex);
                    }
                }
                else
                {
                    noListObject.SetActive(true);
                }
            }
            // Every remaining cell is refreshed against the updated character, because whether an
            // item can be equipped depends on it.
            foreach (var element in _keys)
            {
                cellList[element].SetData(cellList[element].equip, _charInfo, MonoSingle<DormLogic>.mThis, OnEquipCB, infoEquipCB);
            }

            // Tells the owner which slot now holds which equipment.
            _equipCB(index, equipId);
                        
            if(!TutorialManager.inst.isClearTutorial)
            {
                TutorialManager.inst.NextSetpTutorial(null);
            }

            var equipGroup = EditUser.EquipmentsSet[equipId].dtData.group;
            if (equipGroup == 13 || equipGroup == 14)
                Sounds.se_ui_setEquip1();
            else
                Sounds.se_ui_setEquip2();

            LoadingManager.inst.HideSoftLoading();
        }, 
        delegate (object obj)
        {
            Debug.LogError(obj);
            LoadingManager.inst.HideSoftLoading();
        })) {
            while(!hander.isDone)
                yield return null;
            
            if(hander.isSucess)
                Debug.LogWarning("sucess");
            else
                Debug.LogWarning("fail");
        }
    }

    /// <summary>
    /// With type all, the user's dictionary is returned as is. Otherwise a new dictionary keeps
    /// items of the chosen type and, when a sub-type is set, only those whose itemEquip.group
    /// equals the sub-type's value.
    /// </summary>
    private Dictionary<int, Equipment> FilterList()
    {
        var myUser = LDHandler.Inst.m_PlayUser;
        Dictionary<int, Equipment> dictionary = new Dictionary<int, Equipment>();
        if(_type == EquipType.all)
            return myUser.Equipments;
        var allEquip = myUser.Equipments.Keys.ToArray();
        if(allEquip.Length < 1)
            return dictionary;
        Equipment equip = null;
        for (int i = 0; i < myUser.Equipments.Count; i++)
        {
            equip = myUser.Equipments[allEquip[i]];
            if (equip.itemEquip.type == (int)_type)
            {
                if (_subType == EquipTypeSub.all)
                {
                    dictionary.Add(allEquip[i], equip);
                }
                else if (equip.itemEquip.group == (int)_subType)
                {
                    dictionary.Add(allEquip[i], equip);
                }
            }
        }
        return dictionary;
    }

    /// <summary>
    /// Sort keys: equipable items first, then ids in GameDataManager.equipNewList, then descending
    /// id. For example, two equipable, non-new ids 12 and 40 order as 40, 12.
    /// </summary>
    private void SetKeys()
    {
        _keys = equipDictionary.Keys.ToList<int>();
        _keys.Sort(
            delegate(int x, int y)
            {
                var equipX = CheckEnableOnEquip(LDHandler.Inst.m_PlayUser.Equipments[x]);
                var equipY = CheckEnableOnEquip(LDHandler.Inst.m_PlayUser.Equipments[y]);

                var isNewX = GameDataManager.inst.equipNewList.Contains(x);
                var isNewY = GameDataManager.inst.equipNewList.Contains(y);

                if(equipX && !equipY)
                    return -1;
                else if(!equipX && equipY)
                    return 1;
                else if (isNewX && !isNewY)
                    return -1;
                else if (!isNewX && isNewY)
                    return 1;
                else if (x > y)
                    return -1;
                else if (x < y)
                    return 1;
                else
                    return 0;
            });
    }

    /// <summary>
    /// Job rule: an equipJob other than "1" must list the character's job; with "1", a non-empty
    /// unequipJob must not list it. A non-empty tag list must contain the job's tag, and an item
    /// gender other than 4 must equal the unit's gender.
    /// </summary>
    private bool CheckEnableOnEquip(Equipment equip)
    {
        if (equip.itemEquip.equipJob != (1).ToString())
        {
            if (!equip.itemEquip.equipJob.Split(',').Contains(_charInfo.MyJob.dtJob.job.ToString()))
                return false;
        }
        else if (!string.IsNullOrEmpty(equip.itemEquip.unequipJob) && equip.itemEquip.unequipJob.Split(',').Contains(_charInfo.MyJob.dtJob.job.ToString()))
        {
            return false;
        }

        if (!string.IsNullOrEmpty(equip.itemEquip.tag) &&
            !equip.itemEquip.tag.Split(',').Contains(_charInfo.MyJob.dtJob.tag))
        {
            return false;
        }

        if (equip.itemEquip.gender != 4 && _charInfo.ParentUnit.dtUnitData.gender != equip.itemEquip.gender)
            return false;

        return true;
    }

    /// <summary>
    /// The cellList parameter is the scroll view's cell list, not the field. The visible row is
    /// lineCount - position.y * lineCount, and only cells with index in (lineIndex - 6, lineIndex +
    /// 6] stay active; e.g. 50 lines at y 0.8 give row 10 and keep cells 5 to 16.
    /// </summary>
    private void DisableScrollCB(Vector2 position, List<GameObject> cellList, int lineCount)
    {
        var lineIndex = lineCount - (int)(position.y * lineCount);
        for (int i = 0; i < cellList.Count; i ++)
        {
            if(i > lineIndex - 6 && i <= lineIndex + 6)
                cellList[i].gameObject.SetActive(true);
            else
                cellList[i].gameObject.SetActive(false);

        }
    }
}
