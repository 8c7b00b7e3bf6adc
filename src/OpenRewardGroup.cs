using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;


public partial class OpenRewardGroup : MonoBehaviour {

    /// <summary>
    /// Plays the end-of-stage reward sequence: rare boxes are opened through the server first, then
    /// normal box and bag icons, then every icon moves to its centre slot.
    /// </summary>
    public Transform m_BoxPos;

    public RectTransform m_RewardItemRoot;
    public RewardItemIcon m_RewardItemIconSource;
    public RewardIconCenterGroup m_CenterGroup;

    public UnityEngine.UI.Button m_SkipButton;

    public UnityEngine.Object NormalBoxObject;
    public UnityEngine.Object RareBoxObject;
    public UnityEngine.Object BagObject;
    // Seconds that one box's opening animation takes.
    public float BoxAnimationTime = 1f;

    GameObject m_CurrentBox = null;
    public RareBoxOpenDialog m_RareBoxDialg;

    [SerializeField]
    AtelierQuickLink atelierQuickLink;


    int _dungeonID;

    List<RewardItemIcon> m_SkipableIcons = new List<RewardItemIcon>();

    void Awake()
    {
        // The template icon is detached and hidden so clones made by MakeIcon do not inherit its
        // parent and it is never shown itself.
        m_RewardItemIconSource.transform.SetParent(null);
        m_RewardItemIconSource.gameObject.SetActive(false);
        m_SkipButton.onClick.AddListener(Skip);
    }


    public Coroutine Show(System.Collections.IDictionary rewards, SimulationDungeon.RANK_TYPE _rank , int dungeonId)
    {
        return StartCoroutine(ShowRoutine(rewards, _rank, dungeonId));
    }

    public void Skip()
    {        
        m_SkipButton.gameObject.SetActive(false);
        
        // Stops the reward routine and every nested routine it started, so no box animation or
        // server wait continues after a skip.
        StopAllCoroutines();
        if (m_CurrentBox != null)
        {
            Destroy(m_CurrentBox);
        }

        // Index i matches the centre slot order, so rare box icons take the first slots, then box
        // icons, then bag icons.
        for (int i = 0; i < m_SkipableIcons.Count; i++)
        {   
            RewardItemIcon icon = m_SkipableIcons[i];            
            icon.SkipAction(m_CenterGroup.GetTransform(i));
        }

        // Skip opens the menu with 0 delay, while the normal end of ShowRoutine waits 0.5 before
        // showing it.
        MonoSingle<BoardRewardPanel>.mThis.m_MenuSelect.Show(BoardManager.inst.EntryDungeonType,0);        
        atelierQuickLink.SetData(MonoSingle<BoardLogic>.mThis,_dungeonID);   
    }



