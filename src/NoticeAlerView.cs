/*
 * Shows a colored notice that fades in over 1 s, stays for 3 s and fades out over 1 s. Each
 * message is recorded with its time in GameDataManager's notice log.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class NoticeAlertView : MonoBehaviour 
{
	[SerializeField]
	private Text noticeText;

	public void ShowNotice(string message, Color color)
	{
		noticeText.text = message;
		noticeText.color = color;
		GameDataManager.inst.m_NoticeLogs.Add(new NoticeAlertInfo(message));
		LeanTween.value(noticeText.gameObject, 0, 1.0f, 1.0f)
			.setOnUpdate((rate) =>
			{
				// Alpha is set on the CanvasRenderer, which leaves the color's own alpha
				// unchanged.
				noticeText.canvasRenderer.SetAlpha(rate);
			}).setOnComplete(() => 
				{
					LeanTween.value(noticeText.gameObject, 1.0f, 0.0f, 1.0f)
						.setOnUpdate((rate) =>
						{
							noticeText.canvasRenderer.SetAlpha(rate);
						}).setDelay(3.0f).setOnComplete(() => {
						Debug.LogWarning(GameDataManager.inst.m_NoticeLogs[0].time);
					});
				});
	}
}

public class NoticeAlertInfo
{
	public string time;
	public string msg;
	public NoticeAlertInfo(string _msg)
	{
		DateTime now = DateTime.Now;
		// Zero-padded 24-hour clock: 9:05:07 becomes "09:05:07".
		time = string.Format("{0:D2}:{1:D2}:{2:D2}", now.Hour, now.Minute, now.Second);
		msg = _msg;
	}
}
