/*
 * Runs the atelier enchant screen: the player picks an equipment piece, then a gem and a slot, and
 * an enchant request goes to the server. The `_isSelectEquip` flag switches between an equipment
 * list, which can be filtered by type and subtype and sorted by level or grade, and a gem list
 * sorted by gem level. Both lists share one `scrollView`, whose count and make-cell delegates are
 * swapped by the two `Table...DelegateInit` methods. `OnEnable` builds the gem list and then
 * either shows the NPC with the equipment list or goes straight to gem mode when
 * `AtelierLogic.mThis.enchantEquip` holds a piece. Pressing the enchant button leads through an
 * optional crystal-priced removal prompt and a gold confirmation to `EnchantEquipRoutine`; on
 * success it updates the local user data, plays the effect and then opens the equipment detail
 * popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using AL;
using Unity.Linq;

public class AtlierEnchantList : MonoBehaviour
{
    [SerializeField]
    private ScrollView scrollView;

    [SerializeField]
    private FilterButton typeFilterButton;

    [SerializeField]
    private FilterButton subTypeFilterButton;

    [SerializeField]
    private AtlierCharacter atlierCharater;

    [SerializeField]
    private GameObject leftBGGameObject;

    [SerializeField]
    private AtlierEnchantInfo enchantInfo;

    [SerializeField]
    private GameObject craftInfo;

    [SerializeField]
    private GameObject strengthenInfo;

    [SerializeField]
    private Button doButton;

    [SerializeField]
    private Text buttonLeftText;

    [SerializeField]
    private Text buttonRightText;

    [SerializeField]
    private Image goldIconImage;

    [SerializeField]
    private Text enchantTitleText;

    [SerializeField]
    private Text enchantSubTitleText;

    [SerializeField]
    private FilterPopup filterPopup;

    [SerializeField]
    private DormEquipDetailInfoPopup equipDetailInfoPopup;

    [SerializeField]
    private AtlierConfirmPopup atlierConfirmPopup;

    [SerializeField]
    private SortButton rankSortButton;

    [SerializeField]
    private SortButton gradeSortButton;

    [SerializeField]
    private SortButton gemSortButton;

    [SerializeField]
    private AtelierMakeEffectPopup makeEffectPopup;

    /// <summary>
    /// Cell in the equipment list that currently shows the check mark. It is null when the piece
    /// came in through `enchantEquip` or after a reset, so every use checks for null first.
    /// </summary>
    private StrengthenCell _leftEquipCell;

    /// <summary>
    /// Equipment being enchanted. It is set by `TouchEquipItem`, by the make-cell delegate when a
    /// rebuilt cell matches `_selectEquipID`, or by `ObjectsInit`. After an equip change it is
    /// replaced with the server's copy.
    /// </summary>
    private LDHandler.Equipment _leftEquipData;

    /// <summary>
    /// Selected gem cell. Its `gemId` goes into the request, and null means no gem is chosen, which
    /// keeps the enchant button gray.
    /// </summary>
    private EnchantGemCell _gemCell;

    /// <summary>
    /// True when the current filtered equipment list holds 50 or more items. The grid layout is
    /// then turned off, cells are placed by hand and rows far from the view are hidden.
    /// </summary>
    private bool _isFixedPosition;

    /// <summary>
    /// Id of the selected equipment, with 0 meaning none. The equipment make-cell delegate uses it
    /// to restore the check mark after the list is rebuilt.
    /// </summary>
    private int _selectEquipID;

    /// <summary>
    /// Gold price of the selected gem, taken from `enchantPrice`; it is 0 when no gem is chosen.
    /// </summary>
    private int _enchantCost;

    /// <summary>
    /// True while the scroll view lists equipment and false while it lists gems. It decides which
    /// filter and sort buttons are visible.
    /// </summary>
    private bool _isSelectEquip = true;

    /// <summary>
    /// Enchant slot index reported by `enchantInfo` through `SelectEnchantSlotIndex`, with -1
    /// meaning none. It is sent as `slotId` and reset to -1 after a successful enchant.
    /// </summary>
    private int _selectSlot = -1;

    /// <summary>
    /// Slot that was just enchanted, kept after `_selectSlot` is reset so the detail popup can
    /// point at it.
    /// </summary>
    private int _selectSlotForPopup = -1;

    /// <summary>
    /// The scroll view delegates read this list by index, so it must be replaced before the view
    /// reloads.
    /// </summary>
    private List<LDHandler.Equipment> equipList = new List<LDHandler.Equipment> ();

    /// <summary>
    /// Owned enchant gems with a count above zero. A gem is removed here once its count reaches
    /// zero after an enchant.
    /// </summary>
    private List<LDHandler.UseItem> gemList = new List<LDHandler.UseItem> ();

    private EquipType _type = EquipType.weapon;

    private EquipTypeSub _subType = EquipTypeSub.all;

    /// <summary>
    /// Prefix joined to the upper-case enum name to form the text key of the filter button label.
    /// For example, `weapon` gives `ENUM_EQUIPTYPE_WEAPON`.
    /// </summary>
    private string typeDTString = "ENUM_EQUIPTYPE_";

    private string subTypeDTString = "ENUM_EQUIPTYPESUB_";

    /// <summary>
    /// While set, `OnDisable` skips the reset, and the next `OnEnable` clears the flag and returns
    /// at once. It is set just before `EquipComparePopup.ShowEquipInfo`, so the current selection
    /// survives one disable and enable around that popup.
    /// </summary>
    public bool isNoInint = false;

    /// <summary>
    /// Cells made by the equipment make-cell delegate. It is cleared on each reload and scanned to
    /// refresh the cell of a piece that was taken off.
    /// </summary>
    private List<StrengthenCell> _cellList = new List<StrengthenCell> ();

    /// <summary>
    /// Clears the selection on each disable unless `isNoInint` asks to keep it.
    /// </summary>
    private void OnDisable ()
    {
        if (!isNoInint)
            InitUIValue ();
    }

    private void OnEnable ()
    {
        if (isNoInint) {
            isNoInint = false;
            return;
        }

        // Tells `AtelierLogic` that the enchant view is showing; the null check allows enabling
        // before that singleton exists.
        if (AtelierLogic.mThis != null)
            AtelierLogic.mThis.isShowEnchant = true;

        // The sort callbacks are hooked before `ObjectsInit`, because `ObjectsInit` sets sort
        // directions and those handlers are the only callers of `ScrollViewReload`.
        rankSortButton.onChangeSortDirection = OnSortRank;
        gradeSortButton.onChangeSortDirection = OnSortGrade;
        gemSortButton.onChangeSortDirection = OnSortGemLevel;

        GemDictionaryInit ();

        SetFilterButton ();

        ObjectsInit ();
    }

    /// <summary>
    /// Rebuilds `gemList` from the user's items, keeping only those whose type string equals
    /// `ItemUseType.enchant` and whose count is above zero.
    /// </summary>
    private void GemDictionaryInit ()
    {
        var user = LDHandler.Inst.m_PlayUser;

        // 아이템 보유 목록 ID
        var idList = user.UseItems.Keys.ToArray ();

        gemList.Clear ();
        for (int i = 0; i < user.UseItems.Count; i++)
        {
            var useItem = user.UseItems[idList[i]];
            if (useItem.type == ItemUseType.enchant.ToString () && useItem.count > 0)
                gemList.Add (useItem);
        }
    }

    /// <summary>
    /// Prepares the screen in one of two modes, depending on whether another screen handed in a
    /// piece through `AtelierLogic.mThis.enchantEquip`.
    /// </summary>
    private void ObjectsInit ()
    {
        TutorialManager.inst.NextSetpTutorial (null);

        // No piece was handed in, so the NPC greeting and the full equipment list are shown, with
        // the info panels hidden.
        if (AtelierLogic.mThis.enchantEquip == null)
        {
            atlierCharater.Show ();
            string image = Datatable.Inst.dtUIImage.GetML ("NPC_ATELIER");
            atlierCharater.SetData (image.GetAtlasName (), image.GetSpriteName (),
                Datatable.Inst.dtUIText.GetML (TextConst.ATELIER_NPC_NAME),
                Datatable.Inst.dtUIText.GetML (TextConst.ATELIER_NPC_ENCHANT_TEXT),
                Datatable.Inst.dtUIText.GetML (TextConst.ATELIER_NPC_ENCHANT_HINT));
            strengthenInfo.gameObject.SetActive (false);
            leftBGGameObject.SetActive (false);
            craftInfo.SetActive (false);
            strengthenInfo.SetActive (false);

            _leftEquipCell = null;
            _leftEquipData = null;

            // Both filters go back to `all`, so `FilterList` returns every owned piece.
            _type = EquipType.all;
            _subType = EquipTypeSub.all;

            typeFilterButton.gameObject.SetActive (_isSelectEquip);
            subTypeFilterButton.gameObject.SetActive (_isSelectEquip);
            rankSortButton.gameObject.SetActive (_isSelectEquip);
            gradeSortButton.gameObject.SetActive (_isSelectEquip);

            enchantTitleText.gameObject.SetActive (!_isSelectEquip);
            enchantSubTitleText.gameObject.SetActive (!_isSelectEquip);
            gemSortButton.gameObject.SetActive (!_isSelectEquip);

            equipList = FilterList ();
            TableEquipDelegateInit ();
            // Setting the rank sort button to None and then `DownDirection` is how the list gets
            // sorted and drawn. `ScrollViewReload` is reached only from the sort handlers, so the
            // redraw relies on this setter raising `onChangeSortDirection`.
            rankSortButton.SortDirection = SortButton.SortDirectionType.None;
            rankSortButton.SortDirection = SortButton.SortDirectionType.DownDirection;
            enchantInfo.SetCancelCheckButtonColor (false);
        }
        else
        {
            // A piece was handed in, so the NPC is skipped and the screen opens in gem mode with
            // that piece selected.
            atlierCharater.gameObject.SetActive (false);

            gemSortButton.SortDirection = SortButton.SortDirectionType.None;

            _leftEquipData = AtelierLogic.mThis.enchantEquip;

            _selectEquipID = _leftEquipData.id;
            _isSelectEquip = false;
            SetEnchantInfo (true);
            enchantInfo.SetCancelCheckButtonColor (true);

            // The handed-in piece is consumed so that a later enable does not reuse it.
            AtelierLogic.mThis.enchantEquip = null;

            enchantInfo.SetCancelCheckButtonColor (true);
        }

        SetFilterButton ();

        // The subtype filter starts disabled. `TouchTypeFilterItemActionCB` enables it only for a
        // type with more than one subtype.
        if (subTypeFilterButton.gameObject.activeSelf)
            subTypeFilterButton.SetEnable (false);

        // This runs after both branches, so the button always leaves here gray with no listener.
        // It becomes active only when a later `SetEnchantInfo` call finds a gem chosen and enough
        // gold.
        doButton.onClick.RemoveAllListeners ();
        doButton.GetComponent<Image> ().color = Color.gray;

        buttonLeftText.color = Color.gray;
        buttonRightText.color = Color.gray;
        goldIconImage.color = Color.gray;

        buttonLeftText.text = _enchantCost.ToString ();
        buttonRightText.text = Datatable.Inst.dtUIText.GetML (TextConst.DORMITORY_ITEM_BUTTON_ENCHANT);
    }

    /// <summary>
    /// Leaves gem mode: it drops the gem, resets both filters, puts the equipment delegates back
    /// and shows the equipment filter and sort buttons. `SetEnchantInfo(false)` refreshes the panel
    /// without swapping the table again.
    /// </summary>
    private void ReturnSelectEquip ()
    {
        _isSelectEquip = true;
        _gemCell = null;
        _type = EquipType.all;
        _subType = EquipTypeSub.all;
        equipList = FilterList ();
        TableEquipDelegateInit ();
        typeFilterButton.gameObject.SetActive (_isSelectEquip);
        subTypeFilterButton.gameObject.SetActive (_isSelectEquip);
        rankSortButton.gameObject.SetActive (_isSelectEquip);
        gradeSortButton.gameObject.SetActive (_isSelectEquip);
        enchantTitleText.gameObject.SetActive (!_isSelectEquip);
        enchantSubTitleText.gameObject.SetActive (!_isSelectEquip);
        gemSortButton.gameObject.SetActive (!_isSelectEquip);
        SetEnchantInfo (false);
        enchantInfo.SetCancelCheckButtonColor (false);
        rankSortButton.SortDirection = SortButton.SortDirectionType.None;
        rankSortButton.SortDirection = SortButton.SortDirectionType.DownDirection;
        SetFilterButton ();
    }

    /// <summary>
    /// Points the shared scroll view at `equipList`. The 142, 208, 3, 7 and 5 passed here also
    /// appear in the manual positioning below, so they must change together.
    /// </summary>
    private void TableEquipDelegateInit ()
    {
        scrollView.SetContentViewWidth (732.5f);
        scrollView.SetScrollViewValue (142f, 208f, 3f, 7f, 5);
        scrollView.countOfCellDelegate = () =>
        {
            return equipList.Count;
        };
        scrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>
        {
            GameObject newCell = Singleton<ObjectFactory>.Instance.CreateGameObject (Strings.Path.StrengthenCellPrefab);
            // Each cell gets `TouchEquipItem` as its tap handler and is recorded in `_cellList`.
            newCell.GetComponent<StrengthenCell> ().SetEquipData (equipList[index], TouchEquipItem);
            _cellList.Add (newCell.GetComponent<StrengthenCell> ());
            // Restores the check mark on the rebuilt cell whose id matches the last selection. An
            // id of 0 means nothing was selected, so no cell is marked.
            if (_selectEquipID != 0 && _selectEquipID == equipList[index].id)
            {
                _leftEquipCell = newCell.GetComponent<StrengthenCell> ();
                _leftEquipData = _leftEquipCell.equipData;
                _leftEquipCell.SetCheckImage (true);
            }
            contentsRectTransform.AddChild (newCell);

            if (_isFixedPosition)
            {
                int count = equipList.Count / 5;
                int mod = equipList.Count % 5 > 0 ? 1 : 0;
                count = count + mod;

                // With the grid off, cells are placed at a 145 by 215 step in 5 columns. For
                // example, index 7 is column 2 and row 1, so x = 2*142 + 2*3 = 290 and y = -10 -
                // 208 - 7 = -225.
                newCell.GetComponent<RectTransform> ().SetAnchoredPosXY (((index % 5) * 142) + ((index % 5) * 3), -10 - ((index / 5) * 208) - ((index / 5) * 7));
            }

            return newCell;
        };
    }

    /// <summary>
    /// Points the shared scroll view at `gemList` with 120 by 120 cells, 6 per row. Each gem cell
    /// receives its list index, which `EnchantEquipRoutine` later passes back when it refreshes
    /// that cell.
    /// </summary>
    private void TableEchantDelegateInit ()
    {
        scrollView.SetContentViewWidth (745f);
        scrollView.SetScrollViewValue (120f, 120f, 2.5f, 1.5f, 6);
        scrollView.countOfCellDelegate = () =>
        {
            return gemList.Count;
        };
        scrollView.makeCellDelegate = (contentsRectTransform, cellPreb, index) =>
        {
            GameObject newCell = Singleton<ObjectFactory>.Instance.CreateGameObject (Strings.Path.EnchantGemCell);
            newCell.GetComponent<EnchantGemCell> ().SetData (gemList[index].id, TouchGemItem, index);
            contentsRectTransform.AddChild (newCell);
            return newCell;
        };
    }

    /// <summary>
    /// Refreshes the left info panel and the enchant button from `_leftEquipData` and `_gemCell`.
    /// When `isTableReload` is true it also switches the scroll view to gems.
    /// </summary>
    private void SetEnchantInfo (bool isTableReload)
    {
        var user = LDHandler.Inst.m_PlayUser;

        if (atlierCharater.gameObject.activeSelf)
            atlierCharater.Hide (true, false);

        leftBGGameObject.SetActive (true);
        craftInfo.SetActive (false);
        strengthenInfo.SetActive (false);
        enchantInfo.gameObject.SetActive (true);

        // With no gem, 0 is passed as the gem id and the last flag becomes true.
        if (_gemCell != null)
            enchantInfo.SetData (_leftEquipData, _gemCell.gemId, TouchSelectEquipCell, SelectEnchantSlotIndex, TouchSelectGemCell, false);
        else
            enchantInfo.SetData (_leftEquipData, 0, TouchSelectEquipCell, SelectEnchantSlotIndex, TouchSelectGemCell, true);

        // Everything below needs a selected piece. With none, only the panel is shown and the
        // button keeps its previous state.
        if (_leftEquipData != null)
        {
            enchantTitleText.gameObject.SetActive (!_isSelectEquip);
            enchantSubTitleText.gameObject.SetActive (!_isSelectEquip);
            gemSortButton.SortDirection = SortButton.SortDirectionType.None;
            gemSortButton.gameObject.SetActive (!_isSelectEquip);

            typeFilterButton.gameObject.SetActive (_isSelectEquip);
            subTypeFilterButton.gameObject.SetActive (_isSelectEquip);
            rankSortButton.gameObject.SetActive (_isSelectEquip);
            gradeSortButton.gameObject.SetActive (_isSelectEquip);

            buttonLeftText.text = _enchantCost.ToString ();

            // Swapping to the gem delegates and cycling the gem sort button from None to
            // `DownDirection` makes `OnSortGemLevel` sort and reload the gem list.
            if (isTableReload)
            {
                TableEchantDelegateInit ();
                rankSortButton.SortDirection = SortButton.SortDirectionType.None;

                gemSortButton.SortDirection = SortButton.SortDirectionType.None;
                gemSortButton.SortDirection = SortButton.SortDirectionType.DownDirection;
            }

            // The cost is recomputed from the gem table on each call, so the earlier label write
            // is overwritten here.
            _enchantCost = _gemCell != null ? Datatable.Inst.dtItemUse[_gemCell.gemId].enchantPrice : 0;
            buttonLeftText.text = _enchantCost.ToString ();

            // Listeners are removed first because `AddListener` would otherwise stack one more
            // handler on every refresh.
            doButton.onClick.RemoveAllListeners ();
            // The button is active only when a gem is chosen and the gold covers its price. With
            // no gem the cost is 0 but the button still stays gray.
            if (user.Gold >= _enchantCost && _gemCell != null)
            {
                doButton.image.color = Color.white;
                buttonLeftText.color = Color.white;
                buttonRightText.color = Color.white;
                goldIconImage.color = Color.white;
                doButton.onClick.AddListener (() =>
                {
                    TouchDoButton ();
                    Sounds.click ();
                });
            }
            else
            {
                doButton.image.color = Color.gray;
                buttonLeftText.color = Color.gray;
                buttonRightText.color = Color.gray;
                goldIconImage.color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Redraws the scroll view for the current list. `_cellList` is cleared first because every
    /// cell is created again.
    /// </summary>
    private void ScrollViewReload (bool isEquip)
    {
        _cellList.Clear ();

        // For equipment lists of 50 or more items, cells are positioned by the make-cell delegate
        // and `DisableScrollCB` hides the distant rows. Gem lists always use the grid.
        if (_isFixedPosition && isEquip != false)
        {
            scrollView.gridLayoutGroup.enabled = false;
            scrollView.SetCellDisableScroll (true, (position, cells, count) => DisableScrollCB (position, cells, count));
            scrollView.AsyncReload (50, () => { MoveCellAtIndex (); });
        }
        else
        {
            scrollView.gridLayoutGroup.enabled = true;
            scrollView.SetCellDisableScroll (false, (position, cells, count) => DisableScrollCB (position, cells, count));
            scrollView.reload (() => { MoveCellAtIndex (); }, false);
        }

        // Shows the empty-list indicator for whichever list was just drawn.
        if (isEquip)
            AtelierLogic.mThis.SetNoListObject (equipList.Count <= 0);
        else
            AtelierLogic.mThis.SetNoListObject (gemList.Count <= 0);
    }

    /// <summary>
    /// Scrolls to the selected piece after a reload. This happens only in equipment mode and only
    /// when the piece is still in the filtered list.
    /// </summary>
    private void MoveCellAtIndex ()
    {
        if (_leftEquipData == null || !_isSelectEquip)
            return;

        if (equipList.Contains (_leftEquipData))
            scrollView.MoveCellAtIndex (equipList.IndexOf (_leftEquipData));
    }

    public void SelectEnchantSlotIndex (int index)
    {
        _selectSlot = index;
    }

    /// <summary>
    /// Given to the detail popup as its strengthen action. It looks the piece up in `Equipments`
    /// first and otherwise in `EquipmentsSet`, then hands it to the strengthen screen.
    /// </summary>
    public void MoveStrengthenEquip (int equipId)
    {
        var equip = LDHandler.Inst.m_PlayUser.Equipments.ContainsKey (equipId) ? LDHandler.Inst.m_PlayUser.Equipments[equipId] : LDHandler.Inst.m_PlayUser.EquipmentsSet[equipId];
        AtelierLogic.mThis.TouchStrengthenButton (equip);
    }

    public void MoveEnhanceEquip (int equipId)
    {
    }

    /// <summary>
    /// Plays the success effect. `EndEffectAnimation` is called by name 2.8 seconds later, so that
    /// string must match the method name.
    /// </summary>
    private void StartEffectAnimation ()
    {
        Sounds.se_ui_craft ();
        makeEffectPopup.SetData (AtelierState.Enchant, AtlierStrengthenList.StrengthenResultType.Success);
        Invoke ("EndEffectAnimation", 2.8f);
    }

    /// <summary>
    /// Finishes an enchant: it refreshes the panel, whose gem may now be null if its stock ran out,
    /// and opens the detail popup at the slot just enchanted. The back button, disabled when the
    /// request started, is re-enabled here.
    /// </summary>
    private void EndEffectAnimation ()
    {
        SetEnchantInfo (false);
        TutorialManager.inst.NextSetpTutorial (null);

        equipDetailInfoPopup.SetData (
            _leftEquipData,
            MoveStrengthenEquip,
            MoveEnhanceEquip,
            () =>
            {
                TutorialManager.inst.NextSetpTutorial (null);
            },
            AtelierLogic.mThis,
            _leftEquipData.useCharacterId != 0,
            false,
            _selectSlotForPopup, EquipComparePopupCB, false);

        AtelierLogic.mThis.isUseBackButton = true;
    }

    /// <summary>
    /// Compare action of the detail popup. It takes two paths, depending on whether a character is
    /// wearing the piece.
    /// </summary>
    private void EquipComparePopupCB ()
    {
        // A worn piece is first unequipped through `OnEquip`. The callback then reads the piece
        // back from `Equipments`, which that request's response refreshed, and reopens the popup
        // and the list cell with the new data.
        if (_leftEquipData.useCharacterId != 0)
        {
            OnEquip (_leftEquipData, () =>
            {
                _leftEquipData = LDHandler.Inst.m_PlayUser.Equipments[_leftEquipData.id];
                enchantInfo.UpdateEquipCell ();

                equipDetailInfoPopup.SetData (
                _leftEquipData,
                MoveStrengthenEquip,
                MoveEnhanceEquip,
                () =>
                {
                    TutorialManager.inst.NextSetpTutorial (null);
                },
                AtelierLogic.mThis,
                _leftEquipData.useCharacterId != 0,
                false,
                _selectSlotForPopup, EquipComparePopupCB, true);

                if (_leftEquipCell != null)
                    _leftEquipCell.SetEquipData (_leftEquipData, TouchEquipItem);
            });
        }
        else
        {
            // Set so that this component keeps its selection across the disable and enable around
            // the compare popup.
            isNoInint = true;

            EquipComparePopup.ShowEquipInfo (_leftEquipData, AtelierLogic.mThis, (obj) =>
             {
                 // The popup reports the piece that was worn and, in `offEquipId`, any piece it
                 // replaced. The list cell showing the replaced piece is refreshed from
                 // `Equipments`.
                 _leftEquipData = obj.targetEquip;
                 enchantInfo.UpdateEquipCell ();
                 if (_leftEquipCell != null)
                     _leftEquipCell.SetEquipData (_leftEquipData, TouchEquipItem);
                 if (obj.offEquipId != 0)
                 {
                     foreach (var item in _cellList)
                     {
                         if (item == null)
                             return;

                         if (item.equipData.id == obj.offEquipId)
                         {
                             item.SetEquipData (LDHandler.Inst.m_PlayUser.Equipments[item.equipData.id], TouchEquipItem);
                         }
                     }
                 }
             }, null);

            equipDetailInfoPopup.gameObject.SetActive (false);
        }
    }

    #region 서버전송
    /// <summary>
    /// Starts the enchant request on this component. The coroutine stops if the object is disabled.
    /// </summary>
    private Coroutine EnchantEquip ()
    {
        return StartCoroutine (EnchantEquipRoutine ());
    }

    IEnumerator EnchantEquipRoutine ()
    {
        // Back is blocked while the request is in flight. `EndEffectAnimation` or the error
        // callback turns it on again.
        AtelierLogic.mThis.isUseBackButton = false;

        var EditUser = LDHandler.Inst.m_PlayUser;
        // A tutorial sequence number is sent only while the tutorial is unfinished; otherwise 0 is
        // sent.
        int tutorialId = !TutorialManager.inst.isClearTutorial ? 1200 : 0;

        Debug.LogWarning ("Enchant Send...Start");

        //강화
        ReqObject ReqAccout = ReqObject.Create (REQ_CMDS.enchantEquipment)
            .AddParam ("uidUser", EditUser.uidUser)
            .AddParam ("equipmentId", _leftEquipData.id)
            .AddParam ("slotId", _selectSlot)
            .AddParam ("gemId", _gemCell.gemId)
            .AddParam ("tutorialSeq", tutorialId);

        using (PacketHandler hander = PacketHandler.Request (ReqAccout, (RecvData recv) =>
                                      {
                                          Debug.LogWarning ("Enchant complete...");
                                          var enchant = recv.GetData (RES_CMDS.Equipment);
                                          // A worn piece lives in `EquipmentsSet`, so its wearer's
                                          // job is also refreshed. An unworn piece is updated in
                                          // `Equipments`.
                                          if (EditUser.EquipmentsSet.ContainsKey (_leftEquipData.id))
                                          {
                                              EditUser.EquipmentsSet.UpdateValue (_leftEquipData.id, enchant);
                                              EditUser.Characters[_leftEquipData.useCharacterId].MyJob.OnUpdated ();
                                          }
                                          else if (EditUser.Equipments.ContainsKey (_leftEquipData.id))
                                              EditUser.Equipments.UpdateValue (_leftEquipData.id, enchant);

                                          var user = recv.GetData (RES_CMDS.User);
                                          LDHandler.Inst.UpdateUser (user);

                                          var gemData = recv.GetData (RES_CMDS.UseItem);
                                          // The gem's stock comes from the response, and the check
                                          // below reads it from `UseItems`.
                                          EditUser.UseItems.UpdateValue (_gemCell.gemId, gemData);

                                          // The slot moves to the popup field and is reset to -1,
                                          // so the next enchant needs a new slot choice.
                                          _selectSlotForPopup = _selectSlot;
                                          _selectSlot = -1;

                                          // A gem with stock left keeps its cell. At zero it is
                                          // removed from both the list and the scroll view by the
                                          // gem's current position in the list.
                                          if (EditUser.UseItems[_gemCell.gemId].count > 0)
                                              _gemCell.SetData (_gemCell.gemId, TouchGemItem, _gemCell.index);
                                          else
                                          {
                                              // The gem is found by id rather than by the cell's
                                              // stored index, because sorting may have moved it
                                              // since the cell was made.
                                              int gemIndex = gemList.FindIndex (g => g.id == _gemCell.gemId);
                                              gemList.RemoveAt (gemIndex);
                                              scrollView.removeAt (gemIndex);
                                              _gemCell = null;

                                              if (gemList.Count <= 0)
                                                  AtelierLogic.mThis.SetNoListObject (true);
                                          }

                                          StartEffectAnimation ();
                                      }, (obj) =>
                                      {
                                          Debug.LogError (obj);
                                          AtelierLogic.mThis.isUseBackButton = true;
                                      }, true, true))
        {
            // Polls once per frame until the request completes. The `using` block then disposes
            // the handler.
            while (!hander.isDone)
                yield return null;

            if (hander.isSucess)
                Debug.LogWarning ("sucess");
            else
                Debug.LogWarning ("fail");
        }
    }

    /// <summary>
    /// Starts the unequip request. `endCB` runs only when the request succeeds.
    /// </summary>
    private Coroutine OnEquip (LDHandler.Equipment equip, System.Action endCB)
    {
        return StartCoroutine (OnEquipRoutine (equip, endCB));
    }

    IEnumerator OnEquipRoutine (LDHandler.Equipment equip, System.Action endCB)
    {
        var EditUser = LDHandler.Inst.m_PlayUser;
        // Soft loading is shown for the request and hidden at the end of the success callback.
        LoadingManager.inst.ShowSoftLoading (0.3f);
        Debug.LogWarning ("OnEquip Send...Start");

        int tutorialId = !TutorialManager.inst.isClearTutorial ? 1207 : 0;

        var charInfo = LDHandler.Inst.m_PlayUser.Characters[equip.useCharacterId];

        // Finds the character's slot key that holds this piece. A result of 0 means no slot
        // matched, so the coroutine stops without sending.
        int index = 0;
        foreach (var key in charInfo.equipments.Keys)
        {
            if (charInfo.equipments[key] == equip.id)
                index = key;
        }

        if (index == 0)
        {
            Debug.LogWarning ("off equip index error!!");
            yield break;
        }

        // Sends `equipmentId` 0 for that slot; the log text calls this taking the equipment off.
        ReqObject ReqAccout = ReqObject.Create (REQ_CMDS.setEquipment)
            .AddParam ("uidUser", EditUser.uidUser)
            .AddParam ("characterId", equip.useCharacterId)
            .AddParam ("slotId", index)
            .AddParam ("equipmentId", 0)
            .AddParam ("tutorialSeq", tutorialId);

        using (PacketHandler hander = PacketHandler.Request (ReqAccout, (RecvData recv) =>
                                      {
                                          Debug.LogWarning ("OnEquip complete...");
                                          // Both equipment maps are refreshed, because the piece
                                          // can move from one to the other.
                                          var equips = recv.GetData (RES_CMDS.Equipments);
                                          EditUser.Equipments.UpdateValues (equips);
                                          var equipssets = recv.GetData (RES_CMDS.EquipmentsSet);
                                          EditUser.EquipmentsSet.UpdateValues (equipssets);

                                          var character = recv.GetData (RES_CMDS.Character);
                                          // A temporary `CharacterInfo` is filled from the
                                          // response only to learn which character id to update.
                                          LDHandler.CharacterInfo data = new LDHandler.CharacterInfo ();
                                          Util.GetFields (data, character);
                                          EditUser.Characters.UpdateValue (data.id, character);

                                          // Passives are rebuilt after the equipment change. The
                                          // callback runs before loading is hidden.
                                          EditUser.Characters[data.id].MyJob.ResetPassives ();

                                          if (endCB != null)
                                              endCB ();

                                          LoadingManager.inst.HideSoftLoading ();
                                      }, (obj) =>
                                      {
                                          Debug.LogError (obj);
                                      }, true, true))
        {
            while (!hander.isDone)
                yield return null;

            if (hander.isSucess)
                Debug.LogWarning ("sucess");
            else
                Debug.LogWarning ("fail");
        }
    }
    #endregion

    /// <summary>
    /// 필터 타입 버튼 클릭시
    /// </summary>
    /// <param name="index"> 인덱스 번호</param>
    public void TouchTypeFilterButton (int index)
    {
        // Opens the type filter popup, whose choice arrives in `TouchTypeFilterItemActionCB`.
        filterPopup.ShowTypeFilterPopup (TouchTypeFilterItemActionCB, false, AtelierLogic.mThis);
    }

    /// <summary>
    /// 필터 서브 타입 버튼 클릭시
    /// </summary>
    /// <param name="index"> 인덱스 번호</param>
    public void TouchSubTypeFilterButton (int index)
    {
        // The subtype popup is built for the current `_type`, so its options follow the chosen
        // type.
        filterPopup.ShwoSubTypeFilterPopup (_type, TouchSubTypeFilterItemActionCB, AtelierLogic.mThis);
    }

    /// <summary>
    /// Moves the check mark to the tapped cell and makes its piece the one to enchant.
    /// `SetEnchantInfo(false)` keeps the equipment list in place.
    /// </summary>
    public void TouchEquipItem (StrengthenCell cell)
    {
        TutorialManager.inst.NextSetpTutorial (null);

        if (_leftEquipCell != null)
            _leftEquipCell.SetCheckImage (false);

        _leftEquipCell = cell;
        _leftEquipCell.SetCheckImage (true);
        _leftEquipData = cell.equipData;
        _selectEquipID = _leftEquipData.id;
        SetEnchantInfo (false);
    }

    /// <summary>
    /// Opens the detail popup for the selected piece; it does nothing when no piece is selected.
    /// </summary>
    public void TouchLeftEquipInfoButton ()
    {
        if (_leftEquipData != null)
        {
            equipDetailInfoPopup.SetData (
                _leftEquipData,
                MoveStrengthenEquip,
                MoveEnhanceEquip,
                () =>
                {
                    TutorialManager.inst.NextSetpTutorial (null);
                },
                AtelierLogic.mThis,
                _leftEquipData.useCharacterId != 0,
                false,
                _selectSlotForPopup, EquipComparePopupCB, true);
        }
    }

    /// <summary>
    /// Returns to equipment mode from gem mode; it does nothing if already in equipment mode.
    /// </summary>
    public void CancelCheckEquip ()
    {
        if (_isSelectEquip)
            return;

        _isSelectEquip = true;

        ReturnSelectEquip ();
    }

    /// <summary>
    /// Marks the tapped gem as selected. `SetEnchantInfo` then recomputes the cost and the button
    /// state for it.
    /// </summary>
    public void TouchGemItem (EnchantGemCell cell)
    {
        TutorialManager.inst.NextSetpTutorial (null);
        Sounds.se_ui_setJewel ();
        if (_gemCell != null)
            _gemCell.SelectCell (false);

        _gemCell = cell;
        _gemCell.SelectCell (true);
        SetEnchantInfo (false);
    }

    public void TouchSelectEquipCell (StrengthenCell cell)
    {
    }

    /// <summary>
    /// Tapping the gem slot in the panel while in equipment mode switches the list to gems. The
    /// grid is turned back on because gem lists never use fixed positions.
    /// </summary>
    public void TouchSelectGemCell (EnchantGemCell cell)
    {
        TutorialManager.inst.NextSetpTutorial (null);

        if (_isSelectEquip)
        {
            scrollView.gridLayoutGroup.enabled = true;
            _isSelectEquip = false;
            SetEnchantInfo (true);
            enchantInfo.SetCancelCheckButtonColor (true);
        }
    }

    /// <summary>
    /// If the chosen slot already holds a gem, its removal price in crystals is confirmed first.
    /// Otherwise the gold confirmation follows directly.
    /// </summary>
    public void TouchDoButton ()
    {
        TutorialManager.inst.NextSetpTutorial (null);

        if (_leftEquipData.enchantSlots[_selectSlot].gemId != 0)
        {
            int removeCost = Datatable.Inst.dtItemUse[_leftEquipData.enchantSlots[_selectSlot].gemId].removePrice;

            atlierConfirmPopup.gameObject.SetActive (true);
            atlierConfirmPopup.SetData (Datatable.Inst.dtUIText.GetML (TextConst.ATELIER_ENCHANT_POPUP_REMOVE_TITLE), Datatable.Inst.dtUIText.GetML (TextConst.ATELIER_ENCHANT_POPUP_REMOVE_TEXT), removeCost, false, () =>
            {
                // With enough crystals the flow continues to the gold confirmation. Without them,
                // an alert offers the crystal shop instead.
                if (removeCost <= LDHandler.Inst.m_PlayUser.Crystal)
                {
                    TutorialManager.inst.NextSetpTutorial (null);
                    EnchantConfirmPopup ();
                }
                else
                {
                    AlertManager.inst.ShowAlertView (
                        Datatable.Inst.dtUIText.GetML (TextConst.COMMON_POPUP_CRYSTAL_TITLE),
                        Datatable.Inst.dtUIText.GetML (TextConst.COMMON_POPUP_CRYSTAL_TEXT),
                        new string[] { Datatable.Inst.dtUIText.GetML (TextConst.COMMON_POPUP_CRYSTAL_BUTTON), Datatable.Inst.dtUIText.GetML (TextConst.COMMON_POPUP_CANCEL) }, false, (view, btn) =>
                         {
                             ShopObject.ShowInventory (AtelierLogic.mThis, ShopType.crystal);
                         });
                }
            });
        }
        else
        {
            EnchantConfirmPopup ();
        }
    }

    /// <summary>
    /// The gold confirmation inserts `_enchantCost` into the localized text. Accepting it starts
    /// the request.
    /// </summary>
    private void EnchantConfirmPopup ()
    {
        atlierConfirmPopup.gameObject.SetActive (true);
        atlierConfirmPopup.SetData (Datatable.Inst.dtUIText.GetML (TextConst.ATELIER_STRENGTHEN_BUTTON), string.Format (Datatable.Inst.dtUIText.GetML (TextConst.ATELIER_STRENGTHEN_POPUP_ENCHANT_TEXT), _enchantCost), _enchantCost, true, () =>
        {
            TutorialManager.inst.NextSetpTutorial (null);
            EnchantEquip ();
        });
    }

    /// <summary>
    /// 필터 타입 버튼 1번째 메뉴용
    /// </summary>
    /// <param name="_EquipType">장비의 타입</param>
    private void TouchTypeFilterItemActionCB (EquipType _EquipType)
    {
        // Picking a type resets the subtype to `all`. The subtype button is enabled only when the
        // type's table row lists more than one comma-separated subtype: for example, "1,2" splits
        // into 2 parts and enables it, while "3" or a missing row leaves it disabled.
        int index = (int)_EquipType;
        _type = (EquipType)index;
        _subType = EquipTypeSub.all;

        if (!Datatable.Inst.dtItemEquipType.ContainsKey (index) || Datatable.Inst.dtItemEquipType[index].typeSub.Split (',').Length <= 1)
            subTypeFilterButton.SetEnable (false);
        else
            subTypeFilterButton.SetEnable (true);

        // Refilters the list. The rank button cycle that follows sorts it and, through
        // `OnSortRank`, redraws it.
        equipList = FilterList ();
        rankSortButton.SortDirection = SortButton.SortDirectionType.None;
        rankSortButton.SortDirection = SortButton.SortDirectionType.DownDirection;
        SetFilterButton ();
    }

    /// <summary>
    /// 필터 타입 버튼 2번째 메뉴용
    /// </summary>
    /// <param name="_EquipTypeSub">장비의 서브 타입</param>
    private void TouchSubTypeFilterItemActionCB (EquipTypeSub _EquipTypeSub)
    {
        _subType = _EquipTypeSub;
        equipList = FilterList ();
        rankSortButton.SortDirection = SortButton.SortDirectionType.None;
        rankSortButton.SortDirection = SortButton.SortDirectionType.DownDirection;
        SetFilterButton ();
    }

    /// <summary>
    /// 필터 버튼 셋업
    /// </summary>
    private void SetFilterButton ()
    {
        var image = Datatable.Inst.dtUIImage.GetML (string.Format ("{0}{1}", Strings.Prefix.enumEquipType, _type.ToString ().ToUpper ()));
        typeFilterButton.SetFilterButton<int> (0,
            Datatable.Inst.dtUIText.GetML (string.Format ("{0}{1}", typeDTString, _type.ToString ().ToUpper ())),
            AtelierLogic.mThis.GetSprite (image.GetAtlasName (), image.GetSpriteName ()),
            TouchTypeFilterButton);

        image = Datatable.Inst.dtUIImage.GetML (string.Format ("{0}{1}", Strings.Prefix.enumEquipSubType, _subType.ToString ().ToUpper ()));
        subTypeFilterButton.SetFilterButton<int> (1,
            Datatable.Inst.dtUIText.GetML (string.Format ("{0}{1}", subTypeDTString, _subType.ToString ().ToUpper ())),
            AtelierLogic.mThis.GetSprite (image.GetAtlasName (), image.GetSpriteName ()),
            TouchSubTypeFilterButton);
    }

    /// <summary>
    /// Builds the equipment list from `Equipments` and then `EquipmentsSet`. With type `all` it
    /// returns everything and ignores the subtype.
    /// </summary>
    private List<LDHandler.Equipment> FilterList ()
    {
        var user = LDHandler.Inst.m_PlayUser;

        var result = new List<LDHandler.Equipment> ();
        var temp = new List<LDHandler.Equipment> ();

        // 아이템 보유 목록 ID
        var idList = user.Equipments.Keys.ToArray ();

        for (int i = 0; i < user.Equipments.Count; i++)
            temp.Add (user.Equipments[idList[i]]);

        idList = user.EquipmentsSet.Keys.ToArray ();

        for (int i = 0; i < idList.Length; i++)
            temp.Add (user.EquipmentsSet[idList[i]]);

        if (_type == EquipType.all)
        {
            CheckFixedPosition (temp.Count);
            return temp;
        }

        for (int i = 0; i < temp.Count; i++)
        {
            // Keeps pieces of the chosen type. With subtype `all` every such piece is kept;
            // otherwise only pieces whose group matches the subtype.
            if (temp[i].itemEquip.type == (int)_type)
            {
                if (_subType == EquipTypeSub.all)
                    result.Add (temp[i]);
                /* 서브 타입이 있을 경우 */
                else if (temp[i].itemEquip.group == (int)_subType)
                {
                    // Only in the subtype branch, the selected piece is left out of the result.
                    if (_leftEquipData != null && temp[i].id == _leftEquipData.id)
                        continue;

                    result.Add (temp[i]);
                }
            }
        }

        CheckFixedPosition (result.Count);

        return result;
    }

    /// <summary>
    /// Decides the layout mode from the list size. For example, 49 items keep the grid, while 50
    /// switch to fixed positions with off-screen rows hidden.
    /// </summary>
    private void CheckFixedPosition (int count)
    {
        _isFixedPosition = count >= 50;

        if (_isFixedPosition)
        {
            scrollView.gridLayoutGroup.enabled = false;
            scrollView.SetCellDisableScroll (true, null);
        }
        else
        {
            scrollView.gridLayoutGroup.enabled = true;
            scrollView.SetCellDisableScroll (false, null);
        }
    }

    /// <summary>
    /// A None direction is ignored, since that is the value used when the buttons are reset. The
    /// grade button is cleared so only one sort shows as active.
    /// </summary>
    private void OnSortRank (SortButton.SortDirectionType _sortDir)
    {
        if (_sortDir == SortButton.SortDirectionType.None)
            return;

        LevelSort (ref equipList, _sortDir);
        gradeSortButton.SortDirection = SortButton.SortDirectionType.None;
        ScrollViewReload (true);
    }

    private void OnSortGrade (SortButton.SortDirectionType _sortDir)
    {
        if (_sortDir == SortButton.SortDirectionType.None)
            return;

        GradeSort (ref equipList, _sortDir);
        rankSortButton.SortDirection = SortButton.SortDirectionType.None;
        ScrollViewReload (true);
    }

    /// <summary>
    /// Sorts and redraws the gem list. The `false` makes the reload use the grid and the gem
    /// empty-list check.
    /// </summary>
    private void OnSortGemLevel (SortButton.SortDirectionType _sortDir)
    {
        if (_sortDir == SortButton.SortDirectionType.None)
            return;

        GemLevelSort (ref gemList, _sortDir);
        rankSortButton.SortDirection = SortButton.SortDirectionType.None;
        ScrollViewReload (false);
    }

    /// <summary>
    /// 레벨별 정렬
    /// </summary>
    /// <param name="_source">변경할 리스트</param>
    /// <param name="_type">변경할 방향 설정</param>
    public void LevelSort (ref List<LDHandler.Equipment> _source, SortButton.SortDirectionType _type)
    {
        // Order: pieces in `equipNewList` come first, then level in the chosen direction, then
        // `dtItemEquipId` ascending, then `id` ascending. Two different pieces therefore never
        // compare equal.
        _source.Sort (
            delegate (LDHandler.Equipment left, LDHandler.Equipment right)
            {
                bool leftNew = GameDataManager.inst.equipNewList.Contains (left.id);
                bool rightNew = GameDataManager.inst.equipNewList.Contains (right.id);

                if (leftNew && !rightNew)
                    return -1;
                else if (!leftNew && rightNew)
                    return 1;

                switch (_type)
                {
                    case SortButton.SortDirectionType.DownDirection:
                        if (left.dtData.level > right.dtData.level)
                            return -1;
                        else if (left.dtData.level < right.dtData.level)
                            return 1;
                        break;
                    case SortButton.SortDirectionType.UpDirection:
                        if (left.dtData.level > right.dtData.level)
                            return 1;
                        else if (left.dtData.level < right.dtData.level)
                            return -1;
                        break;
                }

                if (left.dtItemEquipId < right.dtItemEquipId)
                    return -1;
                else if (left.dtItemEquipId > right.dtItemEquipId)
                    return 1;

                if (left.id < right.id)
                    return -1;
                else if (left.id > right.id)
                    return 1;

                return 0;
            });
    }

    /// <summary>
    /// 등급별 정렬
    /// </summary>
    /// <param name="_source"> 변경할 리스트 </param>
    /// <param name="_type"> 변경할 방향 설정 </param>
    public void GradeSort (ref List<LDHandler.Equipment> _source, SortButton.SortDirectionType _type)
    {
        // Same order as `LevelSort`, but by grade, and the table id tie-break is descending.
        _source.Sort (
          delegate (LDHandler.Equipment left, LDHandler.Equipment right)
          {
              bool leftNew = GameDataManager.inst.equipNewList.Contains (left.id);
              bool rightNew = GameDataManager.inst.equipNewList.Contains (right.id);

              if (leftNew && !rightNew)
                  return -1;
              else if (!leftNew && rightNew)
                  return 1;

              switch (_type)
              {
                  case SortButton.SortDirectionType.DownDirection:
                      if (left.grade > right.grade)
                          return -1;
                      else if (left.grade < right.grade)
                          return 1;
                      break;
                  case SortButton.SortDirectionType.UpDirection:
                      if (left.grade > right.grade)
                          return 1;
                      else if (left.grade < right.grade)
                          return -1;
                      break;
              }

              if (left.dtItemEquipId > right.dtItemEquipId)
                  return -1;
              else if (left.dtItemEquipId < right.dtItemEquipId)
                  return 1;

              if (left.id < right.id)
                  return -1;
              else if (left.id > right.id)
                  return 1;

              return 0;
          });
    }

    /// <summary>
    /// 레벨별 정렬
    /// </summary>
    /// <param name="_source"> 변경할 리스트 </param>
    /// <param name="_type"> 변경할 방향 설정 </param>
    public void GemLevelSort (ref List<LDHandler.UseItem> _source, SortButton.SortDirectionType _type)
    {
        // Before the tutorial is cleared, gems are ordered only by ascending id. After that, new
        // items come first, then level in the chosen direction, then id descending.
        _source.Sort (
          delegate (LDHandler.UseItem left, LDHandler.UseItem right)
          {
              if (!TutorialManager.inst.isClearTutorial)
              {
                  if (left.id < right.id) return -1;
                  else if (left.id > right.id) return 1;
              }

              bool leftNew = GameDataManager.inst.equipNewList.Contains (left.id);
              bool rightNew = GameDataManager.inst.equipNewList.Contains (right.id);

              if (leftNew && !rightNew)
                  return -1;
              else if (!leftNew && rightNew)
                  return 1;

              switch (_type)
              {
                  case SortButton.SortDirectionType.DownDirection:
                      if (left.dtData.level > right.dtData.level) return -1;
                      else if (left.dtData.level < right.dtData.level) return 1;
                      break;
                  case SortButton.SortDirectionType.UpDirection:
                      if (left.dtData.level > right.dtData.level) return 1;
                      else if (left.dtData.level < right.dtData.level) return -1;
                      break;
              }

              if (left.id > right.id) return -1;
              else if (left.id < right.id) return 1;

              return 0;

          });
    }

    private void DisableScrollCB (Vector2 position, List<GameObject> cellList, int lineCount)
    {
        // Works out a row number from the scroll position and keeps rows from 4 below it to 2
        // above it active. For example, with `lineCount` 20 and `position.y` 0.75 it gives 20 - 15
        // = 5, so rows 1 to 7 stay active, which is cell indices 5 to 39.
        int activeMinLine = lineCount - (int)( position.y * lineCount );
        for (int i = 0; i < cellList.Count; i++)
        {
            if (i / 5 >= activeMinLine - 4 && i / 5 <= activeMinLine + 2)
                cellList[i].gameObject.SetActive (true);
            else
                cellList[i].gameObject.SetActive (false);
        }
    }

    /// <summary>
    /// Clears the selection on disable. The filters and gem list are rebuilt by the next
    /// `OnEnable`.
    /// </summary>
    private void InitUIValue ()
    {
        _leftEquipCell = null;
        _leftEquipData = null;
        _gemCell = null;
        _isSelectEquip = true;
        _selectEquipID = 0;
    }
}
