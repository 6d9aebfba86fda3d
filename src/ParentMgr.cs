/*
 * Sets up three container transforms under this manager, reusing any active scene object already
 * bearing the name. Relays creation of thrower projectiles and boomer heads to subscribers through
 * two events.
 */
using UnityEngine;

public class ParentMgr : MonoBehaviour
{
    public event System.Action<ThrowerProjectile> onCreatedThrowProjectile = (thatThrowProjectile) => { };
    public event System.Action<BoomerHead> onCreatedBoomerHead = (thatBoomerHead) => { };

    public Transform zombieParent { get; private set; }
    public Transform bulletParent { get; private set; }
    public Transform etcParent { get; private set; }

    public void OnCreatedThrowProjectile(ThrowerProjectile thatThrowProjectile)
    {
        if (null != onCreatedThrowProjectile)
        {
            onCreatedThrowProjectile(thatThrowProjectile);
        }
    }

    public void OnCreatedBoomerHead(BoomerHead thatBoomerHead)
    {
        if (null != onCreatedBoomerHead)
        {
            onCreatedBoomerHead(thatBoomerHead);
        }
    }

    public void Ready()
    {
        zombieParent = CreateParentTransform(transform, "ZombieParent");
        if (null != zombieParent)
        {
            // Kinematic, gravity-free rigidbodies keep the zombie and bullet containers from being
            // moved by physics; the etc container gets none.
            Rigidbody zombieRigidbody = zombieParent.gameObject.AddComponent<Rigidbody>();
            zombieRigidbody.useGravity = false;
            zombieRigidbody.isKinematic = true;
        }

        bulletParent = CreateParentTransform(transform, "BulletParent");
        if (null != bulletParent)
        {
            Rigidbody bulletRigidbody = bulletParent.gameObject.AddComponent<Rigidbody>();
            bulletRigidbody.useGravity = false;
            bulletRigidbody.isKinematic = true;
        }

        etcParent = CreateParentTransform(transform, "EtcParent");
    }

    static Transform CreateParentTransform(Transform parent, string parentName)
    {
        // GameObject.Find sees only active objects, so an inactive one with this name leads to a
        // new object; a found object keeps its own parent.
        GameObject parentObject = GameObject.Find(parentName);
        if (null == parentObject)
        {
            parentObject = new GameObject(parentName);
            parentObject.transform.SetParent(parent);
        }

        return parentObject.transform;
    }
}
