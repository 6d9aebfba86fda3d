/*
 * Refills stamina over real time while the object is enabled: it waits for the save manager and
 * then loops until the game quits. At full stamina it reports the value and checks again every 3.5
 * seconds. Otherwise it waits, at most 5 seconds at a time, until a full charge period has passed
 * since the last update, then charges the whole periods elapsed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class StaminaChanger : MonoBehaviour
{
	// 伍: MonoBehaviour
	private void OnEnable()
	{
		StartCoroutine(StartToUpdateStamina());
	}


	// 六: Function

	private IEnumerator StartToUpdateStamina()
	{
		// 1. Wait
		while (Singleton<GameMgr>.Instance.sgMgr == null)
		{
			yield return null;
		}

		SaveGameMgr sgMgr = Singleton<GameMgr>.Instance.sgMgr;

		while (true)
		{
			if (Singleton<GameMgr>.isQuitting)
				yield break;

			HeroLv heroLvData = Singleton<GameMgr>.Instance.dataMgr.GetHeroLv(sgMgr.heroLv);
			// The cap is the level's base stamina plus the extra stamina stored in the save.
			int maxStamina = heroLvData.stamina + sgMgr.staminaEx;
			if (sgMgr.stamina >= maxStamina)
			{
				sgMgr.OnChangedStamina();
				yield return new WaitForSeconds(3.5f);
				continue;
			}

			long unixTimestamp = GHelper.GetUnixTimestampWithUtc();
			long elapsedSecond = unixTimestamp - sgMgr.staminaUpdatedTime; // 지난 시간
			long requiredTime = Singleton<GameMgr>.Instance.dataMgr.conf.staminaChargeTime - elapsedSecond; // 준비 시간
			if (0 < requiredTime)
			{
				// Short waits keep the loop rechecking the cap, the quit flag and the level while
				// a period is pending.
				yield return new WaitForSeconds(requiredTime > 5 ? 5f : requiredTime);
				continue;
			}
			
			// Example: charge time 300 and 750 seconds elapsed give 2 periods and 150 left over;
			// the update time becomes now minus 150, so those seconds count toward the next
			// charge.
			long sectionAmt = elapsedSecond / Singleton<GameMgr>.Instance.dataMgr.conf.staminaChargeTime;	// 충전량 계산
			long adjustTime = elapsedSecond % Singleton<GameMgr>.Instance.dataMgr.conf.staminaChargeTime;
			sgMgr.ChargeStamina((int)sectionAmt, unixTimestamp - adjustTime);
		}
	}
}
