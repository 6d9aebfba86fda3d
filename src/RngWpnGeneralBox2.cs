using UnityEngine;
using DG.Tweening;

public class RngWpnGeneralBox2 : RngWpn
{
    public float dlyLoadBwBolt; // 발사 동작 약실 장전 손잡이 초기 이동 (먼저 이동, 약실 체크 전)
    public float dlyLoadFwBolt; // 약실 장전
    public float dlyRemoveMag; // 약실 제거
    public float dlyInsertMag; // 약실 삽입
    public float dlyReloadBwBolt; // 리로드 약실 장전 손잡이 초기 이동 (먼저 이동, 약실 체크 전)
    public float dlyReloadFwBolt; // 리로드 약실 장전 (체크 없이 밀어넣음)

    /// <summary>
    /// Negative delays turn the matching sound off.
    /// </summary>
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

    /// <summary>
    /// The bolt sounds reuse the firing handlers. EventReloadFwBolt is not scheduled here.
    /// </summary>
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
        if (0 <= dlyReloadBwBolt)
        {
            DOVirtual.DelayedCall(dlyReloadBwBolt, EventLoadBwBolt, false);
        }
        if (0 <= dlyReloadFwBolt)
        {
            DOVirtual.DelayedCall(dlyReloadFwBolt, EventLoadFwBolt, false);
        }
    }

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
    void EventReloadFwBolt()
    {
        if (null != weaponEFX)
            weaponEFX.MakeSoundFwBolt();
    }
}
