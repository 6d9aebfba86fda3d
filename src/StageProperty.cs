using System.Collections.Generic;

/// <summary>
/// One stage: where it sits (episode, index), its scene, its cost in stamina, how it is cleared, its
/// missions and its rewards.
/// </summary>
public class StageProperty
{
	public int stageID;
	public int epID;
	public int epIndex;
	public int stageIndex;
	public string sceneName;
	public int stamina;
	public int staminaRetry;
	public GameEnums clearType;
	/// <summary>What the clear type counts: for surviving, the seconds to hold out.</summary>
	public int clearValue;
	public string titleKey;
	public string storyKey;
	public int recommendLv;
	public int recommendWeaponID;
	public List<int> missionIDs = new List<int>();
	public SecurityInt clearEXP = new SecurityInt();
	public SecurityInt clearMoney = new SecurityInt();
	public StageTypeProperty linkStageTyPty;
	public List<ZombieSpawn> spawns = new List<ZombieSpawn>();
}
