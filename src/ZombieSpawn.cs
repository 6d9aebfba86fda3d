/// <summary>
/// A zombie of a stage: its kind, where along x it appears, and how many seconds after the start.
/// </summary>
public class ZombieSpawn
{
	public GameEnums zombieType;
	public float x;
	public float delay;
}
