/*
 * Models a ranged weapon's ammunition and firing cycle, driven each physics tick by FixedUpdate.
 * Ammo lives in two pools, the magazine and the reserve, and every change is announced through
 * onChangedAmmo with the magazine count and the total of both. Ready must run first, since it
 * fetches the effect component and weapon data the rest relies on. TryPress, TryRelease and
 * TryReload only set flags or timers; CheckGun then counts down the repeat, reload and post-reload
 * timers and fires when they allow it. Subclasses override the Ntfy hooks to add sound and
 * effects.
 */
using System;
using TW = DG.Tweening;
using UnityEngine;

public class RngWpn : MonoBehaviour
{
    public event Action<RngWpn, int, int> onChangedAmmo = (a, b, c) => { };
    public event Action onUseUp = () => { };
    public event Action onFire = () => { };
    public event Action<RngWpn, bool> onReload = (a, b) => { };
    
    public HeroPropertyCache hpc { get; private set; }
    public GunEFX weaponEFX { get; private set; }

    public WeaponRangeData weaponData { get; private set; }
    public WeaponLv weaponLvData { get; private set; }

    public float repeatTime { get; protected set; }
    public float maxRepeatTime { get; protected set; }

    public float reloadTime { get; protected set; }
    public float maxReloadTime { get; protected set; }

    public float reloadAddTime { get; protected set; }
    public float maxReloadAddTime { get; protected set; }

    /// <summary>
    /// Full reload duration from the current state. A tube weapon loads one round per
    /// maxReloadTime, so a 6-round tube holding 2, with a 0.5 s step and 0.3 s add time, gives 4 ×
    /// 0.5 + 0.3 = 2.3. Other weapons take one fixed reload plus the add time.
    /// </summary>
    public float totalReloadTime
    {
        get
        {
            if (this is RngWpnGeneralTube)
            {
                return (maxMagAmmo - magRemainAmmo) * maxReloadTime + maxReloadAddTime;
            }
            return maxReloadTime + maxReloadAddTime;
        }
    }

    /// <summary>
    /// Time still needed to finish a reload. For a tube the missing rounds are capped by the
    /// reserve, so a 6-round tube holding 2 with only 3 in reserve counts 3 steps. Other weapons
    /// use the remaining reload and add timers.
    /// </summary>
    public float continueReloadTime
    {
        get
        {
            if (this is RngWpnGeneralTube)
            {
                int todoReload = (maxMagAmmo - magRemainAmmo) <= remainAmmo ? maxMagAmmo - magRemainAmmo : remainAmmo;
                return todoReload * maxReloadTime + reloadAddTime;
            }
            return reloadTime + reloadAddTime;
        }
    }

    /// <summary>
    /// Rounds in the magazine; remainAmmo is the reserve outside it. The pickup methods clamp so
    /// that their sum stays within maxAmmo.
    /// </summary>
    public int magRemainAmmo { get; protected set; }
    public int maxMagAmmo { get; protected set; }

    public int remainAmmo { get; protected set; }
    public int maxAmmo { get; protected set; }

    public float mountDelay { get; protected set; }
    /// <summary>
    /// Copied from the weapon data in Ready and applied by Mounted.
    /// </summary>
    protected float _maxMountDelay;

    /// <summary>
    /// Set from outside by SetDelayTimeByMelee. While it is positive, TryPress refuses and CheckGun
    /// will not fire. FixedUpdate lowers it without clamping, so it may end slightly negative,
    /// which every check treats as elapsed.
    /// </summary>
    protected float _delaytimeByMelee;
    protected bool _isPulling;
    /// <summary>
    /// Latched once both pools are empty. While it is set, FixedUpdate skips CheckGun, and each
    /// ammo pickup clears it.
    /// </summary>
    protected bool _isUseUp;

    /// <summary>
    /// isBurst is true when the data's burst is above 1. isBursting holds while a burst is underway
    /// and keeps fire going after the trigger is released.
    /// </summary>
    protected bool isBurst;
    protected bool isBursting;

    protected int burstCount;

    public GameObject goModel;

    public void OnChangedAmmo()
    {
        if (null != onChangedAmmo)
            onChangedAmmo(this, magRemainAmmo, remainAmmo + magRemainAmmo);
    }

    void OnUseUp()
    {
        if (null != onUseUp)
            onUseUp();
    }

    void OnFire()
    {
        if (null != onFire)
            onFire();
    }

