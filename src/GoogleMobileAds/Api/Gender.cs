/*
 * Enumerates gender values, with zero as the default Unknown member.
 */
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using GoogleMobileAds.Common;

namespace GoogleMobileAds.Api
{
    public enum Gender {
        Unknown = 0,
        Male = 1,
        Female = 2
    }
}
