using UnityEngine;

public class ThrowerProjectileAttack : MonoBehaviour
{
    public ThrowerProjectile tp;

    /// <summary>
    /// Whether the contact counts is decided by GHelper.ColliderThrowerProjectile.
    /// </summary>
    void OnTriggerEnter(Collider c)
    {
        if (GHelper.ColliderThrowerProjectile(this.tp, c))
        {
            this.tp.Disuse();
        }
    }
}