    void OnReload(bool isAutoReload)
    {
        if (null != onReload)
            onReload(this, isAutoReload);
    }

    /// <summary>
    /// The magazine starts empty and the reserve full, then FillToMag moves a magazine's worth
    /// across: with maxAmmo 120 and magAmmo 30, the weapon starts with 30 loaded and 90 in reserve.
    /// Reload time is shortened by the hero's reloadRate, so 2 s at rate 0.25 becomes 1.5 s.
    /// </summary>
    public void Ready(WeaponRangeData thatWeaponData, WeaponLv thatWeaponLvData, HeroPropertyCache thatHpc)
    {
        this.weaponEFX = this.GetComponent<GunEFX>();

        this.hpc = thatHpc;

        this.weaponData = thatWeaponData;
        this.weaponLvData = thatWeaponLvData;

        this._delaytimeByMelee = 0f;
        this.maxRepeatTime = this.weaponData.repeat;
        this.repeatTime = 0f;

        this._maxMountDelay = this.weaponData.mountDelay;

        this.reloadTime = 0f;

        this._isUseUp = false;
        this._isPulling = false;

        this.maxMagAmmo = this.weaponData.magAmmo;
        this.magRemainAmmo = 0;

        this.maxReloadTime = this.weaponData.reloadTime * (1.0f - hpc.lv.reloadRate);
        this.maxReloadAddTime = this.weaponData.reloadAddTime;

        this.maxAmmo = this.weaponData.maxAmmo;
        this.remainAmmo = this.maxAmmo;

        isBurst = this.weaponData.burst > 1;
        this.FillToMag();
    }
    
    public void SetDelayTimeByMelee(float delayTime)
    {
        this._delaytimeByMelee = delayTime;
    }

    public void ApplyExMagRate(float rate)
    {
        // Raises the cap by the rate and tops up the reserve, clamped so magazine plus reserve
        // stays within the new cap. Clearing _isUseUp lets CheckGun run again.
        maxAmmo = Mathf.RoundToInt(maxAmmo * (1 + rate));
        remainAmmo += Mathf.RoundToInt(maxAmmo * (1 + rate));
        if (maxAmmo < remainAmmo + magRemainAmmo) remainAmmo = maxAmmo - magRemainAmmo;
        if (_isUseUp) _isUseUp = false;
        OnChangedAmmo();
    }

    public void SaveAmmoByDropItemMagazine(ItemLvMagazine magazineLv)
    {
        // The amount comes from the first matching gun property in the order pistol, SMG, SG, AR,
        // SR; pistols and unmatched weapons get nothing.
        int loadAmt = 0;
        if (this.weaponData.HasProperty(GameEnums.eGunPistol))
        {
            loadAmt = 0;
        }
        else if (this.weaponData.HasProperty(GameEnums.eGunSMG))
        {
            loadAmt = magazineLv.smg;
        }
        else if (this.weaponData.HasProperty(GameEnums.eGunSG))
        {
            loadAmt = magazineLv.sg;
        }
        else if (this.weaponData.HasProperty(GameEnums.eGunAR))
        {
            loadAmt = magazineLv.ar;
        }
        else if (this.weaponData.HasProperty(GameEnums.eGunSR))
        {
            loadAmt = magazineLv.sr;
        }
        else
        {
            loadAmt = 0;
        }

        remainAmmo += loadAmt;

        // With maxAmmo 120, 30 loaded and 80 in reserve, a pickup of 20 gives 100, which is
        // clamped to 90.
        if (this.maxAmmo < this.remainAmmo + this.magRemainAmmo)
            this.remainAmmo = this.maxAmmo - this.magRemainAmmo;
        if (_isUseUp) _isUseUp = false;
        this.OnChangedAmmo();
    }

    public void LoadByRate(float rate)
    {
        // rate is a fraction of maxAmmo: 0.25 of 120 rounds to 30.
        int loadAmt = Mathf.RoundToInt(this.maxAmmo * rate);

        remainAmmo += loadAmt;

        if (this.maxAmmo < this.remainAmmo + this.magRemainAmmo)
            this.remainAmmo = this.maxAmmo - this.magRemainAmmo;
        if (_isUseUp) _isUseUp = false;
        this.OnChangedAmmo();
    }

    /// <summary>
    /// Clears the delay, the trigger and any burst in progress, so the weapon starts idle the next
    /// time it is mounted.
    /// </summary>
    public void UnMounted()
    {
        this.mountDelay = 0f;
        this._isPulling = false;

        burstCount = 0;
        isBursting = false;
    }

