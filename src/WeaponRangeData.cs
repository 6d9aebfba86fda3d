/// <summary>
/// A gun's row of the item table.
/// </summary>
public class WeaponRangeData : ItemData
{
	public int reqStar;
	public int crtRate;
	public int bullet;
	public int burst;
	public int magAmmo;
	public int maxAmmo;
	public int penRate;
	public GameEnums penOpt;
	public bool isUnlimited;
	public bool isAutomaticFire;
	public float knockBack;
	public float range;
	public float rangeAI;
	public float repeat;
	public float angle;
	public float bulletVecloty;
	public float mountDelay;
	public float reloadTime;
	public float reloadAddTime;
	public string prefabPathModel;
	public string prefabPathProjectile;
}
