/*
 * A spike barrier's trigger: when GHelper.CollideSpike reports a hit, the linked behaviour
 * ragdolls the object at its position, passing 0.5.
 */
using UnityEngine;

public class BarrierAttack : MonoBehaviour
{
    #region Variable
    #region public

    public int atkForPlayer = 0;
    public int atkForMonster = 0;
    public float atkPower;
    public float knockBack;

    #endregion

    #region private

    /// <summary>
    /// Hidden from the Inspector, so it must be assigned from code before any trigger fires.
    /// </summary>
    [HideInInspector]
    public BarrierSpikeBehaviour bsb;

    #endregion
    #endregion

    private void OnTriggerEnter(Collider c)
    {
        if (GHelper.CollideSpike(this, c))
        {
            bsb.SetRagdoll(c.transform.position, 0.5f);
        }
    }
}
