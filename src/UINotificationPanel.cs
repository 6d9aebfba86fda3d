using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Short alarms at the top of the menu, shown one after another for a while each.
/// </summary>
public class UINotificationPanel : MonoBehaviour
{
	public UILabel labelAlarm;
	public float showTime = 2f;

	private Queue<string> _alarms = new Queue<string>();
	private bool _isShowing;

	public void OnShortDailyMissionAlarm()
	{
		PushNotification("SHORT_ALARM_DAILY_MISSION");
	}

	public void PushNotification(string shortAlarmKey)
	{
		_alarms.Enqueue(Singleton<GameMgr>.Instance.dataMgr.GetLang(shortAlarmKey));
		if (false == _isShowing)
		{
			StartCoroutine(ShowAlarms());
		}
	}

	private IEnumerator ShowAlarms()
	{
		_isShowing = true;
		while (0 < _alarms.Count)
		{
			labelAlarm.text = _alarms.Dequeue();
			labelAlarm.gameObject.SetActive(true);
			yield return new WaitForSeconds(showTime);
		}
		labelAlarm.gameObject.SetActive(false);
		_isShowing = false;
	}
}
