/*
 * Persists light, per-device player state through SecurityPlayerPrefs: a local time-section stamp,
 * two stamina counters with their timestamps, a bit set of temporary status flags, and the saved
 * screen resolution. Init must run first; it loads every value, then calls
 * TryResetByCommonLocalTimeSection so a new local time section refills free-charging stamina.
 * Promo stamina regenerates over time from its stored timestamp, while free-charging stamina is
 * spent once per cooldown and refilled only by the section reset. Most setters write the changed
 * keys and call SecurityPlayerPrefs.Save.
 */
using UnityEngine;
using Newtonsoft.Json;


/// <summary> 소모 Save Data Manager class. </summary>
public class SaveLightMgr
{
    public long commonLightTimeSection { get; private set; }

    public int staminaPromoRemainAmt { get; private set; }
    public long staminaPromoUpdatedTime { get; private set; }

    public int staminaFreeChargingRemainAmt { get; private set; }
    public long staminaFreeChargingUpdatedTime { get; private set; }

    public SavedResolution resolution { get { return _savedResolution; } }
    private int _tempStatus;
    private SavedResolution _savedResolution = new SavedResolution(1280, 720);

    public void Init()
    {
        commonLightTimeSection = SecurityPlayerPrefs.GetLong("CommonLightTimeSection", 0L);
        staminaPromoRemainAmt = SecurityPlayerPrefs.GetInt("StaminaPromoRemainAmt", 0);
        staminaPromoUpdatedTime = SecurityPlayerPrefs.GetLong("StaminaPromoUpdatedTime", 0L);
        // Free-charging stamina starts at the configured maximum when nothing is stored yet.
        staminaFreeChargingRemainAmt = SecurityPlayerPrefs.GetInt("StaminaFreeChargingRemainAmt", Singleton<GameMgr>.Instance.dataMgr.conf.staminaChargingTimeMax);
        staminaFreeChargingUpdatedTime = SecurityPlayerPrefs.GetLong("StaminaFreeChargingUpdatedTime", 0L);

        _tempStatus = SecurityPlayerPrefs.GetInt("TempStatus", 0);
        // If reading or deserializing throws, the catch leaves _savedResolution as it was, which
        // on a first call is the 1280x720 value from its initializer.
        try
        {
            string serializedData = SecurityPlayerPrefs.GetString("ResolutionData", string.Empty);
            if (false == string.IsNullOrEmpty(serializedData))
            {
                _savedResolution = JsonConvert.DeserializeObject<SavedResolution>(serializedData);
            }
            else
            {
                _savedResolution = new SavedResolution(1280, 720);
            }
        }
        catch (System.Exception)
        {
        }
        TryResetByCommonLocalTimeSection();
    }

