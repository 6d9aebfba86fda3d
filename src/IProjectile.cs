/*
 * Exposes a projectile owner's transform, instance ID, step and game enum.
 */
using UnityEngine;

public interface IProjectile
{
	Transform ownerTransform { get; }
	int ownerInstanceID { get; }
	ProjectileStep ownerProjectileStep { get; }
	GameEnums ownerGameEnum { get; }
}
