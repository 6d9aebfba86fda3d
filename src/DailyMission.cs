using System;
using System.Collections.Generic;

/// <summary>
/// One of today's daily missions, over its saved row: progress counts toward the saved target, and the
/// row's named numbers (REWARD_ID, REWARD_QTY, ...) are read by their CRC32 keys.
/// </summary>
public abstract class DailyMission
{
	public MissionDailyData missionDailyData { get; private set; }
	public SavedDailyMission cachedSDM { get; protected set; }
	public int cachedRewardID { get; private set; }
	public int cachedRewardQty { get; private set; }

	public event Action<int> onComplete = (missionID) => { };
	public event Action<int> onPaid = (missionID) => { };

	private Dictionary<uint, int> _properties = new Dictionary<uint, int>();

	public void Ready(MissionDailyData thatMissionDailyData, SavedDailyMission thatSavedDailyMission)
	{
		missionDailyData = thatMissionDailyData;
		cachedSDM = thatSavedDailyMission;
		foreach (MissionProperty property in missionDailyData.properties)
		{
			_properties[CRC32B.Checksum(property.key)] = property.value;
		}
		cachedRewardID = GetPropertiesInt(CRC32B.Checksum("REWARD_ID"));
		cachedRewardQty = GetPropertiesInt(CRC32B.Checksum("REWARD_QTY"));
	}

	public int GetPropertiesInt(uint key)
	{
		int value;
		return _properties.TryGetValue(key, out value) ? value : 0;
	}

	public bool HasStatus(MissionStatus thatStatus)
	{
		return cachedSDM.status.Has(thatStatus);
	}

	public string GetContent()
	{
		return GHelper.TryStringFormat(Singleton<GameMgr>.Instance.dataMgr.GetLang(missionDailyData.contentKey), cachedSDM.targetValue);
	}

	public void OnComplete()
	{
		onComplete(missionDailyData.missionID);
	}

	public void OnPaid()
	{
		onPaid(missionDailyData.missionID);
	}

	/// <summary>
	/// Adds to the progress, up to the target, completes the mission at the target and saves the row.
	/// </summary>
	protected void Count(long amount)
	{
		if (0 >= amount)
		{
			return;
		}
		cachedSDM.currentValue = Math.Min(cachedSDM.targetValue, cachedSDM.currentValue + amount);
		if (cachedSDM.currentValue >= cachedSDM.targetValue)
		{
			cachedSDM.status = MSUtil.Inc(cachedSDM.status, MissionStatus.eComplete);
		}
		Singleton<GameMgr>.Instance.sgMgr.ChangedSavedDailyMission();
	}
}
