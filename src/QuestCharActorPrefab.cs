/*
 * Drives one clickable NPC figure. SetData loads the NPC's table row, spawns its Spine actor in
 * idle, places and optionally mirrors it, and starts a loop that plays a random action clip at
 * random intervals. A quest icon above the NPC shows whether it has quests and whether any is
 * complete or awaiting reward. Taps play an extra action, and TouchButton opens the NPC's quest
 * list.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class QuestCharActorPrefab : Button
{
    [SerializeField]
    GameObject actorParent;

    [SerializeField]
    GameObject iconParent;

    [SerializeField]
    GameObject sleepEmotionParent;

    [SerializeField]
    GameObject relenaIdleParent;

    string _npcName;
    string _idleClip;
    SpineActor _actor;
    GameObject _questIconObject;
    bool _isHave;
    bool _isNotRecive;
    float _minTime;
    float _maxTime;

    /// <summary>
    /// Stays empty until SetData splits the table's comma-separated action names, and while it is
    /// empty PlayRandomAnimation does nothing.
    /// </summary>
    string[] _animationStrs = new string[] { };

    protected override void OnDisable()
    {
        base.OnDisable();
        // Cancels pending delayed calls tied to this object, including the one that re-shows the
        // Relena idle object.
        LeanTween.cancel(gameObject);
    }

    public void SetData(string npcName)
    {
        _npcName = npcName;
        var data = Datatable.Inst.dtNPCData[_npcName];

        if(_npcName == "Relena")
        {
            var relenaIdle = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.npcRelenaIdle01);
            relenaIdleParent.AddChild(relenaIdle);
        }

        _idleClip = data.idleAnim;
        _actor = Singleton<ObjectFactory>.Instance.CreateSpineActor<SpineActor>(data.homePrefab);
        actorParent.AddChild(_actor);
        _actor.PlayAni(_idleClip, true, true);

        // A flipped NPC gets an x scale of -1, which mirrors the actor horizontally.
        var homeFlip = data.homeFlip ? -1 : 1;
        actorParent.transform.localScale = new Vector3(homeFlip, 1, 1);
        
        transform.SetLocalPosXY(data.homePosX, data.homePosY);
        _minTime = data.actionMin;
        _maxTime = data.actionMax;

        if (string.IsNullOrEmpty(data.actionAnim) == false)
        {
            _animationStrs = data.actionAnim.Split(',');
        }

        UpdateIcon();
        StartCoroutine(this.RandomAnimation());
    }

    public void UpdateIcon()
    {
        _isHave = QuestManager.inst.npcQuestListDic.ContainsKey(_npcName);
        _isNotRecive = false;
        // One quest in complete or notreceive status is enough to pick the reward-waiting icon, so
        // the scan stops at the first match.
        if(_isHave == true)
        {
            foreach (var key in QuestManager.inst.npcQuestListDic[_npcName])
            {
                var info = LDHandler.Inst.m_PlayUser.Quests[key];
                if (info.status == (int)QuestState.complete || info.status == (int)QuestState.notreceive)
                {
                    _isNotRecive = true;
                    break;
                }
            }
        }
        // The old icon is destroyed on every call, so a fresh one built for the current state
        // replaces it.
        if(_questIconObject != null)
        {
            Destroy(_questIconObject);
            _questIconObject = null;
        }

        if(_isNotRecive == true)
        {
            _questIconObject = QuestManager.SetQuestIconActive(true, iconParent, _questIconObject, true);
            _questIconObject.SetActive(true);
        }

        else if (_isHave == true)
        {
            _questIconObject = QuestManager.SetQuestIconActive(true, iconParent, _questIconObject, false);
            _questIconObject.SetActive(true);
        }

        else if(_questIconObject != null)
        {
            _questIconObject.SetActive(false);
        }
    }

    IEnumerator RandomAnimation()
    {
        PlayRandomAnimation();
        // Random.Range on floats can return either bound, so with a min of 3 and a max of 8 the
        // next action comes 3 to 8 seconds later.
        yield return new WaitForSeconds(Random.Range(_minTime, _maxTime));
        StartCoroutine(this.RandomAnimation());
    }

    public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerDown(eventData);


        if (_actor != null)
        {
            PlayRandomAnimation();
        }
    }

    void PlayRandomAnimation()
    {
        if (_animationStrs.Length == 0)
            return;
        // The Relena idle object is hidden while an action plays and is shown again once the
        // clip's duration has passed.
        relenaIdleParent.SetActive(false);
        Random.seed = (int)System.DateTime.Now.Ticks;
        // This index needs at least one action name; the check above returns on an empty list.
        var name = _animationStrs[UnityEngine.Random.Range(0, _animationStrs.Length)];
        if (name.Contains("sleep") == true)
        {
            var sleepEmoji = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.Path.npcSleep01);
            sleepEmotionParent.AddChild(sleepEmoji);
        }
        _actor.PlayAni(name, true, true);
        // Queues the idle clip to loop right after the action ends, with zero delay.
        _actor.AddAni(_idleClip, true, 0);
        LeanTween.delayedCall(gameObject, _actor.GetAniDuration(name), () =>
        {
            relenaIdleParent.SetActive(true);
        });
    }

    public void TouchButton()
    {
        // Only NPCs with an entry in the quest list dictionary open the popup.
        if (_isHave == false)
            return;

        QuestManager.inst.ShowQuestListPopup(_npcName);
    }
}