    IEnumerator ShowRoutine(System.Collections.IDictionary rewards, SimulationDungeon.RANK_TYPE _rank,int dungeonId)
    {
        _dungeonID = dungeonId;
        using (SpriteContainer container = new SpriteContainer(Strings.Path.UITextures))
        {
            System.Collections.IList RareBoxs = rewards["rarebox"] as System.Collections.IList;

            // 인게임에서 보상된 갯수를  
            int RareBoxBonusCount = (RareBoxs != null ? RareBoxs.Count : 0) - BoardManager.inst.BoardGetRareBox;
            int RareBoxCount = 0;
            GameObject RankSource = Singleton<ObjectFactory>.Instance.LoadObject<GameObject>(Strings.GetResourcePath(Strings.Path.UIReward, "RankImage"), false);
            RankSource.GetComponent<RankImage>().SetRankImage(_rank, SceneLogicInfo.current);


            if (RareBoxs != null && RareBoxs.Count > 0)
            {   
                yield return StartCoroutine(RareBoxActionRoutine(container , RareBoxObject, RareBoxs , RankSource , RareBoxBonusCount));
                // Rare box icons are added to m_SkipableIcons during the rare routine, so the
                // count here marks where box icons start.
                RareBoxCount = m_SkipableIcons.Count;
            }


            // 인벤에서 보상된 갯수를
            System.Collections.IDictionary Items = rewards["box"] as System.Collections.IDictionary;
            // Same bonus rule as rare boxes: the first (icons - BoardGetBox) box icons are
            // flagged as bonus.
            List<RewardDirectionIconInfo> BoxItemsList = GetItemSprites(Items, true);            
            int BoxBonusCount = BoxItemsList.Count - BoardManager.inst.BoardGetBox;
            Items = rewards["bag"] as System.Collections.IDictionary;
            List<RewardDirectionIconInfo> BagItemsList = GetItemSprites(Items, false);


            foreach (RewardDirectionIconInfo el in BoxItemsList)
            {
                UnityEngine.Sprite sp = container.GetSprite(el.m_SpriteName);
                RewardItemIcon icon = MakeIcon(sp, el.m_Count);
                m_SkipableIcons.Add(icon);
            }
            foreach (RewardDirectionIconInfo el in BagItemsList)
            {
                UnityEngine.Sprite sp = container.GetSprite(el.m_SpriteName);
                RewardItemIcon icon = MakeIcon(sp, el.m_Count);
                m_SkipableIcons.Add(icon);
            }

            // The centre group is sized only when at least one icon exists.
            if (m_SkipableIcons.Count > 0)
            {
                m_CenterGroup.InitItemCout(m_SkipableIcons.Count);
            }

            m_SkipButton.gameObject.SetActive(true);

            // Icons are stored in the order rare, box, bag; these ranges depend on that order and
            // on RareBoxCount. For example, with 2 rare, 3 box and 1 bag icons, box icons are 2..4
            // and the bag icon is 5.
            List<RewardItemIcon> BoxIcons = m_SkipableIcons.GetRange(RareBoxCount, BoxItemsList.Count);
            List<RewardItemIcon> BagIcons = m_SkipableIcons.GetRange(RareBoxCount + BoxItemsList.Count, BagItemsList.Count);

            // Normal Box
            if (BoxItemsList.Count > 0)
            {
                yield return StartCoroutine(IconActionRoutine(container, NormalBoxObject, BoxIcons, RankSource , BoxBonusCount));
            }
            
            // Normal Bag            
            if (BagItemsList.Count > 0)
            {
                yield return StartCoroutine(IconActionRoutine(container, BagObject, BagIcons, null , 0 ));
            }
        }

        if (m_SkipableIcons.Count > 0)
        {
            int childCount = m_RewardItemRoot.transform.childCount;
            List<Transform> actionList = new List<Transform>();
            for (int i = 0; i < childCount; i++)
            {
                actionList.Add(m_RewardItemRoot.transform.GetChild(i));
            }    

            {
                int index = 0;

                foreach (RewardItemIcon el in m_SkipableIcons)
                {
                    // Each icon starts 0.1 seconds after the previous one; the wait below allows
                    // 0.2 seconds per icon.
                    el.MoveCenterAction(m_CenterGroup.GetTransform(index), index * 0.1f);
                    ++index;
                }
            }
            yield return new WaitForSeconds(m_SkipableIcons.Count * 0.2f);
        }

        MonoSingle<BoardRewardPanel>.mThis.m_MenuSelect.Show(BoardManager.inst.EntryDungeonType, 0.5f);
        atelierQuickLink.SetData(MonoSingle<BoardLogic>.mThis,_dungeonID);
        m_SkipButton.gameObject.SetActive(false);
    }




    IEnumerator RareBoxActionRoutine(SpriteContainer _con , UnityEngine.Object _sourceObject, System.Collections.IList RareBoxs , UnityEngine.Object _rankObjectSource, int _bonusCount)
    {
        int bonusCount = 0;
                
        foreach (System.Collections.IList rareBox in RareBoxs) 
        {   
            // The raw rare box entry is queued on the player before it is opened.
            LDHandler.Inst.m_PlayUser.WaitToAdd.Add(
                    (System.Collections.IList)rareBox
                );
             
            // Only the first _bonusCount rare boxes show the dialog as bonus.
            m_RareBoxDialg.IsBonus = bonusCount < _bonusCount;
            ++bonusCount;


            // Entry layout: [0] prop key, [1] box type, [2] box key, [3] open count. A negative
            // open count skips the server request and shows no items.
            int openCount = ((System.Collections.IList)rareBox)[3].ParseToInt();
                        
            if (openCount >= 0)
            {
#if RAREBOX_OPEN_REQUEST // another version's request layer (RequestManager); this version has no command that opens a rare box here
                using (ReqObject reqOpen = new ReqObject(RequestCommand.RareBoxAction))
                {
                    reqOpen.AddData(RequestDataKeys.Action, RES_CMDS.OpenBox);

                    reqOpen.AddData(RequestDataKeys.PropKey, ((System.Collections.IList)rareBox)[0]);
                    reqOpen.AddData(RequestDataKeys.BoxType, ((System.Collections.IList)rareBox)[1].ParseToInt());
                    reqOpen.AddData(RequestDataKeys.BoxKey, ((System.Collections.IList)rareBox)[2].ParseToInt());

                    System.Collections.Generic.List<RewardDirectionIconInfo> RareItemSprites = new System.Collections.Generic.List<RewardDirectionIconInfo>();
                    PacketHandler handler = new PacketHandler(delegate(RecvData recv)
                    {
                        // 튜토리얼 유지
                        Singleton<SubTutorialManager>.Instance.RunRareBoxKeyOpen(null);

                        System.Collections.IDictionary Items = recv.GetData(RES_CMDS.OpenBox);
                        
                        // The callback replaces the empty list; if the request yields without
                        // calling it, no rare icons are made.
                        RareItemSprites = GetItemSprites(Items, true);
                                
                        GameExtendsMethod.ApplyRewardItems(Items);

                        System.Collections.IDictionary user = recv.GetData(RES_CMDS.User);

                        if (user != null)
                        {
                            LDHandler.Inst.UpdateUser(user);
                        }

                    });

                    yield return RequestManager.inst.Request(reqOpen, handler);


                    UnityEngine.Sprite sp;
                    RewardItemIcon icon;
                    int RareItemCount = 0;
                    foreach (RewardDirectionIconInfo el in RareItemSprites)
                    {
                        
                        sp = _con.GetSprite(el.m_SpriteName);
                        icon = MakeIcon(sp, el.m_Count);
                        m_SkipableIcons.Add(icon);

                        // RareItemCount gives each icon its position within this box's sequence.
                        icon.RareBoxIconAnimation(RareItemCount);
                        ++RareItemCount;
                    }

                    yield return new WaitForSeconds(BoxAnimationTime);                    
                }
#endif
            }

            yield return new WaitForSeconds(BoxAnimationTime * 0.25f);     

            // The dialog is shown only while no choice has been made; once m_Select is set, later
            // boxes pass through without waiting.
            if( m_RareBoxDialg.selectType == RareBoxOpenDialog.SelectType.None )                           
            {
                m_RareBoxDialg.Show(GameSetting.Inst.BoxOpenGoldKeyCount);
                while (m_RareBoxDialg.selectType == RareBoxOpenDialog.SelectType.None)
                    yield return null;
            }
        }
    }

