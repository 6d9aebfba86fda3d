using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the skill objects under it, by their names: an activated skill waits its delay, acts for its life
/// time, and cools down before it can be activated again.
/// </summary>
public class SkillCommander : MonoBehaviour
{
	public Dictionary<string, SkillCommand> skillPack = new Dictionary<string, SkillCommand>();

	/// <summary>True while a running skill keeps its owner from moving.</summary>
	public bool isHoldMove
	{
		get
		{
			foreach (SkillCommand sc in skillPack.Values)
			{
				if (sc.HasFlag(SCFlags.eSCReady | SCFlags.eSCActive) && sc.skillData.isHoldMove)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Finds the skill objects under this one and gives each its timing from the skill table.
	/// </summary>
	public void Init()
	{
		skillPack.Clear();
		foreach (SkillCommand sc in GetComponentsInChildren<SkillCommand>(true))
		{
			sc.Init(Singleton<GameMgr>.Instance.dataMgr.GetSkillData(sc.name));
			skillPack[sc.name] = sc;
		}
	}

	public void Ready()
	{
		foreach (SkillCommand sc in skillPack.Values)
		{
			sc.Ready();
		}
	}

	public T GetSkillCommand<T>(string skillName) where T : SkillCommand
	{
		SkillCommand sc;
		return skillPack.TryGetValue(skillName, out sc) ? sc as T : null;
	}

	/// <summary>
	/// Starts the skill unless it is running or cooling down; releaseTime is when it will have acted.
	/// </summary>
	public bool ActivateByName(string skillName, out float releaseTime)
	{
		releaseTime = 0f;
		SkillCommand sc;
		if (false == skillPack.TryGetValue(skillName, out sc) || 0f < sc.coolTime || sc.HasFlag(SCFlags.eSCReady | SCFlags.eSCActive))
		{
			return false;
		}
		sc.ReadySkill();
		releaseTime = sc.delayTime + sc.lifeTime;
		sc.OnBeginCmd();
		return true;
	}

	public void CancelAll()
	{
		foreach (SkillCommand sc in skillPack.Values)
		{
			if (false == sc.isIgnoreCancel && sc.HasFlag(SCFlags.eSCReady | SCFlags.eSCActive))
			{
				sc.Cancel();
			}
		}
	}

	void Update()
	{
		foreach (SkillCommand sc in skillPack.Values)
		{
			if (0f < sc.coolTime)
			{
				sc.coolTime -= Time.deltaTime;
			}
			// A done skill has ended, also one cancelled before it acted.
			if (sc.HasFlag(SCFlags.eSCDone))
			{
				sc.RemoveFlag(SCFlags.eSCReady | SCFlags.eSCActive);
			}
			else if (sc.HasFlag(SCFlags.eSCReady))
			{
				sc.delayTime -= Time.deltaTime;
				if (0f >= sc.delayTime)
				{
					sc.ActionSkill();
				}
			}
			else if (sc.HasFlag(SCFlags.eSCActive))
			{
				sc.lifeTime -= Time.deltaTime;
				if (0f >= sc.lifeTime)
				{
					sc.DoneSkill();
				}
			}
		}
	}
}
