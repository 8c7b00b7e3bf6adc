/*
 * Keeps a combat actor's health bar over the actor on screen. It shows the actor's level and an
 * animated HP gauge, hides the bar's contents on death and restores them on resurrection. Init
 * must run first: it stores the member data, subscribes to the HP, death and resurrection events,
 * and parents the bar, and OnDestroy removes those subscriptions. Buff icons are tracked in a
 * dictionary keyed by buff id and in a list that is re-sorted and regrouped into rows of five
 * after every add or remove.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class HPBar : MonoBehaviour
{
    /// <summary>
    /// Links a buff's table row to the icon created for it; the same instance is held in both
    /// m_IconData and m_IconList.
    /// </summary>
    public class BuffIconPairData
    {
        public _Datatable.BuffList m_dtData = null;
        public GameObject m_Icon = null;

    }

    [SerializeField]
    private Text levelText;

    [SerializeField]
    private GaugeBar hpGaugeBar;

    [SerializeField]
    private GameObject childObject;
    [SerializeField]
    private VerticalLayoutGroup m_BuffGroupList = null;

    [SerializeField]
    private GameObject m_HpbarBuffIconLineSource = null;

    [SerializeField]
    private GameObject m_BuffIconSource = null;

    /// <summary>
    /// The dictionary serves duplicate checks and removal by buff id, and the list serves ordering.
    /// AddBuffList and RemoveBuffList update both together so they hold the same entries.
    /// </summary>
    private Dictionary<int, BuffIconPairData> m_IconData = new Dictionary<int, BuffIconPairData>();
    private List<BuffIconPairData> m_IconList = new List<BuffIconPairData>();
    private List<GameObject> m_BuffIconLineList = new List<GameObject>();

    private LDMember _ldMember = null;

    /// <summary>
    /// Unparents every icon before a rebuild. Destroying a GameObject also destroys its children,
    /// so without this step the icons would be destroyed along with the old rows.
    /// </summary>
    public void DetachIconAll()
    {
        foreach (var i in m_IconList)
        {
            if (i == null)
                continue;
            if (i.m_Icon != null)
            {
                i.m_Icon.transform.SetParent(null);
            }
        }
    }

    /// <summary>
    /// Orders icons by battleThumbGroup ascending, then by buffId ascending, so the layout does not
    /// depend on the order in which buffs arrived.
    /// </summary>
    void SortIconList()
    {
        m_IconList.Sort(
            (left, right) =>
            {
                if (left.m_dtData.battleThumbGroup < right.m_dtData.battleThumbGroup)
                    return -1;
                else if (left.m_dtData.battleThumbGroup > right.m_dtData.battleThumbGroup)
                    return 1;
                else
                {
                    if (left.m_dtData.battleThumbGroup == right.m_dtData.battleThumbGroup)
                    {
                        if (left.m_dtData.buffId < right.m_dtData.buffId)
                            return -1;
                        else if (left.m_dtData.buffId > right.m_dtData.buffId)
                            return 1;
                    }
                    return 0;
                }
            }
            );
    }

    /// <summary>
    /// Destroys the previous rows and rebuilds them from the sorted list in groups of five. It
    /// walks from the end of the list, so the first row created holds the remainder.
    /// </summary>
    void ReBuildIconGroup()
    {
        foreach (var i in m_BuffIconLineList)
        {
            i.transform.SetParent(null);
            GameObject.Destroy(i);
        }
        m_BuffIconLineList.Clear();

        if (m_IconList.Count <= 0)
            return;

        // With 12 icons, n is 2, so the first row gets indices 10–11, the next gets 5–9 and the
        // last gets 0–4; start then reaches -5 and the loop stops. With 10 icons, n becomes 5,
        // giving rows 5–9 and 0–4.
        int cnt = m_IconList.Count;
        int n = cnt % 5;            //나머지값
        if (n == 0)
        {
            n = 5;
        }
        int start = m_IconList.Count - n;                   //나머지 값 만큼 빼준것이 시작값
        int pos = m_IconList.Count;                         // 5개씩 끊어서 넣어줌 : end
        while (start >= 0)
        {
            GameObject newGameObject = GameObject.Instantiate<GameObject>(m_HpbarBuffIconLineSource);
            m_BuffGroupList.AddChild(newGameObject);
            for (int i = start; i < pos; ++i)
            {
                BuffIconPairData i2 = m_IconList[i];
                newGameObject.AddChild(i2.m_Icon);
            }
            start -= 5;
            pos = start + 5;
        }
    }

    /// <summary>
    /// Does nothing if the buff id is already shown or the buff has no battleThumb. Such buffs get
    /// no icon and are not tracked for removal.
    /// </summary>
    public void AddBuffList(_Datatable.BuffList _data)
    {
        if (m_IconData.ContainsKey(_data.buffId) == false == true)
        {
            if (string.IsNullOrEmpty(_data.battleThumb) == false)
            {
                string atlas = _data.battleThumb.GetAtlasName();
                string sprite = _data.battleThumb.GetSpriteName();


                GameObject buffIcon = GameObject.Instantiate<GameObject>(m_BuffIconSource);
                buffIcon.GetComponent<Image>().sprite = SceneLogicInfo.current.GetSprite(atlas, sprite);

                BuffIconPairData pairData = new BuffIconPairData();
                pairData.m_dtData = _data;
                pairData.m_Icon = buffIcon;

                m_IconData.Add(_data.buffId, pairData);
                m_IconList.Add(pairData);

                //새로운 Group List 생성해서 넣어준다.
                DetachIconAll();
                SortIconList();
                ReBuildIconGroup();
            }

        }
    }
    /// <summary>
    /// Ignores buffs that have no tracked icon. Otherwise it destroys the icon, drops it from both
    /// collections and lays out the remaining icons again.
    /// </summary>
    public void RemoveBuffList(_Datatable.BuffList _data)
    {
        if (m_IconData.ContainsKey(_data.buffId) == true)
        {
            BuffIconPairData val = m_IconData[_data.buffId];
            m_IconList.Remove(val);
            GameObject.Destroy(val.m_Icon);
            m_IconData.Remove(_data.buffId);

            DetachIconAll();
            SortIconList();
            ReBuildIconGroup();

        }
    }
    public void Init(CombatActor charActor, GameObject parentGameObject)
    {
        _ldMember = charActor.m_MemberData;
        if (charActor == null)
            return;

        if (charActor.m_MemberData.isLive == true)
            SetRessurection();
        else
            SetDead();
        SetPosition();

        hpGaugeBar.SetGauge(_ldMember.CurrentHp, _ldMember.MaxHp);
        levelText.text = charActor.m_MemberData.Level.ToString();

        parentGameObject.AddChild(transform);
        // Sibling order sets draw order, so other UI under the same parent draws over the bar.
        transform.SetAsFirstSibling();

        charActor.m_MemberData.OnChangeHP += SetHPValues;
        charActor.OnDead += SetDead;
        charActor.OnRessurection += SetRessurection;

        charActor.HpBar = this;
        SetPosition();
    }

    private void Update()
    {
        SetPosition();
    }

    void OnDestroy()
    {
        if (_ldMember == null)
            return;

        _ldMember.OnChangeHP -= SetHPValues;

        if (_ldMember.m_MemberActor == null)
            return;

        _ldMember.m_MemberActor.OnDead -= SetDead;
        _ldMember.m_MemberActor.OnRessurection -= SetRessurection;
    }

    /// <summary>
    /// Projects the actor's "hpbar" node to screen space with the actor camera, then back into
    /// world space with the UI camera, and sets z to 0. Without a BattleLogic instance, the bar is
    /// placed at the origin.
    /// </summary>
    private void SetPosition()
    {
        Vector2 viewPos = Vector2.zero;
        if (BattleLogic.mThis != null)
        {
            viewPos = BattleLogic.mThis.actorCamera.WorldToScreenPoint(_ldMember.m_MemberActor.CurrnetSnapShot.FindNode("hpbar").transform.position);
            viewPos = BattleLogic.mThis.uiCamera.ScreenToWorldPoint(viewPos);
        }
        transform.position = new Vector3(viewPos.x, viewPos.y, 0);
    }

    /// <summary>
    /// Tweens the gauge from the old HP to the new HP over 0.1 seconds, truncating each step to an
    /// int.
    /// </summary>
    private void SetHPValues(int _old, int _new, int _max)
    {
        LeanTween.value(gameObject, (float)_old, (float)_new, 0.1f)
            .setOnUpdateRatio((float arg1, float arg2) =>
            {
                hpGaugeBar.SetGauge((int)arg1, _max);
            })
            ;
    }

    private void SetDead()
    {
        childObject.gameObject.SetActive(false);
    }

    /// <summary>
    /// Reactivates the contents, sets the gauge to the current HP and then animates it up from 0
    /// over 0.1 seconds. It also refreshes the level text.
    /// </summary>
    private void SetRessurection()
    {
        childObject.gameObject.SetActive(true);
        hpGaugeBar.SetGauge(_ldMember.CurrentHp, _ldMember.MaxHp);
        LeanTween.value(gameObject, 0, (float)_ldMember.CurrentHp, 0.1f)
            .setOnUpdateRatio((float arg1, float arg2) =>
            {
                hpGaugeBar.SetGauge((int)arg1, _ldMember.MaxHp);
            })
            ;

        levelText.text = _ldMember.Level.ToString();
    }
}
