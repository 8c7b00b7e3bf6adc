/*
 * Shows a popup presenting a newly gained unit. SetData looks up the unit, fills the job,
 * attribute and attack type icons and texts, creates the character's spine actor on the UIEffect
 * layer, turns the popup on and starts a background image spinning forever; after delayTime
 * seconds the info panel appears and the actor plays its victory clip followed by a looping idle.
 * Hide removes the unit from GameDataManager's new fellow list, returns the character to the
 * cache, cancels tweens on this object, destroys the actor and then calls the end callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class NewFellowAnimation : PopupUI {
    int _id;

    /// <summary>
    /// 캐릭터 배역
    /// </summary>
    [SerializeField]
    GameObject actorPosition;

    /// <summary>
    /// 캐릭터 정보(잡, 이름, 설명..)
    /// </summary>
    [SerializeField]
    GameObject charInfoObject;

    [SerializeField]
    Image backEffectImage;

    [SerializeField]
    Image jobIconImage;

    [SerializeField]
    Image attrIconImage;

    [SerializeField]
    Image typeIconImage;

    [SerializeField]
    Text jobNameText;

    [SerializeField]
    Text charNameText;

    [SerializeField]
    Text jobInfoText;

    DormActor _actor;
    Action _endCB;
    LDHandler.CharacterInfo _charInfo;
    float delayTime = 1.5f;
    Vector2 scaleValue = new Vector2(1.2f, 1.2f);

    public void SetData(int id, ISceneLogic scene, Action endCB)
    {
        _id = id;
        _endCB = endCB;

        // An unknown unit id returns before the popup is turned on; the id and end callback are
        // already stored.
        if (LDHandler.Inst.m_PlayUser.Units.ContainsKey(_id) == false)
        {
            Debug.LogWarning("No Contain Unit Id!");
            return;
        }

        // The info panel stays hidden until the delayed call below.
        charInfoObject.SetActive(false);
        _charInfo = LDHandler.Inst.m_PlayUser.Units[_id].CharacterInformation;

        _Datatable.Job jobInfo = _charInfo.MyJob.dtJob;

        string iconName = jobInfo.thumbnail;
        jobIconImage.sprite = scene.GetSprite(GameExtendsMethod.GetAtlasName(iconName), GameExtendsMethod.GetSpriteName(iconName));

        iconName = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, Strings.Prefix.enumAttr + ((Attr)jobInfo.attrId).ToString().ToUpper());
        attrIconImage.sprite = scene.GetSprite(GameExtendsMethod.GetAtlasName(iconName), GameExtendsMethod.GetSpriteName(iconName));

        iconName = TableExtendsMethods.GetML(Datatable.Inst.dtUIImage, Strings.Prefix.enumAttackType + ((AttackType)jobInfo.typeId).ToString().ToUpper());
        typeIconImage.sprite = scene.GetSprite(GameExtendsMethod.GetAtlasName(iconName), GameExtendsMethod.GetSpriteName(iconName));
        jobNameText.text = jobInfo.jobName;

        jobInfoText.text = jobInfo.jobDesc;

        charNameText.text = _charInfo.UnitName;

        _actor = Singleton<CharacterCache>.Instance.CreateSpineActor<DormActor>(LDHandler.Inst.m_PlayUser, _charInfo);
        _actor.zPositionUpdate = false;
        _actor.gameObject.SetLayerAll("UIEffect");
        actorPosition.transform.localScale = new Vector3(scaleValue.x, scaleValue.y, 1f);
        actorPosition.AddChild(_actor);

        gameObject.SetActive(true);

        // Starts from a random angle and tweens to one full turn beyond it over 20 seconds,
        // repeating with no end.
        float angle = UnityEngine.Random.Range(0f, 360f);
        backEffectImage.transform.Rotate(0f, 0f, angle);
        LeanTween.value(backEffectImage.gameObject, angle, angle + 360f, 20f).setOnUpdate((float obj) =>
        {
            backEffectImage.transform.rotation = Quaternion.Euler(0f, 0f, obj);
        }).setRepeat(-1);
        // After delayTime (1.5 s) the info appears, the victory clip plays once and idle is queued
        // to loop after it.
        LeanTween.delayedCall(gameObject, delayTime, () =>
        {
            charInfoObject.gameObject.SetActive(true);
            _actor.PlayAni(_charInfo.FindAniClipName(Strings.AniType.victory), false);
            _actor.AddAni(_charInfo.FindAniClipName(Strings.AniType.idle), true, 0);
        });
    }

    public void TouchCloseButton()
    {
        Hide(true);
    }

    public override void Hide(bool isFinishDisable = true, bool isDestroy = false)
    {
        // Removes this unit from the new fellow list, then recalls the character and cancels
        // tweens on this object, including the delayed reveal if it has not run yet.
        GameDataManager.inst.newFellowList.Remove(_id);
        Singleton<CharacterCache>.Instance.RecallCharacter(_charInfo);
        LeanTween.cancel(gameObject);
        // Z updating is restored before the actor's object is destroyed, the same order
        // FittingRoom uses.
        _actor.zPositionUpdate = true;
        foreach (Transform child in actorPosition.transform)
        {
            GameObject.Destroy(child.gameObject);
        }

        _actor = null;
        gameObject.SetActive(false);
        if (_endCB != null)
            _endCB();
    }
}