    IEnumerator IconActionRoutine(SpriteContainer _con , UnityEngine.Object _sourceObject , List<RewardItemIcon> _IconList , GameObject _rankObjectSource, int _bonusCount)
    {        
        int bonusCount = 0;

        foreach (RewardItemIcon box in _IconList)
        {   
            // 상자 획득            
            m_CurrentBox = GameObject.Instantiate(_sourceObject) as GameObject;
            // Each box is placed at the first centre slot; m_CurrentBox keeps only the latest box
            // so Skip can destroy it.
            GameExtendsMethod.SetMonoUI( m_CurrentBox , m_BoxPos , m_CenterGroup.GetTransform(0) );
            m_CurrentBox.SetUIAnchor(PresetAnchorType.MiddleCenter, PresetAnchorType.MiddleCenter);
            m_CurrentBox.SetUIOffset(0, 0, 0, 0);
            
            Animator anim = m_CurrentBox.GetComponent<Animator>();

            anim.SetTrigger("Open");

            bool IsBonus = bonusCount < _bonusCount;
            // The component is reused if already present, and Setup is called again with the new
            // flag.
            box.gameObject.GetOrAddComponent<RewardIconChoiceController>().Setup(IsBonus);

            ++bonusCount;
            
            yield return new WaitForSeconds( BoxAnimationTime );
        }
    }

    RewardItemIcon MakeIcon(Sprite _sprite, int _count)
    {
        GameObject obj = GameObject.Instantiate(m_RewardItemIconSource.gameObject) as GameObject;
        obj.SetActive(true);
        return obj.GetComponent<RewardItemIcon>().SetSprite(_sprite).SetCount(_count);
    }
    
