/*
 * Adds timed bolt and magazine sounds to the base weapon. Each shot ejects a shell and schedules
 * bolt-back and bolt-forward sounds; each reload start schedules magazine-out, magazine-in and
 * bolt-forward sounds. Delays are in seconds and follow time scale, and a negative delay turns
 * that sound off.
 */
using UnityEngine;
using DG.Tweening;

public class RngWpnGeneralBox1 : RngWpn
{
    public float dlyLoadBwBolt; // 발사 동작 장전 손잡이 초기 위치 도착
    public float dlyLoadFwBolt; // 약실 장전 끝
    public float dlyRemoveMag; // 약실 제거
    public float dlyInsertMag; // 약실 삽입
    public float dlyReloadFwBolt; // 탄창 삽입 약실 장전 끝

    public override void NtfyFire()
    {
        weaponEFX.MakeShell();

        if (0 <= dlyLoadBwBolt)
        {
            DOVirtual.DelayedCall(dlyLoadBwBolt, EventLoadBwBolt, false);
        }
        if (0 <= dlyLoadFwBolt)
        {
            DOVirtual.DelayedCall(dlyLoadFwBolt, EventLoadFwBolt, false);
        }
    }

    public override void NtfyReloadBegin()
    {
        if (0 <= dlyRemoveMag)
        {
            DOVirtual.DelayedCall(dlyRemoveMag, EventRemoveMag, false);
        }
        if (0 <= dlyInsertMag)
        {
            DOVirtual.DelayedCall(dlyInsertMag, EventInsertMag, false);
        }
        if (0 <= dlyReloadFwBolt)
        {
            DOVirtual.DelayedCall(dlyReloadFwBolt, EventReloadFwBolt, false);
        }
    }

    /// <summary>
    /// Callbacks run after their delay, so each one checks weaponEFX again before using it.
    /// </summary>
    void EventLoadBwBolt()
    {
        if (null != weaponEFX)
            weaponEFX.MakeSoundBwBolt();
    }
    void EventLoadFwBolt()
    {
        if (null != weaponEFX)
            weaponEFX.MakeSoundFwBolt();
    }
    void EventRemoveMag()
    {
        if (null != weaponEFX)
            weaponEFX.MakeSoundRemoveMag();
    }
    void EventInsertMag()
    {
        if (null != weaponEFX)
            weaponEFX.MakeSoundInsertMag();
    }
    /// <summary>
    /// The reload bolt reuses the same forward-bolt sound as firing.
    /// </summary>
    void EventReloadFwBolt()
    {
        if (null != weaponEFX)
            weaponEFX.MakeSoundFwBolt();
    }
}
