using UnityEngine;

public class ThrowerProjectileAttack : MonoBehaviour
{
    public ThrowerProjectile tp;

    /// <summary>
    /// Whether the contact counts is decided by GHelper.CollideThrowerProjectile.
    /// </summary>
    void OnTriggerEnter(Collider c)
    {
        if (GHelper.CollideThrowerProjectile(this.tp, c))
        {
            this.tp.Disuse();
        }
    }
}
