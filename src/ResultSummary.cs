/*
 * Shows the player's end-of-battle summary. Init must run first: it zeroes the gold and experience
 * labels, enlarges and hides the rank stamp, and writes the new experience, level and energy from
 * userInfo into the play user. It also sets the gauge to the old level's progress. Show then runs
 * a coroutine that animates the gauge and counters, waits for those tweens, and stamps the rank
 * image chosen from currentGrade.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;


public class ResultSummary : MonoSingle<ResultSummary>
{
	public Image m_RankImage;//랭크 이펙트들

    public Text m_PlayerNameText;
    public Text m_PlayerLevelText;
	public Text m_GetGoldText;
	public Text m_GetExpText;
    public Slider m_PlayerExpGauge;

	[SerializeField]
	Sprite[] m_RankImages;
	
	public void Init (IDictionary resultDic)
    {
		var User = LDHandler.Inst.m_PlayUser;

        if (m_GetGoldText != null)
        {
            m_GetGoldText.text = string.Format("+{0}", 0);
        }

        if (m_GetExpText != null)
        {
            m_GetExpText.text = string.Format("+{0}", 0);
        }

        // Starts the stamp three times larger and invisible; StartShowRoutine scales it back to
        // one and fades it in.
        m_RankImage.transform.localScale *= 3.0f;
        m_RankImage.transform.parent.GetOrAddComponent<CanvasGroup>().alpha = 0.0f;

		IDictionary UserExpDic = (IDictionary)resultDic["userInfo"];
		var userOldExp = System.Convert.ToInt32(UserExpDic ["oldExp"]);
		var userNewExp = System.Convert.ToInt32(UserExpDic ["newExp"]);
		var oldLevel = System.Convert.ToInt32(UserExpDic ["oldLevel"]);
		var newLevel = System.Convert.ToInt32(UserExpDic ["newLevel"]);
		var newEnergy = System.Convert.ToInt32(UserExpDic ["newEnergy"]);

		//결과에서 받아온 exp로 유저 정보들 업데이트
		User.totalExp = userNewExp;
		User.level = newLevel;
		User.Energy = newEnergy;

		if (m_PlayerNameText != null)
        {
            m_PlayerNameText.text = LDHandler.Inst.m_PlayUser.nickname;
        }

        if (m_PlayerLevelText != null)
        {
            m_PlayerLevelText.text = newLevel.ToString();
        }

        // Progress within the old level: with oldExp 1200, a level total of 1000 and a level size
        // of 500, the gauge starts at 0.4.
        int nLevelTargetExp = userOldExp - Datatable.Inst.dtPlayerEXP.GetTotalExp(oldLevel);
        m_PlayerExpGauge.value = ((float)nLevelTargetExp / (float)Datatable.Inst.dtPlayerEXP.GetMaxExpByLevel(oldLevel));
	}
	
	public Coroutine Show(IDictionary resultDic)
    {
		return StartCoroutine (StartShowRoutine(resultDic));
	}

	IEnumerator StartShowRoutine(IDictionary resultDic)
    {

        // Get 관련 정보..
        IDictionary rewardDic = (IDictionary)resultDic["rewards"];
		var getGold = 0;
		if (rewardDic != null) {
			if (rewardDic.Contains ("box")) {
			}
			// Gold is counted only from items under "bag".
			if (rewardDic.Contains ("bag")) {
				IDictionary BagItems = (IDictionary)rewardDic ["bag"];
				getGold += GameExtendsMethod.GetRewardGoldCount (BagItems);
			}
		}

		IDictionary UserExpDic = (IDictionary)resultDic["userInfo"];
		var userOldExp = System.Convert.ToInt32(UserExpDic ["oldExp"]);
		var userNewExp = System.Convert.ToInt32(UserExpDic ["newExp"]);
		var oldLevel = System.Convert.ToInt32(UserExpDic ["oldLevel"]);
		var newLevel = System.Convert.ToInt32(UserExpDic ["newLevel"]);
		var newEnergy = System.Convert.ToInt32(UserExpDic ["newEnergy"]);

		int getExp = userNewExp - userOldExp;

			int NewMaxExp = Datatable.Inst.dtPlayerEXP.GetMaxExpByLevel(newLevel);
			int TargetExp = userNewExp - Datatable.Inst.dtPlayerEXP.GetTotalExp(newLevel);
		if (oldLevel != newLevel) {
			// The duration equals the distance to full, so the gauge fills at one whole bar per
			// second; from 0.4 it takes 0.6 seconds.
			float time = 1.0f - m_PlayerExpGauge.value;
			LeanTween.value (gameObject, m_PlayerExpGauge.value, 1.0f, time).setOnUpdate ((float x) => {
				m_PlayerExpGauge.value = x;
			}).setOnComplete (() => {
				//레벨 상승 파티클 효과
				GameObject go = Singleton<ObjectFactory>.Instance.CreateGameObject (Strings.GetResourcePath (Strings.Path.Battle, "LevelUp"));
                GameDataManager.inst.isNewPostal = true;
				BoardUI.mThis.transform.AddChild (go);
				// The refill to the new level's progress also uses its own value as the duration,
				// keeping the same rate.
				float value = (float)TargetExp / (float)NewMaxExp;

				LeanTween.value (gameObject, 0f, value, value).setOnUpdate ((float x) => {
					m_PlayerExpGauge.value = x;
				});
			});
		} else {
			float targetRate = (float)TargetExp / (float)NewMaxExp;

			// The same rate applies without a level change: going from 0.4 to 0.7 takes 0.3
			// seconds.
			LeanTween.value (gameObject, m_PlayerExpGauge.value, targetRate, targetRate - m_PlayerExpGauge.value).setOnUpdate ((float x) => {
				m_PlayerExpGauge.value = x;
			});
		}

		LeanTween.value (gameObject, 0f, (float)getExp, 1.0f).setOnUpdate ((float x) => {
			if (m_GetExpText != null)
            {
				m_GetExpText.text = string.Format("+{0}", (int)x);
			}
		});

		LeanTween.value (gameObject, 0f, getGold, 1.0f).setOnUpdate ((float x) => {
			if (m_GetGoldText != null)
            {
				m_GetGoldText.text = string.Format("+{0}", (int)x);
			}
		});

		// Waits for every tween on this object, including the counters that run for a full second.
		while (LeanTween.isTweening(gameObject))
        {
            yield return null;
        }

		SimulationDungeon.RANK_TYPE rank = GameExtendsMethod.ToDungeonRank(resultDic["currentGrade"].ToString());
		// Rank values start at one, so rank 1 uses the first sprite.
		m_RankImage.sprite = m_RankImages[(int)rank-1];

		//점수 표시에 따른 처리
		LeanTween.value (gameObject, 0f, 1f, 0.2f).setOnUpdate ((float x) => {
			m_RankImage.transform.parent.GetComponent<CanvasGroup>().alpha = x;
		});
		Sounds.se_ui_stamp();
		LeanTween.scale (m_RankImage.gameObject, Vector3.one, 0.5f);
		// Waits on the 0.5 second scale; the 0.2 second fade on this object has ended by then.
		while(LeanTween.isTweening(m_RankImage.gameObject))
        {
            yield return null;
        }
	}

	public Sprite GetRankImage(SimulationDungeon.RANK_TYPE rank)
    {
		return m_RankImages[(int)rank-1];
	}

}
