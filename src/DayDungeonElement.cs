/*
 * Builds one difficulty card of the weekly dungeon screen. Init picks the dungeon id, background
 * and lock text for the given difficulty from the weekly row. It adds a reward row for each of the
 * three reward slots that has a positive star count, then looks up the dungeon row to show its
 * boss, cost, name and description. The card is locked when the caller asks, or, for normal and
 * hard, when the previous difficulty is not fully cleared. The listener added in Start hands the
 * stored dungeon id to the callbacks gathered by Init.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using AL;
using static _Datatable;

public class DayDungeonElement : MonoBehaviour
{
#pragma warning disable 0649
    [SerializeField] private Image m_BgImage;
    [SerializeField] private RenderTargetImage m_RenderTargetImage;
    [SerializeField] private Button m_DungeonButton;
    [SerializeField] private RectTransform m_RewardLayoutGroup;
    [SerializeField] private Transform m_Lock;
    [SerializeField] private Text m_LockText;
    [SerializeField] private Text m_DiffiticultText;
    [SerializeField] private Text m_DungeonDesc;
    [SerializeField] private Text m_CostText;
#pragma warning restore 0649
    /// <summary>
    /// Callbacks are combined with +=, so calling Init twice on one card makes a click invoke both
    /// callbacks.
    /// </summary>
    private Action<int> m_OnClickGoDungeonButton;

    /// <summary>
    /// Stays 0 when the difficulty matches none of the switch cases, so the dungeon lookup and the
    /// click then both use id 0.
    /// </summary>
    private int m_DugeonID;

    private void Start()
    {
        // Clearing script-added listeners first keeps OnGoDungeonBtn from being attached more than
        // once.
        m_DungeonButton.onClick.RemoveAllListeners();
        m_DungeonButton.onClick.AddListener(OnGoDungeonBtn);
    }

    public void Init(WeeklyDungeon weeklyDungeonData, DungeonDiffticult _diffitCult, bool bLock, Action<int> _onClickDungeonButton)
    {
        var strBG = string.Empty;
        m_OnClickGoDungeonButton += _onClickDungeonButton;

        switch (_diffitCult)
        {
            case DungeonDiffticult.easy:
                m_DugeonID = weeklyDungeonData.easyDungeonId;
                strBG = weeklyDungeonData.easyBG;
                m_LockText.text = weeklyDungeonData.easyLockDesc;
                break;
            case DungeonDiffticult.normal:
                m_DugeonID = weeklyDungeonData.normalDungeonId;
                strBG = weeklyDungeonData.normalBG;
                m_LockText.text = weeklyDungeonData.normalLockDesc;
                break;
            case DungeonDiffticult.hard:
                m_DugeonID = weeklyDungeonData.hardDungeonId;
                strBG = weeklyDungeonData.hardBG;
                m_LockText.text = weeklyDungeonData.hardLockDesc;
                break;
        }

        // The three fixed slots map to the _0, _1 and _2 fields of the chosen difficulty.
        for (var rewardIdx = 0; rewardIdx < 3; rewardIdx++)
        {
            var star = 0;
            var rewardDesc = string.Empty;
            if (rewardIdx == 0)
            {
                switch (_diffitCult)
                {
                    case DungeonDiffticult.easy:
                        star = weeklyDungeonData.easyRewardStar_0;
                        rewardDesc = weeklyDungeonData.easyRewardDesc_0;
                        break;
                    case DungeonDiffticult.normal:
                        star = weeklyDungeonData.normalRewardStar_0;
                        rewardDesc = weeklyDungeonData.normalRewardDesc_0;
                        break;
                    case DungeonDiffticult.hard:
                        star = weeklyDungeonData.hardRewardStar_0;
                        rewardDesc = weeklyDungeonData.hardRewardDesc_0;
                        break;
                }
            }
            else if (rewardIdx == 1)
            {
                switch (_diffitCult)
                {
                    case DungeonDiffticult.easy:
                        star = weeklyDungeonData.easyRewardStar_1;
                        rewardDesc = weeklyDungeonData.easyRewardDesc_1;
                        break;
                    case DungeonDiffticult.normal:
                        star = weeklyDungeonData.normalRewardStar_1;
                        rewardDesc = weeklyDungeonData.normalRewardDesc_1;
                        break;
                    case DungeonDiffticult.hard:
                        star = weeklyDungeonData.hardRewardStar_1;
                        rewardDesc = weeklyDungeonData.hardRewardDesc_1;
                        break;
                }
            }
            else if (rewardIdx == 2)
            {
                switch (_diffitCult)
                {
                    case DungeonDiffticult.easy:
                        star = weeklyDungeonData.easyRewardStar_2;
                        rewardDesc = weeklyDungeonData.easyRewardDesc_2;
                        break;
                    case DungeonDiffticult.normal:
                        star = weeklyDungeonData.normalRewardStar_2;
                        rewardDesc = weeklyDungeonData.normalRewardDesc_2;
                        break;
                    case DungeonDiffticult.hard:
                        star = weeklyDungeonData.hardRewardStar_2;
                        rewardDesc = weeklyDungeonData.hardRewardDesc_2;
                        break;
                }
            }

            // A star count of zero or less marks an unused slot, so no row is created; for
            // example, stars 2, 0, 1 produce two reward rows.
            if (star > 0)
            {
                var rewardObj = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.UIDungeon, "DayDungeonRewardElement"));
                var rewardInfo = rewardObj.GetOrAddComponent<DayDungeonRewardElement>();
                rewardInfo.Init(star, rewardDesc);
                m_RewardLayoutGroup.AddChild(rewardObj);
            }
        }

        // Atlas and sprite names are both derived from the one background string chosen above.
        m_BgImage.sprite = SceneLogicInfo.current.GetSprite(strBG.GetAtlasName(), strBG.GetSpriteName());

        // If the id has no dungeon row, the boss, cost and texts keep their previous values, and
        // the previous-difficulty lock rule is not applied.
        if (Datatable.Inst.dtDungeon.TryGetValue(m_DugeonID, out var dungeonData))
        {
            var characterInfo = Singleton<ObjectFactory>.Instance.CreateDefaultCharacterInfo(dungeonData.bossCharacterId, 1);
            var characterSpine = Singleton<ObjectFactory>.Instance.CreateSpineActor<SpineActor>(characterInfo);
            m_CostText.text = dungeonData.enterCost.ToString();
            characterSpine.zPositionUpdate = false;
            characterSpine.PlayAni(characterInfo.FindAniClipName(Strings.AniType.idle), true, true);
            m_RenderTargetImage.SetTarget(characterSpine.gameObject, 220f, 0, -110);
            m_DiffiticultText.text = dungeonData.name;
            m_DungeonDesc.text = dungeonData.desc;

            // This is the unlock chain: normal needs easy all cleared, and hard needs normal. The
            // flag is only ever raised here, so a lock passed in by the caller always stands.
            if (_diffitCult == DungeonDiffticult.normal)
            {
                if (!LDHandler.Inst.m_PlayUser.IsAllClear(DungeonDiffticult.easy))
                {
                    bLock = true;
                }
            }
            else if (_diffitCult == DungeonDiffticult.hard)
            {
                if (!LDHandler.Inst.m_PlayUser.IsAllClear(DungeonDiffticult.normal))
                {
                    bLock = true;
                }
            }
        }

        m_Lock.gameObject.SetActive(bLock);
    }

    public void OnGoDungeonBtn()
    {
        // With no callback registered, a click does nothing.
        m_OnClickGoDungeonButton?.Invoke(m_DugeonID);
    }
}
