/*
 * Counts down the PVP battle limit and shows it as mm:ss. StartTimer runs a coroutine that ticks
 * by scaled delta time and switches into burst mode once, when the remaining time reaches the
 * burst threshold. It then keeps counting down to zero, and isTimeOut reads the whole-second value
 * that SetTime stores.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// PVP用タイマー
/// </summary>
public class PvpTimer : MonoSingle<PvpTimer>
{
	public Text m_TimeText;
	public Image m_ClockImage;
	public Color m_NormalColor;
	public Color m_BurstModeColor;

	private bool m_isBurstMode = false;
	public bool isBurstMode { get { return m_isBurstMode; } }

	/// <summary>
	/// Only SetTime writes m_RemainSecs, so this stays at its initial value until Start or the
	/// coroutine calls SetTime.
	/// </summary>
	public bool isTimeOut { get { return m_RemainSecs <= 0; } }
	private int m_RemainSecs = 60;

	void Start() {
		if (MonoSingle<BattleLogic>.mThis != null &&
		    MonoSingle<BattleLogic>.mThis.isPvpBattle ()) {

			SetTime(GameSetting.Inst.PVPBattleLimitTimeSec);

		} else {
			gameObject.SetActive(false);
		}
	}

	// タイマー更新コルーチンを開始
	public void StartTimer()
	{
		StartCoroutine(UpdateTimer(GameSetting.Inst.PVPBattleLimitTimeSec));
	}

	// タイマーを停止
	public void StopTimer()
	{
		StopAllCoroutines();
	}

	// タイマー用コルーチン（制限時間は引数から設定）
	private IEnumerator UpdateTimer(float _remainTime)
	{
		// BURST MODE前
		while (_remainTime > GameSetting.Inst.PVPBattleBurstTimeSec)
		{
			yield return null;
			_remainTime -= Time.deltaTime;
			SetTime(_remainTime);
		}

		// This is reached on the first frame if the limit is already at or below the burst
		// threshold.
		SetBurstMode();

		// BURST MODE後
		while (_remainTime > 0)
		{
			yield return null;
			_remainTime -= Time.deltaTime;
			SetTime(_remainTime);
		}
	}

	private void SetBurstMode() {

		m_isBurstMode = true;

		// バーストモード演出
		Sounds.se_ui_pvp_burstmode ();
		Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath (Strings.Path.UIPvp, "PVP_burstwind01"));
		Singleton<ObjectFactory>.Instance.CreateGameObject(Strings.GetResourcePath (Strings.Path.UIPvp, "PVP_burstmode"));

		// 文字を赤にする
		LeanTween.value(gameObject, m_NormalColor, m_BurstModeColor, 0.3f).setOnUpdate((Color col)=>{
			m_TimeText.color = col;
		});
	}

	// 時間を設定
	private void SetTime(float _secs)
	{
		if (_secs < 0)
		{
			_secs = 0;
		}

		// Rounding up keeps the display at 00:01 until time fully runs out; for example, 61.5s
		// becomes 62 and shows 01:02.
		m_RemainSecs = Mathf.CeilToInt(_secs);
		int min = m_RemainSecs / 60;
		float sec = m_RemainSecs % 60;

		m_TimeText.text = string.Format("{0:00}:{1:00}", min, sec);
	}
}
