// Stand-in for the Supersonic ads SDK: ads play through at once; offers pay credits.
#pragma warning disable CS0067
using System;
using System.Collections.Generic;

public class SupersonicError(int code, string description)
{
    public readonly int code = code;
    public readonly string description = description;
}

public class SupersonicPlacement(string name, string rewardName, int rewardAmount)
{
    public readonly string name = name, rewardName = rewardName;
    public readonly int rewardAmount = rewardAmount;
}

public static class SupersonicEvents
{
    public static event Action onRewardedVideoInitSuccessEvent, onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onVideoStartEvent,
        onVideoEndEvent, onInterstitialInitSuccessEvent, onInterstitialReadyEvent, onInterstitialShowSuccessEvent, onInterstitialClickEvent,
        onInterstitialOpenEvent, onInterstitialCloseEvent, onOfferwallInitSuccessEvent, onOfferwallOpenedEvent, onOfferwallClosedEvent;
    public static event Action<SupersonicError> onRewardedVideoInitFailEvent, onInterstitialInitFailedEvent, onInterstitialLoadFailedEvent,
        onInterstitialShowFailedEvent, onOfferwallInitFailEvent, onOfferwallShowFailEvent, onGetOfferwallCreditsFailEvent;
    public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<bool> onVideoAvailabilityChangedEvent;
    public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;

    public class Agent
    {
        bool _videoAvailable, _interstitialReady;
        int _credits, _totalCredits;

        public bool IsOfferwallOpen { get; private set; }

        public void start()
        {
        }

        public void reportAppStarted()
        {
        }

        public void validateIntegration()
        {
        }

        public void onPause()
        {
        }

        public void onResume()
        {
        }

        public void initRewardedVideo(string appKey, string userId)
        {
            onRewardedVideoInitSuccessEvent?.Invoke();
            SetRewardedVideoAvailable(true);
        }

        public void initInterstitial(string appKey, string userId) => onInterstitialInitSuccessEvent?.Invoke();
        public void initOfferwall(string appKey, string userId) => onOfferwallInitSuccessEvent?.Invoke();
        public bool isRewardedVideoAvailable() => _videoAvailable;
        public bool isInterstitialReady() => _interstitialReady;

        public void showRewardedVideo()
        {
            if (_videoAvailable)
            {
                onRewardedVideoAdOpenedEvent?.Invoke();
                onVideoStartEvent?.Invoke();
                onVideoEndEvent?.Invoke();
                onRewardedVideoAdRewardedEvent?.Invoke(new SupersonicPlacement("DefaultRewardedVideo", "Coins", 1));
                onRewardedVideoAdClosedEvent?.Invoke();
            }
        }

        public void loadInterstitial()
        {
            _interstitialReady = true;
            onInterstitialReadyEvent?.Invoke();
        }

        public void showInterstitial()
        {
            if (!_interstitialReady)
            {
                onInterstitialShowFailedEvent?.Invoke(new SupersonicError(509, "No ads to show"));
                return;
            }
            _interstitialReady = false;
            onInterstitialOpenEvent?.Invoke();
            onInterstitialShowSuccessEvent?.Invoke();
            onInterstitialCloseEvent?.Invoke();
        }

        public void showOfferwall()
        {
            IsOfferwallOpen = true;
            onOfferwallOpenedEvent?.Invoke();
        }

        public void getOfferwallCredits()
        {
            var credits = new Dictionary<string, object> { ["credits"] = _credits, ["totalCredits"] = _totalCredits };
            _credits = 0;
            onOfferwallAdCreditedEvent?.Invoke(credits);
        }

        public void AddOfferwallCredits(int credits)
        {
            _credits += credits;
            _totalCredits += credits;
        }

        public void SetRewardedVideoAvailable(bool available)
        {
            _videoAvailable = available;
            onVideoAvailabilityChangedEvent?.Invoke(available);
        }
    }
}

public static class Supersonic
{
    static Supersonic()
    {
        UnityEngine.Engine.Resetting += () => Agent = new();
    }

    public static SupersonicEvents.Agent Agent { get; private set; } = new();
}
