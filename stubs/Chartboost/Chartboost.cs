// Stand-in for the Chartboost ads SDK: caches ads at once, keeps those shown.
#pragma warning disable CS0414
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK;

public enum CBImpressionError { Internal, NoAdFound }

public class CBLocation(string name)
{
    public static readonly CBLocation Startup = new("Startup"), MainMenu = new("Main Menu");

    public override string ToString() => name;
}

public class Chartboost : MonoBehaviour
{
    public static event Action<bool> didInitialize;
    public static event Action<CBLocation> didCacheInterstitial, didCacheMoreApps;
    public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadMoreApps;
    public static readonly List<string> Shown = new();
    static readonly HashSet<string> Cached = new();

    static Chartboost()
    {
        Engine.Resetting += () =>
        {
            Cached.Clear();
            Shown.Clear();
            didInitialize = null;
            didCacheInterstitial = didCacheMoreApps = null;
            didFailToLoadInterstitial = didFailToLoadMoreApps = null;
        };
    }

    private void Start() => didInitialize?.Invoke(true);
    public static void cacheInterstitial(CBLocation location) => Cache("Interstitial ", location, didCacheInterstitial);
    public static bool hasInterstitial(CBLocation location) => Cached.Contains("Interstitial " + location);
    public static void showInterstitial(CBLocation location) => Show("Interstitial " + location);
    public static void cacheMoreApps(CBLocation location) => Cache("MoreApps ", location, didCacheMoreApps);
    public static bool hasMoreApps(CBLocation location) => Cached.Contains("MoreApps " + location);
    public static void showMoreApps(CBLocation location) => Show("MoreApps " + location);

    public static void setShouldDisplayLoadingViewForMoreApps(bool shouldDisplay)
    {
    }

    /// <summary>
    /// Caching here always succeeds at once and raises the cache event synchronously. The real SDK
    /// loads ads over the network and may raise the failure events, which this stub never raises.
    /// </summary>
    static void Cache(string kind, CBLocation location, Action<CBLocation> cached)
    {
        Cached.Add(kind + location);
        cached?.Invoke(location);
    }

    static void Show(string ad)
    {
        if (Cached.Remove(ad))
        {
            Shown.Add(ad);
        }
    }
}
