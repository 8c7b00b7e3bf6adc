/*
 * Shows an icon for each time event running right now, with a speech bubble describing it. Start
 * keeps the events whose date range, weekday and hour window all hold. It then lays out one button
 * per kept event from right to left. TouchButton shows the bubble above the touched button for
 * 1.5s.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;

public class TimeEventNotiPopup : MonoBehaviour
{
	[SerializeField] private Sprite goldSprite;
	[SerializeField] private Sprite expSprite;
	[SerializeField] private Image speechPopup;
	[SerializeField] private Text speechInfoText;
	
	[SerializeField] private GameObject buttonPrefab;

	private float speechPopupPositionX = 465f;
	private float positionDeltaX = 98f;

	private Vector2 buttonStartPosition = new Vector2(570f, 240f);

	private string dayPrefix = "ENUM_WEEK_";

	private List<int> _keys = new List<int>();

	void Start ()
	{
		this._keys.Clear();
		var keys = LDHandler.Inst.m_PlayUser.TimeEvents.Keys.ToList();
		for (int i = 0; i < keys.Count; i++)
		{
			var info = LDHandler.Inst.m_PlayUser.TimeEvents[keys[i]];
			var startDate = DateTime.Parse(info.localStartDate);
			var finishDate = DateTime.Parse(info.localFinishDate);
			var now = DateTime.Now;
			
			if (startDate <= now && now <= finishDate)
			{
				// 주
				int today = (int)now.DayOfWeek == 0 ? 7 : (int)now.DayOfWeek;
				if (info.week.Contains(today))
				{
					// 시간
					int startHour = info.localStartTime;
					int finishHour = info.localFinishTime;
					// The local hour is shifted into the server's hour before the check against
					// the event window.
					int finalHour = ConvertGMTDeltaHour(now.Hour);

					// A window that passes midnight, such as 22 to 3, becomes 22 to 27. Hour 23
					// stays 23 and counts, while 1 becomes 25 and counts.
					if (startHour > finishHour)
					{
						finishHour += 24;
						if (finalHour < startHour)
						{
							finalHour += 24;
						}
					}

					// The finish hour is excluded: a 10 to 12 window counts hours 10 and 11.
					if (startHour <= finalHour && finalHour < finishHour)
					{
						this._keys.Add(keys[i]);
					}
				}
			}
		}

		// 아이콘 만들기
		for (int i = 0; i < this._keys.Count; i++)
		{
			var buttonGameObject = UnityEngine.Object.Instantiate(this.buttonPrefab);
			this.AddChild(buttonGameObject);
			// Each button sits 98 to the left of the one before: x = 570, 472, 374 and so on.
			buttonGameObject.transform.SetLocalPosXY(this.buttonStartPosition.x - this.positionDeltaX * i, this.buttonStartPosition.y);

			var data = Datatable.Inst.dtEventData[LDHandler.Inst.m_PlayUser.TimeEvents[this._keys[i]].eventId];
			var sprite = data.eventType == (int)TimeEventType.goldboostexplore ? goldSprite : expSprite;
			// The label shows param as a percentage; param 0.2 gives "+20%".
			buttonGameObject.GetComponent<TimeEventButtonCell>().SetData(TouchButton, i, sprite, string.Format("+{0}%", data.param * 100));
		}
	}

	void OnDisable()
	{
		LeanTween.cancel(this.speechPopup.gameObject);
	}

	/// <summary>
	/// The shift is SeverGMTTime minus the device's local-UTC hour difference, wrapped once into 0
	/// to 23. With SeverGMTTime 9 and a device 1 hour ahead of UTC, the shift is 8, so hour 20
	/// becomes 28 and then 4.
	/// </summary>
	private int ConvertGMTDeltaHour(int hour)
	{
		var gmtDeltaHour = LDHandler.Inst.m_PlayUser.SeverGMTTime - (DateTime.Now.Hour - DateTime.UtcNow.Hour);
		var date = 0;
		date = hour + gmtDeltaHour;
		if (date < 0)
		{
			date += 24;
		}
		else if (date >= 24)
		{
			date -= 24;
		}

		return date;
	}

	public void TouchButton(int index)
	{
		// Cancels the hide timer from an earlier touch so it can't close this bubble early.
		LeanTween.cancel(this.speechPopup.gameObject);
		var info = LDHandler.Inst.m_PlayUser.TimeEvents[this._keys[index]];
		var data = Datatable.Inst.dtEventData[info.eventId];
		var startHour = info.localStartTime;
		var finishHour = info.localFinishTime;
		
		var week = new List<string>();

		foreach (var v in info.week)
		{
			// Each weekday number becomes a localized name through the ENUM_WEEK_ key of its
			// upper-case Week name.
			week.Add(Datatable.Inst.dtUIText.GetML(this.dayPrefix + ((Week)v).ToString().ToUpper()));
		}

		var weekString = string.Empty;
		for(int i = 0; i < week.Count; i++)
		{
			if(i != 0)
			{
				weekString += ", ";
			}
			weekString += week[i];
		}

		var text = string.Format("{0} {1}", weekString, string.Format(Datatable.Inst.dtUIText.GetML(TextConst.COMMON_EVENT_TIME), startHour, finishHour));
		if (data.eventType == (int)TimeEventType.goldboostexplore)
		{
			text = string.Format("{0}\n{1}", text, string.Format(Datatable.Inst.dtUIText.GetML(TextConst.ENUM_TIMEEVENTTYPE_GOLDBOOSTEXPLORE), data.param * 100));
		}
		else
		{
			text = string.Format("{0}\n{1}", text, string.Format(Datatable.Inst.dtUIText.GetML(TextConst.ENUM_TIMEEVENTTYPE_EXPBOOSTEXPLORE), data.param * 100));

		}

		this.speechInfoText.text = text;
		this.speechPopup.transform.SetAsLastSibling();
		this.speechPopup.gameObject.SetActive(true);
		// The bubble sits 105 left of its button's x and moves with the button index by the same
		// 98 step.
		this.speechPopup.transform.SetLocalPosX(this.speechPopupPositionX - this.positionDeltaX * index);

		LeanTween.delayedCall(this.speechPopup.gameObject, 1.5f, () =>
		{
			this.speechPopup.gameObject.SetActive(false);
		});
	}
}
