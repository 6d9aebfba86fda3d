/*
 * Declares the video ad zone kinds and a two-string ad statistics callback.
 */
using UnityEngine;

public enum ADCVideoZoneType
{
    None = 0,
    Interstitial,
    V4VC,
}

public delegate void DelAdStats(string act, string label);