    private List<RewardDirectionIconInfo> GetItemSprite(string _RewardTypeStr, object value, bool includeGold)
    {
        List<RewardDirectionIconInfo> Container = new List<RewardDirectionIconInfo>();

        // UseItems maps item id to a dictionary with a "count" entry; other types are matched
        // through the lower-cased RewardType name.
        if (_RewardTypeStr.Equals("UseItems"))
        {
            System.Collections.IDictionary Items = value as System.Collections.IDictionary;            
            
            foreach ( string key in Items.Keys )
            {
                int _itemID = int.Parse(key);
                System.Collections.IDictionary valueArray = Items[key] as System.Collections.IDictionary;
                _Datatable.ItemUse ItemData;                
                if (Datatable.Inst.dtItemUse.TryGetValue(_itemID, out ItemData))
                {
                    RewardDirectionIconInfo rewardSprite = new RewardDirectionIconInfo(
                        new SpriteName(ItemData.thumbnail),
                        System.Convert.ToInt32(valueArray["count"])
                    );
                    Container.Add(rewardSprite);
                }
            }
        }
        else
        {
            _RewardTypeStr = _RewardTypeStr.ToLower();
            RewardType rewardType = TypeHelper.GetEnum<RewardType>(_RewardTypeStr);            
            switch (rewardType)
            {
                // Experience produces no icon.
                case RewardType.exp:
                    break;
                case RewardType.gold:
                case RewardType.crystal:
                case RewardType.box:
                case RewardType.rarebox:
                case RewardType.energy:
                case RewardType.fp:
                case RewardType.battleenergy:
                {
                    int valueData = 1;
                        if (rewardType == RewardType.gold)
                        {
                            // When gold is excluded, returning at once drops any entries already
                            // added in this call; for these single-value types the list is still
                            // empty at that point.
                            if (!includeGold)
                                return Container;
                            valueData = System.Convert.ToInt32(value);
                        }
                        else
                        {
                            valueData = System.Convert.ToInt32(value);
                        }
                        // The sprite name is looked up through the localized table using the
                        // upper-cased type name.
                        string _spriteName = "UIImage.resourceName.ENUM_REWARDTYPE_"+_RewardTypeStr.ToUpper();
                        string _spriteName_ml = Datatable.Inst.GetML(_spriteName);
                        RewardDirectionIconInfo rewardSprite = new RewardDirectionIconInfo(
                                new SpriteName(_spriteName_ml), 
                                valueData
                            );
                    Container.Add(rewardSprite);
                }
                    break;
                case RewardType.material:
                    {    
                        System.Collections.IDictionary Items = value as System.Collections.IDictionary;            
            
                        foreach ( string key in Items.Keys )
                        {
                            int _itemID = int.Parse(key);
                            _Datatable.ItemMaterial ItemData;                
                            if (Datatable.Inst.dtItemMaterial.TryGetValue(_itemID, out ItemData))
                            {
                                RewardDirectionIconInfo rewardSprite = new RewardDirectionIconInfo(
                                    new SpriteName(ItemData.thumbnail), 
                                    System.Convert.ToInt32(Items[key])
                                );
                                Container.Add(rewardSprite);
                            }
                        }
                    }
                    break;
                case RewardType.recipe:
                    {
                        System.Collections.IDictionary Items = value as System.Collections.IDictionary;
                        foreach (string key in Items.Keys)
                        {
                            int _itemID = int.Parse(key);
                            _Datatable.ItemRecipe ItemData;
                            if (Datatable.Inst.dtItemRecipe.TryGetValue(_itemID, out ItemData))
                                {
                                    RewardDirectionIconInfo rewardSprite = new RewardDirectionIconInfo(
                                        new SpriteName(ItemData.thumbnail), 
                                        System.Convert.ToInt32(Items[key])
                                    );
                                    Container.Add(rewardSprite);
                                }
                        }
                    }
                    break;
                case RewardType.fellow:
                    {
                        System.Collections.IDictionary Items = value as System.Collections.IDictionary;
                        foreach (string key in Items.Keys)
                        {
                            int _charID = int.Parse(key);

                            // Every owned unit with this character id is recorded as new, not only
                            // the one just granted.
                            foreach (var item in LDHandler.Inst.m_PlayUser.Units.Values)
                            {
                                if (item.CharacterInformation.dtCharacterId == _charID)
                                {
                                    GameDataManager.inst.newFellowList.Add(item.unitId);
                                }
                            }

                            _Datatable.Character CharData;
                            // Entries whose id is missing from the datatable are silently skipped,
                            // here and in the other item cases.
                            if (Datatable.Inst.dtCharacter.TryGetValue(_charID, out CharData))
                            {
                                RewardDirectionIconInfo rewardSprite = new RewardDirectionIconInfo(
                                    new SpriteName(CharData.FindDefaultSkinData().thumbnail),
                                    System.Convert.ToInt32(Items[key])
                                );
                                Container.Add(rewardSprite);
                            }

                        }
                    }
                    break;
                default:
                    {
                        Debug.LogError("None Process..RewardType : " + rewardType  + "  string : " + _RewardTypeStr);
                    }
                    break;
            }
        }      

        return Container;
    }


    private List<RewardDirectionIconInfo> GetItemSprites(System.Collections.IDictionary _items, bool includeGold)
    {
        List<RewardDirectionIconInfo> Items = new List<RewardDirectionIconInfo>();
        
        // Icon order follows the dictionary's key enumeration order.
        foreach (string key in _items.Keys)
        {
            string _RewardTypeStr = key;
            object value = _items[key];
           
            List<RewardDirectionIconInfo> tempItems = GetItemSprite(_RewardTypeStr, value, includeGold);                
            if( tempItems != null && tempItems.Count > 0 )
                Items.AddRange(tempItems);
        }

        return Items;
    }

}