    /// <summary>
    /// commonLightTimeSection only moves forward; when the local section advances, free-charging
    /// stamina refills to the maximum and its timestamp goes to 0, so the cooldown check passes at
    /// once.
    /// </summary>
    public void TryResetByCommonLocalTimeSection()
    {
        long thisLocalTimeSection = GHelper.TimeSectionByLocal();
        if (commonLightTimeSection < thisLocalTimeSection)
        {
            commonLightTimeSection = thisLocalTimeSection;
            SecurityPlayerPrefs.SetLong("CommonLightTimeSection", commonLightTimeSection);

            staminaFreeChargingRemainAmt = Singleton<GameMgr>.Instance.dataMgr.conf.staminaChargingTimeMax;
            staminaFreeChargingUpdatedTime = 0L;
            SecurityPlayerPrefs.SetInt("StaminaFreeChargingRemainAmt", staminaFreeChargingRemainAmt);
            SecurityPlayerPrefs.SetLong("StaminaFreeChargingUpdatedTime", staminaFreeChargingUpdatedTime);

            SecurityPlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Returns true if any bit of thatStatus is set; for example with _tempStatus 0b0101 and a
    /// status value of 0b0100 the mask is nonzero, so the result is true.
    /// </summary>
    public bool HasTempStatus(TempStatus thatStatus)
    {
        return false == (0 == (_tempStatus & (int)thatStatus));
    }
    /// <summary>
    /// Sets and clears flags with bitwise OR and AND-NOT, then writes the key without calling Save,
    /// leaving the flush to a later Save.
    /// </summary>
    public void IncTempStatus(TempStatus thatStatus)
    {
        _tempStatus |= (int)thatStatus;
        SecurityPlayerPrefs.SetInt("TempStatus", _tempStatus);
    }
    public void RemTempStatus(TempStatus thatStatus)
    {
        _tempStatus &= ~(int)thatStatus;
        SecurityPlayerPrefs.SetInt("TempStatus", _tempStatus);
    }

    /// <summary>
    /// Adds one promo stamina per elapsed period, up to the configured maximum, and nothing while
    /// already at the maximum.
    /// </summary>
    public void UpdateRewardStaminaVariation()
    {
        long rewardStaminaGeneratingPeriod = Singleton<GameMgr>.Instance.dataMgr.conf.staminaRewardPeriod;
        int rewardStaminaMax = Singleton<GameMgr>.Instance.dataMgr.conf.staminaRewardMax;
        long serverTimeByTimeStamp = GHelper.GetUnixTimestampWithUtc();

        if (rewardStaminaMax > staminaPromoRemainAmt)
        {
            long lastedTimeOffset = serverTimeByTimeStamp - staminaPromoUpdatedTime;
            long gainStaminaVariation = lastedTimeOffset / rewardStaminaGeneratingPeriod;
            if (0L < gainStaminaVariation)
            {
                staminaPromoRemainAmt += (int)gainStaminaVariation;
                if (rewardStaminaMax < staminaPromoRemainAmt)
                {
                    staminaPromoRemainAmt = rewardStaminaMax;
                }
                // Keeps the leftover part of a period: with period 600, last update 1000 and now
                // 2500, the offset 1500 gives 2 stamina and remainder 300, so the new timestamp is
                // 2200.
                staminaPromoUpdatedTime = serverTimeByTimeStamp - (lastedTimeOffset % rewardStaminaGeneratingPeriod);
                SecurityPlayerPrefs.SetInt("StaminaPromoRemainAmt", staminaPromoRemainAmt);
                SecurityPlayerPrefs.SetLong("StaminaPromoUpdatedTime", staminaPromoUpdatedTime);
                SecurityPlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// Spends one promo stamina, returning false when none are left.
    /// </summary>
    public bool TryConsumeRewardStamina()
    {
        int rewardStaminaMax = Singleton<GameMgr>.Instance.dataMgr.conf.staminaRewardMax;
        long serverTimeByTimeStamp = GHelper.GetUnixTimestampWithUtc();
        if (0 >= staminaPromoRemainAmt)
        {
            return false;
        }
        staminaPromoRemainAmt -= 1;
        // Restarts the regeneration clock only when this spend drops the count from full to one
        // below the maximum (3 to 2 with a maximum of 3); otherwise time already accrued toward
        // the next unit is kept.
        if (0 < rewardStaminaMax && rewardStaminaMax - 1 == staminaPromoRemainAmt)
        {
            staminaPromoUpdatedTime = serverTimeByTimeStamp;
        }
        SecurityPlayerPrefs.SetInt("StaminaPromoRemainAmt", staminaPromoRemainAmt);
        SecurityPlayerPrefs.SetLong("StaminaPromoUpdatedTime", staminaPromoUpdatedTime);
        SecurityPlayerPrefs.Save();
        return true;
    }

    public bool HasFreeChargingStaminaRemainAmt()
    {
        if (0 >= staminaFreeChargingRemainAmt)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns true once staminaChargingTimePeriod has passed since the last free charge, or right
    /// away when the stored timestamp is 0.
    /// </summary>
    public bool HasFreeChargingStaminaTime()
    {
        long serverTimeByTimeStamp = GHelper.GetUnixTimestampWithUtc();
        long thisDeadline = staminaFreeChargingUpdatedTime + Singleton<GameMgr>.Instance.dataMgr.conf.staminaChargingTimePeriod;
        if (thisDeadline > serverTimeByTimeStamp)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Both the remaining count and the cooldown must allow it; a successful spend decrements the
    /// count and stamps the current UTC time, which starts the next cooldown.
    /// </summary>
    public bool TryConsumeFreeChargingStamina()
    {
        if (false == this.HasFreeChargingStaminaRemainAmt())
        {
            return false;
        }
        if (false == this.HasFreeChargingStaminaTime())
        {
            return false;
        }
        
        staminaFreeChargingRemainAmt -= 1;
        staminaFreeChargingUpdatedTime = GHelper.GetUnixTimestampWithUtc();
        SecurityPlayerPrefs.SetInt("StaminaFreeChargingRemainAmt", staminaFreeChargingRemainAmt);
        SecurityPlayerPrefs.SetLong("StaminaFreeChargingUpdatedTime", staminaFreeChargingUpdatedTime);
        SecurityPlayerPrefs.Save();
        return true;
    }

    /// <summary>
    /// Mutates the held resolution in place, then stores it as JSON under the same key Init reads.
    /// </summary>
    public void SetResolution(int width, int height)
    {
        _savedResolution.width = width;
        _savedResolution.height = height;
        string serializedData = JsonConvert.SerializeObject(_savedResolution);
        if (false == string.IsNullOrEmpty(serializedData))
        {
            SecurityPlayerPrefs.SetString("ResolutionData", serializedData);
            SecurityPlayerPrefs.Save();
        }
    }
}
