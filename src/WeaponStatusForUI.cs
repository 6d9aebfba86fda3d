/*
 * Groups the progress bars and damage labels showing one weapon's stats, serialized so they appear
 * in the inspector.
 */
using UnityEngine;

[System.Serializable]
public class WeaponStatusForUI
{
    public UIProgressBar barROF;
    public UIProgressBar barMagazineSize;
    public UIProgressBar barKnockBack;
    public UIProgressBar barCTR;
    public UIProgressBar barPenetrationRate;
    public UIProgressBar barRange;
    public UILabel labelDamage;
    public UILabel labelDamageTween;
}
