/*
 * A tube-fed weapon that reloads one round per step instead of a whole magazine. Each step lasts
 * maxReloadTime, adds one round, and then either starts the next step or ends the reload. Pressing
 * the trigger with rounds loaded cuts a reload short, and the weapon fires once the post-reload
 * delay has passed. Every shot needs a fresh press, with no burst or automatic fire, and reloads
 * wait until the repeat timer has run out.
 */
using UnityEngine;
using DG.Tweening;

public class RngWpnGeneralTube : RngWpn
{
    public float dlyLoadBwBolt; // 약실 장전 손잡이 초기 이동 (먼저 이동, 약실 체크 전)
    public float dlyLoadFwBolt; // 약실 장전 (체크 없이 밀어넣음)
    public float dlyLoadBullet; // 총알 생성

    public float dlyReLoadBwBolt; // 약실 장전 손잡이 초기 이동 (먼저 이동, 약실 체크 전)
    public float dlyReLoadFwBolt; // 약실 장전 (체크 없이 밀어넣음)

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
        if (0 <= dlyLoadBullet)
        {
            DOVirtual.DelayedCall(dlyLoadBullet, EventLoadBullet, false);
        }
    }

    public override void NtfyReloadEnd()
    {
        if (0 <= dlyReLoadBwBolt)
        {
            DOVirtual.DelayedCall(dlyReLoadBwBolt, EventLoadBwBolt, false);
        }
        if (0 <= dlyReLoadFwBolt)
        {
            DOVirtual.DelayedCall(dlyReLoadFwBolt, EventLoadFwBolt, false);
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
    void EventLoadBullet()
    {
        if (null != weaponEFX)
            weaponEFX.MakeSoundLoad();
    }

    /// <summary>
    /// A reload cannot start while the repeat timer from the last shot is still running.
    /// </summary>
    public override bool TryReload(bool isAutoReload)
    {
        if (0f < this.repeatTime) return false;
        return base.TryReload(isAutoReload);
    }

    /// <summary>
    /// Unlike the base version, this does not refuse a press during a reload.
    /// </summary>
    public override bool TryPress()
    {
        if (0f < this._delaytimeByMelee) return false;

        if (0f < this.mountDelay)
        {
            // 스킵한다. 실행하지 않음.
            return true;
        }

        // 리로드 진행 중
        if (0 < this.magRemainAmmo &&
            0f < this.reloadTime)
        {
            // Stops the reload with the rounds loaded so far. reloadAddTime still has to run out
            // before CheckGun fires.
            this.reloadTime = 0f;
            this.reloadAddTime = this.maxReloadAddTime;
            NtfyReloadEnd();
            return true;
        }

        if (0 >= this.magRemainAmmo)
        {
            // 미발 사운드
            this.weaponEFX.MakeSoundTrigger();
            return true;
        }

        this._isPulling = true;
        return true;
    }

    protected override void CheckGun()
    {
        if (0f < this.repeatTime)
        {
            this.repeatTime -= Time.deltaTime;
            if (0f > this.repeatTime) this.repeatTime = 0f;
        }

        // Auto reload also waits for the repeat timer.
        if (0f >= this.repeatTime &&
            0f >= this.reloadTime)
        {
            // 리로드
            if (0 >= magRemainAmmo && 0 < this.remainAmmo)
            {
                this.ReloadBegin(true);
                return;
            }
        }

        if (0f < this.reloadTime)
        {
            this.reloadTime -= Time.deltaTime;
            if (0f >= this.reloadTime)
            {
                // 리로드 1단계 완료
                if (0 < this.remainAmmo && this.magRemainAmmo < this.maxMagAmmo)
                {
                    // Each step moves a single round: a 6-round tube holding 4 with 10 in reserve
                    // takes two steps, and with only 1 in reserve it stops after one.
                    this.ReloadWithAmt(1);
                }

                // 리로드 끝
                if (0 >= this.remainAmmo || this.magRemainAmmo == this.maxMagAmmo)
                {
                    // Ends through NtfyReloadEnd rather than ReloadEnd, so the magazine is never
                    // topped up in one go.
                    this.reloadTime = 0f;
                    NtfyReloadEnd();
                }
                // 리로드 1단계
                else
                {
                    // Restarts the step timer and plays the load sound again for the next round.
                    this.reloadTime = this.maxReloadTime;
                    NtfyReloadBegin();
                }
            }
        }
        else if (0f < this.reloadAddTime)
        {
            this.reloadAddTime -= Time.deltaTime;
            if (0f > this.reloadAddTime) this.reloadAddTime = 0f;
        }
        else if (0 < this.magRemainAmmo &&
            0f >= this.repeatTime &&
            0f >= this._delaytimeByMelee)
        {
            if (this._isPulling)
            {
                // 쏴
                this.Fire();

                this.repeatTime = this.maxRepeatTime;
                // Cleared after every shot, so holding the trigger fires only once.
                this._isPulling = false;
            }
        }
    }
}
