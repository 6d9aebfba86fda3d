// Stand-in for the Google Mobile Ads (AdMob) Unity plug-in's ad classes: BannerView, InterstitialAd,
// RewardBasedVideoAd, AdRequest and its Builder, AdSize and the event arguments. No ad network is reached:
// a load succeeds at once, an interstitial "shows" and closes at once, banners print show and hide.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("smart banner");
        public static readonly AdSize MediumRectangle = new AdSize("300x250");

        readonly string name;

        AdSize(string name) { this.name = name; }

        public override string ToString() { return name; }
    }

    public class AdRequest
    {
        readonly List<string> keywords = new List<string>();
        readonly Dictionary<string, string> extras = new Dictionary<string, string>();
        bool? childDirected;

        public override string ToString()
        {
            var parts = new List<string>();
            if (keywords.Count > 0) parts.Add("keywords " + string.Join(",", keywords));
            if (childDirected.HasValue) parts.Add("child-directed " + childDirected.Value);
            foreach (var e in extras) parts.Add(e.Key + "=" + e.Value);
            return "[" + string.Join("; ", parts) + "]";
        }

        public class Builder
        {
            readonly AdRequest request = new AdRequest();

            public Builder AddKeyword(string keyword) { request.keywords.Add(keyword); return this; }
            public Builder TagForChildDirectedTreatment(bool tag) { request.childDirected = tag; return this; }
            public Builder AddExtra(string key, string value) { request.extras[key] = value; return this; }
            public AdRequest Build() { return request; }
        }
    }

    /// <summary>
    /// The real plug-in's failure arguments carry a Message. These carry nothing, and
    /// OnAdFailedToLoad and OnAdLeavingApplication are never raised here.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    /// <summary>
    /// The real Reward carries a Type and an Amount. This one carries nothing.
    /// </summary>
    public class Reward : EventArgs
    {
    }

    /// <summary>The events that every ad kind raises, and the printing.</summary>
    public abstract class AdBase
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        protected abstract string Kind { get; }

        protected void Print(string what) { Debug.Log("AdMob " + Kind + ": " + what); }

        protected void Loaded(AdRequest request)
        {
            Print("loaded " + request);
            if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty);
        }

        /// <summary>Full screen at once, then closed at once.</summary>
        protected void OpenAndClose()
        {
            Print("shown");
            if (OnAdOpening != null) OnAdOpening(this, EventArgs.Empty);
            Print("closed");
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }

    public class BannerView : AdBase
    {
        readonly string unitID;
        readonly AdSize size;
        readonly AdPosition position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            unitID = adUnitId;
            size = adSize;
            this.position = position;
        }

        protected override string Kind { get { return "banner " + unitID + " " + size + " " + position; } }

        public void LoadAd(AdRequest request) { Loaded(request); }
        public void Show() { Print("show"); }
        public void Hide() { Print("hide"); }
        public void Destroy() { Print("destroyed"); }
    }

    public class InterstitialAd : AdBase
    {
        readonly string unitID;
        bool loaded;

        public InterstitialAd(string adUnitId) { unitID = adUnitId; }

        protected override string Kind { get { return "interstitial " + unitID; } }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            Loaded(request);
        }

        public bool IsLoaded() { return loaded; }

        /// <summary>A loaded ad is shown once; showing again needs a new load.</summary>
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            OpenAndClose();
        }

        public void Destroy()
        {
            loaded = false;
            Print("destroyed");
        }
    }

    /// <summary>
    /// There is no Show or IsLoaded here, and OnAdStarted and OnAdRewarded are never raised. In the
    /// real plug-in they are raised when a loaded video plays and when it is watched through.
    /// </summary>
    public class RewardBasedVideoAd : AdBase
    {
        public static readonly RewardBasedVideoAd Instance = new RewardBasedVideoAd();

        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        string unitID;

        RewardBasedVideoAd() { }

        protected override string Kind { get { return "reward video " + unitID; } }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            unitID = adUnitId;
            Loaded(request);
        }
    }
}
