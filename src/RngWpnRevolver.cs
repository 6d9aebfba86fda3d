/*
 * Schedules reload sounds when a reload starts: magazine removal, round insertion and magazine
 * insertion, each skipped when its delay is negative.
 */
using UnityEngine;
using DG.Tweening;

public class RngWpnRevolver : RngWpn
{
    public float dlyRemoveMag; // 탄창 제거
    public float dlyInsertShell; // 탄피 삽입
    public float dlyInsertMag; // 탄창 삽입

    public override void NtfyReloadBegin()
    {
        if (0 <= dlyRemoveMag)
        {
            DOVirtual.DelayedCall(dlyRemoveMag, EventRemoveMag, false);
        }
        if (0 <= dlyInsertShell)
        {
            DOVirtual.DelayedCall(dlyInsertShell, EventInsertShell, false);
        }
        if (0 <= dlyInsertMag)
        {
            DOVirtual.DelayedCall(dlyInsertMag, EventInsertMag, false);
        }
    }

    void EventRemoveMag()
    {
        if (null != weaponEFX)
        {
            weaponEFX.MakeSoundRemoveMag();

            // Ejects one shell per magazine slot, maxMagAmmo in all, however many rounds were
            // actually fired.
            for (int i = 0; i < this.maxMagAmmo; i++)
            {
                weaponEFX.MakeShell();
            }
        }
    }
    void EventInsertShell()
    {
        if (null != weaponEFX)
            weaponEFX.MakeSoundLoad();
    }
    void EventInsertMag()
    {
        if (null != weaponEFX)
            weaponEFX.MakeSoundInsertMag();
    }
}