    public void Mounted()
    {
        // During this delay TryPress accepts a press but leaves the trigger unset.
        this.mountDelay = this._maxMountDelay;
        this.weaponEFX.MakeSoundMount();
    }

    /// <summary>
    /// Returns false only when the press is refused outright, during a melee delay or a running
    /// reload. A mount delay or an empty magazine still returns true but leaves _isPulling unset;
    /// the empty case plays a trigger click.
    /// </summary>
    public virtual bool TryPress()
    {
        if (0f < this._delaytimeByMelee) return false;
        if (0f < this.reloadTime) return false;

        if (0f < this.mountDelay)
        {
            // 스킵한다. 실행하지 않음.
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

    public virtual bool TryRelease()
    {
        this._isPulling = false;
        return true;
    }

    /// <summary>
    /// Cancels the reload countdown without calling ReloadEnd, so the magazine is not refilled, and
    /// starts the full post-reload delay that holds back firing.
    /// </summary>
    public void SkipReload()
    {
        this.reloadTime = 0f;
        this.reloadAddTime = this.maxReloadAddTime;
    }

    /// <summary>
    /// Refuses while a reload runs, when the reserve is empty, or when the magazine is already
    /// full.
    /// </summary>
    public virtual bool TryReload(bool isAutoReload)
    {
        if (0f < this.reloadTime) return false;
        if (0 >= this.remainAmmo) return false;
        if (this.magRemainAmmo == this.maxMagAmmo) return false;
        
        ReloadBegin(isAutoReload);
        return true;
    }

    /// <summary>
    /// CheckGun counts reloadTime down first, then reloadAddTime.
    /// </summary>
    public void ReloadBegin(bool isAutoReload)
    {
        this.reloadTime = this.maxReloadTime;
        this.reloadAddTime = this.maxReloadAddTime;
        this.OnReload(isAutoReload);
        NtfyReloadBegin();
    }

    public virtual void NtfyReloadBegin()
    {
        // 재장전 사운드, 이펙트 실행
    }

    /// <summary>
    /// Tops the magazine up from the reserve and cancels any burst.
    /// </summary>
    public void FillToMag()
    {
        isBursting = false;
        burstCount = 0;
        this.ReloadWithAmt(this.maxMagAmmo - this.magRemainAmmo);
    }

    protected void ReloadEnd()
    {
        this.FillToMag();
        NtfyReloadEnd();
    }

    public virtual void NtfyReloadEnd()
    {
        // 재장전 사운드, 이펙트 실행
    }

    /// <summary>
    /// Moves up to amt rounds from reserve to magazine; if the reserve is short, it moves all that
    /// is left. With 5 in reserve and amt 30, the magazine gains 5 and the reserve reaches 0.
    /// Unlimited weapons then get the reserve restored to maxAmmo, so they never run dry.
    /// </summary>
    public void ReloadWithAmt(int amt)
    {
        this.reloadTime = 0f;
        if (amt <= this.remainAmmo)
        {
            this.magRemainAmmo += amt;
            this.remainAmmo -= amt;
        }
        else
        {
            this.magRemainAmmo += this.remainAmmo;
            this.remainAmmo = 0;
        }

        if (this.weaponData.isUnlimited)
            this.remainAmmo = this.maxAmmo;

        OnChangedAmmo();
    }

    /// <summary>
    /// True only when both the reserve and the magazine are empty.
    /// </summary>
    public bool IsUseUp()
    {
        if (0 >= this.remainAmmo && false == (0 < this.magRemainAmmo))
        {
            return true;
        }

        return false;
    }
    
    // 반복, 재장전 체크
    protected virtual void CheckGun()
    {
        if (0f < this.repeatTime)
        {
            this.repeatTime -= Time.deltaTime;
            if (0f > this.repeatTime) this.repeatTime = 0f;
        }

        // Auto reload when the magazine is empty and the reserve has rounds. Returning here means
        // the countdown starts on the next tick.
        if (0f >= this.reloadTime)
        {
            // 리로드
            if (0 >= magRemainAmmo && 0 < this.remainAmmo)
            {
                this.ReloadBegin(true);
                return;
            }
        }

        // Only one branch runs per tick: reload countdown, then post-reload delay, then firing.
        // The weapon cannot fire until both timers have run out.
        if (0f < this.reloadTime)
        {
            this.reloadTime -= Time.deltaTime;
            if (0f >= this.reloadTime)
            {
                this.reloadTime = 0f;
                // Reaching zero hands over to ReloadEnd, which fills the magazine.
                ReloadEnd();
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
            // A running burst keeps firing even after TryRelease clears _isPulling.
            if ((this._isPulling || isBursting))
            {
                // 쏴
                this.Fire();

                // A burst fires at the normal repeat interval. burstCount counts shots; a burst of
                // 3 is shot 1 here at the start, then 2 and 3 while bursting.
                this.repeatTime = this.maxRepeatTime;
                
                // burst 체크
                if (isBursting)
                {
                    // 버스트 진행중
                    burstCount++;

                    // Once burstCount reaches the data's burst size, the burst ends and the
                    // trigger state takes over again.
                    if (burstCount >= this.weaponData.burst)
                    {
                        burstCount = 0;
                        isBursting = false;
                    }
                }
                else if (isBurst)
                {
                    // 버스트 시작
                    burstCount = 1;
                    isBursting = true;
                }

                // 정지
                if (false == isBursting && false == this.weaponData.isAutomaticFire)
                    this._isPulling = false;
            }
        }
    }
    
    // 사격 동작
    protected void Fire()
    {
        // Spawns weaponData.bullet projectiles from the muzzle, spread over weaponData.angle
        // around the holster's pitch, then takes one round from the magazine however many pellets
        // were spawned.
        this.OnFire();

        // 총알 각도 (angle / bullet)
        float angleOffset =
            this.weaponData.angle / this.weaponData.bullet;
        float beginFiringDiffAngle =
            this.weaponData.angle * 0.5f;

        int shotId = 0;
        
        for (int i = 0; i < this.weaponData.bullet; i++)
        {
            // 서로 다른 방향으로 나감
            Quaternion qua =
                Quaternion.identity;
            // Each pellet gets its own slice of the spread, plus random jitter within that slice.
            // With angle 30 and 3 bullets the slice is 10 and the start is 15, so pellet 0 lands
            // at about 5 to 15, pellet 1 at about −5 to 5, and pellet 2 at about −15 to −5.
            qua.eulerAngles = this.hpc.holster.transform.rotation.eulerAngles +
                new Vector3(
                    beginFiringDiffAngle -
                    angleOffset * i -
                    MT19937.Range(0f, angleOffset),
                    0f,
                    0f);

            GameObject pfPj = Singleton<GameMgr>.Instance.prefabLoader
                .GetPrefab(this.weaponData.prefabPathProjectile);

            // 프리팹 총알 복사
            GameObject goObjPj = Singleton<GameMgr>.Instance.reuseMgr
                .Use(pfPj,
                    this.weaponEFX.trMuzzle.position,
                    qua);

            goObjPj.transform.SetParent(
                Singleton<GameMgr>.Instance.parentMgr.bulletParent);

            // All pellets of one shot share the first pellet's instance ID as shotId.
            if (0 == shotId) shotId = goObjPj.GetInstanceID();
            
            var bullet = goObjPj.GetComponent<Bullet>();
            bullet
                .Ready(this.weaponData,
                    this.weaponLvData,
                    this.hpc.lv,
                    shotId);
        }

        // 탄창에서 제거
        --magRemainAmmo;
        OnChangedAmmo();

        // 발사 처리
        NtfyFire();

        weaponEFX.MakeEfxMuzzleLight(this.transform.rotation);
        // 발사 사운드
        weaponEFX.MakeSoundFire();
    }

    // 발사 처리
    public virtual void NtfyFire()
    {
        // 화염 이펙트
        // 섬광 이펙트
        // 탄피 배출
    }
    
    /// <summary>
    /// Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step, so every timer here
    /// counts down in physics time.
    /// </summary>
    private void FixedUpdate()
    {
        if (0f < this.mountDelay)
        {
            this.mountDelay -= Time.deltaTime;
            if (0f > this.mountDelay)
                this.mountDelay = 0f;
        }

        if (false == this._isUseUp)
        {
            this.CheckGun();
            // onUseUp fires once, when both pools are empty and the repeat timer has run out. The
            // latch then stops further calls until a pickup clears it.
            if (this.IsUseUp() && 0f >= this.repeatTime)
            {
                this._isUseUp = true;
                this.OnUseUp();
            }
        }

        if (0f < this._delaytimeByMelee)
        {
            this._delaytimeByMelee -= Time.deltaTime;
        }
    }
}
