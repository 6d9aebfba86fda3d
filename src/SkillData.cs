/// <summary>
/// A skill's timing (Xml/skills): the wait before it acts, how long it acts, and the cool time before the
/// next use, in seconds.
/// </summary>
public class SkillData
{
	public string skillName;
	public float delayTime;
	public float lifTime;
	public float maxCoolTime;
	/// <summary>Whether the owner may not move while the skill runs.</summary>
	public bool isHoldMove;
}
