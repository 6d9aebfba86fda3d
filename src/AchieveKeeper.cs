using System;

/// <summary>
/// Counts the achievements in the save's Achievement rows, each by its type and target in the achievement
/// table. A row that reaches its target is completed and, when signed in, reported through gameSigner; a
/// reported row is finished.
/// </summary>
public class AchieveKeeper
{
	public void KilledZombie(GameEnums zombieType, int count)
	{
		Add(GameEnums.eAchieverKilledZombie, count);
	}

	public void Used(GameEnums controlType, int count)
	{
		Add(GameEnums.eAchieverUsed, count);
	}

	public void BoughtProductItem(int itemID, int qty)
	{
		Add(GameEnums.eAchieverBoughtProductItem, qty);
	}

	public void BoughtWeapon(int itemID)
	{
		Add(GameEnums.eAchieverGunCollector, 1);
	}

	public void AcquiredStar(int count)
	{
		Add(GameEnums.eAchieverAquiredStar, count);
	}

	public void LevelUp(long heroLv)
	{
		Reach(GameEnums.eAchieverCharacterLevel, heroLv);
	}

	/// <summary>
	/// An episode counts once its last stage is cleared; the count is the highest episode cleared.
	/// </summary>
	public void ClearedEpisode(int epID, int stageID)
	{
		StageProperty stage = Singleton<GameMgr>.Instance.dataMgr.GetStagePropertyByID(stageID);
		if (null != stage && stage.stageIndex + 1 == Singleton<GameMgr>.Instance.dataMgr.GetStageCountByEpIndex(stage.epIndex))
		{
			Reach(GameEnums.eAchieverClearedEpisode, epID);
		}
	}

	/// <summary>
	/// Takes the money held and the level from the save, then reports the completed rows not yet reported
	/// (those completed while signed out).
	/// </summary>
	public void SyncCompletionAchievers()
	{
		SaveGameMgr sgMgr = Singleton<GameMgr>.Instance.sgMgr;
		Reach(GameEnums.eAchieverMoneyCollector, sgMgr.softCurrency);
		Reach(GameEnums.eAchieverCharacterLevel, sgMgr.heroLv);
		foreach (AchieverItem item in Singleton<GameMgr>.Instance.dataMgr.achievemTable)
		{
			AchieverData data = sgMgr.GetAchieverData(item.achieverID);
			if (null != data && 1 == (data.dataState & 3))
			{
				Report(item.achieverID);
			}
		}
	}

	private void Add(GameEnums achieverType, long amount)
	{
		Update(achieverType, cur => cur + amount);
	}

	private void Reach(GameEnums achieverType, long value)
	{
		Update(achieverType, cur => Math.Max(cur, value));
	}

	/// <summary>
	/// Every running row of the type takes its next value; a completed row stays as it is.
	/// </summary>
	private void Update(GameEnums achieverType, Func<long, long> next)
	{
		SaveGameMgr sgMgr = Singleton<GameMgr>.Instance.sgMgr;
		foreach (AchieverItem item in Singleton<GameMgr>.Instance.dataMgr.achievemTable)
		{
			AchieverData data = sgMgr.GetAchieverData(item.achieverID);
			if (item.achieverType != achieverType || (null != data && 0 != (data.dataState & 1)))
			{
				continue;
			}
			data = sgMgr.SetAchieverData(item.achieverID, next(null == data ? 0 : data.curValue));
			if (data.curValue >= item.targetValue)
			{
				sgMgr.CompleteAchievement(item.achieverID);
				Report(item.achieverID);
			}
		}
	}

	private void Report(string achieverID)
	{
		GameSigner gameSigner = Singleton<GameMgr>.Instance.gameSigner;
		if (null != gameSigner && gameSigner.authenticated)
		{
			gameSigner.ReportProgress(achieverID, 100.0, success =>
			{
				if (success)
				{
					Singleton<GameMgr>.Instance.sgMgr.FinishAchievement(achieverID);
				}
			});
		}
	}
}
