/*
 * A trigger box for a melee swing: it hides its mesh unless the debug attack-box flag is set, and
 * hands each trigger entry, with this box, to GHelper.
 */
using UnityEngine;

public class AttackMeleeBox : MonoBehaviour
{
    public MeleeWeapon melee { get; private set; }   // 어디서 하던 공격이 될 지 모르니...

    // Common
    public void Awake()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (!Singleton<GameMgr>.Instance.dataMgr.conf.isDebugAtackBox)
        {
            meshRenderer.enabled = false;
        }
    }

    /// <summary>
    /// Stores the weapon that owns this box, which stays null until this is called.
    /// </summary>
    public void SetProperty(MeleeWeapon ownerWeapon)
    {
        this.melee = ownerWeapon;
    }

    void OnTriggerEnter(Collider c)
    {
        GHelper.CollidePlayerMelee(this, c);
    }
}
