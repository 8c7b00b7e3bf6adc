/*
 * Plays the result title sequence. Awake centres the object and hides it. StartShow activates it
 * and runs a coroutine that spawns a background effect, waits, and then picks a title prefab and
 * sound from the clear type. For "clear" or "success", it also schedules sparkle and firework
 * particles under the title through LeanTween calls tied to this object, and OnDisable cancels
 * those calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


public class ResultHead : MonoBehaviour
{
	string m_ClearType;
    RectTransform m_Trans;
    Vector3 m_SavePos;
	// Use this for initialization
	void Awake ()
    {
        m_Trans = transform as RectTransform;
        m_SavePos = m_Trans.anchoredPosition3D;
        m_Trans.SetAnchoredPosXY(0.0f, 0.0f);
        m_Trans.gameObject.SetActive(false);
	}

    void OnDisable()
    {
        LeanTween.cancel(gameObject);
    }

	public Coroutine StartShow(string _clearType)
    {
        gameObject.SetActive(true);

		return StartCoroutine(StartShowRoutine(_clearType));
	}

	IEnumerator StartShowRoutine(string _clearType)
    {

		//이펙트 배경 탄생
		GameObject effect = Singleton<ObjectFactory>.Instance.CreateGameObject (Strings.GetResourcePath (Strings.Path.UIReward, "ui_reward_clear01_1"));
		transform.AddChild (effect);

		yield return new WaitForSeconds (0.35f);

		GameObject title = null;
		//클리어와 실패에 따른 타이틀 등장
		if (_clearType.Equals("clear"))
		{
            Sounds.se_ui_resultClear();

            title = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.Battle, "RewardClear"));
        } else if (_clearType.Equals("success"))
        {
            Sounds.se_ui_resultClear();

            title = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.Battle, "RewardSuccess"));
        }
        else if (_clearType.Equals("fail"))
        {
            Sounds.se_ui_resultFail();

            title = Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath(Strings.Path.Battle, "RewardFail"));
        }
        
        if (_clearType.Equals("clear") || _clearType.Equals("success"))
        {
			List<float> delayTimes = new List<float>();
			// Integer Random.Range excludes the maximum, so the count is between 5 and 9.
			var tempCount = UnityEngine.Random.Range (5, 10);
			for (int i = 0; i < tempCount; i++)
			{
				delayTimes.Add(UnityEngine.Random.Range(0.5f, 1.5f));
			}

			LeanTween.delayedCall (gameObject, 0.5f, ()=>{
				GameObject particle = Singleton<ObjectFactory>.Instance.CreateGameObject (Strings.GetResourcePath (Strings.Path.UIReward, "ui_reward_clear01_3"));
				title.AddChild (particle);
			});

			int index = 0;
			//불꽃놀이 이펙트들
			LeanTween.delayedCall (gameObject, delayTimes[index], ()=> {
				GameObject particle = Singleton<ObjectFactory>.Instance.CreateGameObject (Strings.GetResourcePath (Strings.Path.UIReward, "ui_reward_clear01_2"));
				title.AddChild(particle);
				Sounds.se_ui_firework();
				index++;
			}).setRepeat(tempCount);
		}
        // The title is added after the calls are scheduled; the callbacks reach it later through
        // the captured variable.
        transform.AddChild(title);

        // The Coroutine returned by StartShow finishes after this wait.
        yield return new WaitForSeconds(1.0f);
    }
}
