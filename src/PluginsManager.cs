/*
 * Connects the game to outside services from one Unity singleton: Supersonic and Chartboost ads,
 * Unity IAP purchases, Google Play Games through the Social API, Facebook app links and analytics,
 * AppMetrica, AdWords conversion reporting, local and OneSignal push notifications, and UniRate
 * prompts. Init starts all of them, and its order matters: the advertising ID is read before
 * Supersonic needs it, and cached remote config is loaded before IAP builds its product list from
 * it. Remote config comes from a local BSON file first and is then refreshed from a URL in a
 * coroutine. Game code gets results through the public Action fields. The rewarded-video cooldown
 * counter is kept across app pauses with GameSettings and a local notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

using ChartboostSDK;
using Facebook.Unity;
using I2.Loc;
using Newtonsoft.Json;
using QuavaRa.LevelCreator;
using UnitySimpleNotifier;
using UnityEngine;
using UnityEngine.Purchasing;

namespace QuavaRa
{
	/// <summary>
	/// Also the Unity IAP store listener, so UnityPurchasing calls OnInitialized,
	/// OnInitializeFailed, ProcessPurchase and OnPurchaseFailed on this instance after
	/// InAppPurchasesInit passes it in.
	/// </summary>
	[Prefab("PluginsManager")]
	public class PluginsManager : SingletonMonoBehaviour<PluginsManager>, IStoreListener
	{
		// id for deep links
		public const string ActionKey = "action";
		public const string ShopKey   = "shop";

		/// <summary>
		/// Seconds that ShowInterstitialAdWithTimeout waits, through
		/// CoroutineUtilities.WaitForRealTime, before it checks a second time whether an
		/// interstitial is ready.
		/// </summary>
		[SerializeField]
		private float _interstitialTimeout;

		/// <summary>
		/// Fetched by RemoteDataUpdateRoutine; the response body is used only if it is valid JSON
		/// that converts to RemoteData.
		/// </summary>
		[SerializeField]
        private string _remoteDataUrl;

        /// <summary>
        /// Hidden from the default inspector but still serialized, so a value assigned through the
        /// property is saved with the object; the hidden fields below work the same way.
        /// </summary>
        [HideInInspector][SerializeField]
        private string _appAppleId;

        public string AppAppleId
        {
            get{ return _appAppleId; }
            set{ _appAppleId = value; }
        }

        [HideInInspector][SerializeField]
		private string _androidPackageId;

        public string AndroidPackageId
        {
            get{ return _androidPackageId; }
            set{ _androidPackageId = value; }
        }

        /// <summary>
        /// Its Value is the app key passed to all three Supersonic init calls in SuperSonicInit.
        /// </summary>
        [HideInInspector][SerializeField]
        private PlatformDependentData _superSonicAppKey;

        public PlatformDependentData SuperSonicAppKey
        {
            get{ return _superSonicAppKey; }
            set{ _superSonicAppKey = value; }
        }

        [HideInInspector][SerializeField]
        private string _appMetricaApiKey;

        public string AppMetricaApiKey
        {
            get{ return _appMetricaApiKey; }
            set{ _appMetricaApiKey = value; }
        }

        /// <summary>
        /// Passed to OneSignal.StartInit together with _googleProjectNumber.
        /// </summary>
        [HideInInspector][SerializeField]
        private string _oneSignalAppId;

        public string OneSignalAppId
        { 
            get{ return _oneSignalAppId; }
            set{ _oneSignalAppId = value; }
        }

        [HideInInspector][SerializeField]
        private string _googleProjectNumber;

        public string GoogleProjectNumber
        {
            get{ return _googleProjectNumber; }
            set{ _googleProjectNumber = value; }
        }

        /// <summary>
        /// This and the other AdWords fields below go to AdWordsConversionReporter.Init at the
        /// start of Init.
        /// </summary>
        [HideInInspector][SerializeField]
        private string _adWordsTrackingId;

        public string AdWordsTrackingId
        {
            get{ return _adWordsTrackingId; }
            set{ _adWordsTrackingId = value; }
        }

        [HideInInspector][SerializeField]
        private string _adWordsTrackingValue;

        public string AdWordsTrackingValue
        {
            get{ return _adWordsTrackingValue; }
            set{ _adWordsTrackingValue = value; }
        }
        [HideInInspector][SerializeField]
        private string _adWordsTrackingAndroidLabel;

        public string AdWordsTrackingAndroidLabel
        {
            get{ return _adWordsTrackingAndroidLabel; }
            set{ _adWordsTrackingAndroidLabel = value; }
        }
        [HideInInspector][SerializeField]
        private string _adWordsTrackingiOSLabel;

        public string AdWordsTrackingiOSLabel
        {
            get{ return _adWordsTrackingiOSLabel; }
            set{ _adWordsTrackingiOSLabel = value; }
        }

        /// <summary>
        /// FacebookAppInvite turns this and _appInvitePreviewLink into Uri objects, and the Uri
        /// constructor throws on a null or malformed string, so both must hold absolute URIs before
        /// an invite is sent.
        /// </summary>
        [HideInInspector][SerializeField]
        private string _appLink;

        public string AppLink
        {
            get{ return _appLink; }
            set{ _appLink = value; }
        }

        [HideInInspector][SerializeField]
        private string _appInvitePreviewLink;

        public string AppInvitePreviewLink
        {
            get{ return _appInvitePreviewLink; }
            set{ _appInvitePreviewLink = value; }
        }

        /// <summary>
        /// Inspector defaults that RemoteDataInit uses to build RemoteData when no cached file
        /// exists; once a cache exists, the store reads _remoteData.InAppItems instead.
        /// </summary>
        [SerializeField]
        private List<InAppDataWithId> _inAppItems;

        public List<InAppDataWithId> InAppItems
        {
            get{ return _inAppItems; }
            set{ _inAppItems = value; }
        }

        /// <summary>
        /// Fallback wheel contents, used in the same way as _inAppItems only when the RemoteData
        /// cache file is missing.
        /// </summary>
        [SerializeField]
		private List<WheelItem> _wheelItems;

        /// <summary>
        /// Replaced as a whole by the cache load, by the built-in fallback, or by a successful
        /// download. Both ShouldShow properties read thresholds from it, so they must not be read
        /// before Init.
        /// </summary>
        private RemoteData _remoteData;

        public RemoteData RemoteData
        {
            get{ return _remoteData; }
            set{ _remoteData = value; }
        }

        /// <summary>
        /// Read before the GameSettings flag is cleared, so it stays true for this whole session;
        /// OnFacebookInitialized uses it to choose a deferred app link over a normal one.
        /// </summary>
        private bool _isFirstLaunch;

        public bool IsFirstLaunch
        {
            get{ return _isFirstLaunch; }
        }

        /// <summary>
        /// Counted up by callers and compared with RemoteData.InterstitialLevelFrequency; nothing
        /// in this class resets it.
        /// </summary>
        private int _passedLevelsToInterstitial;

        public int PassedLevelsToInterstitial
        {
            get{ return _passedLevelsToInterstitial; }
            set{ _passedLevelsToInterstitial = value; }
        }

        /// <summary>
        /// Reads through Instance, not this object. With InterstitialLevelFrequency 3, a counter of
        /// 2 gives false and 3 or more gives true; reading it does not reset the counter.
        /// </summary>
        public bool ShouldShowCompleteInterstitial
        {
            get{ return PluginsManager.Instance.PassedLevelsToInterstitial >= PluginsManager.Instance.RemoteData.InterstitialLevelFrequency; }
        }

        private int _passedRestartsToInterstitial;

        public int PassedRestartsToInterstitial
        {
            get{ return _passedRestartsToInterstitial; }
            set{ _passedRestartsToInterstitial = value; }
        }

        /// <summary>
        /// Same test for restarts: with RestartsToInterstitial 5, the counter must reach 5 before
        /// this returns true.
        /// </summary>
        public bool ShouldShowRestartInterstitial
        {
            get{ return PluginsManager.Instance.PassedRestartsToInterstitial >= PluginsManager.Instance.RemoteData.RestartsToInterstitial; }
        }

        /// <summary>
        /// The Google advertising ID, or an empty string when the Java lookup throws; Supersonic
        /// receives it as the user ID for every ad unit.
        /// </summary>
        private string _advertisementId;
        /// <summary>
        /// Set to true when the advertising ID lookup fails.
        /// </summary>
        private bool _isLimitAdTracking;

        // callback actions
        public Action OnInterstitialAdHide;
        /// <summary>
        /// Each callback field is invoked only after a null check, so leaving one unassigned is
        /// allowed. Assigning with = replaces every earlier listener, while += adds one.
        /// </summary>
        public Action OnRewardedVideoCompleted;
        public Action OnRewardedVideoTimerExpired;
        public Action<Product> OnPurchaseInAppCompleted;
        public Action<Product, PurchaseFailureReason> OnPurchaseInAppFailed;
        public Action<bool> OnPurchasesRestored;
        /// <summary>
        /// Raised at the end of OnApplicationPause, after audio muting and cooldown saving have
        /// already happened.
        /// </summary>
        public Action<bool> OnGamePause;
        /// <summary>
        /// Receives only positive credit counts from OnOfferwallAdCreditedEvent.
        /// </summary>
        public Action<int> OnSupersonicOfferwallCredits;

        /// <summary>
        /// Seconds per countdown step; the timer removes one unit per tick, so the cooldown is
        /// measured in seconds.
        /// </summary>
        private const int _timerTick = 1;

        /// <summary>
        /// Remaining rewarded-video cooldown in seconds. The timer coroutine, OnApplicationPause
        /// and the public property all read and write this field.
        /// </summary>
        private int _rewardedVideoCooldown;
        /// <summary>
        /// Non-null once RewardedVideoTimer has started a countdown; OnApplicationPause uses it to
        /// choose between starting a new countdown and adjusting the current one.
        /// </summary>
        private Coroutine _rewardedVideoTimer;
        /// <summary>
        /// Null until Unity IAP calls OnInitialized, and PurchaseItem calls it without a check, so
        /// purchases must wait for a successful init.
        /// </summary>
        private IStoreController _storeController;
        private IAppleExtensions _appleExtensions;

        /// <summary>
        /// Protected so outside code cannot construct it; the object is reached through the
        /// singleton Instance.
        /// </summary>
        protected PluginsManager()
        {
        }

        /// <summary>
        /// Removes the handlers added in SuperSonicInit and UniRateInit, so the static Supersonic
        /// events and the UniRate singleton stop calling into a destroyed component.
        /// </summary>
        protected override void OnDestroy()
        {
            base.OnDestroy();

            UniRate.Instance.OnUserAttemptToRate -= OnUserAttemptToRate;
            UniRate.Instance.OnUserDeclinedToRate -= OnUserDeclinedToRate;
            UniRate.Instance.OnUserWantReminderToRate -= OnUserWantReminderToRate;

            SupersonicEvents.onRewardedVideoInitSuccessEvent -= OnRewardedVideoInitSuccessEvent;
            SupersonicEvents.onRewardedVideoInitFailEvent -= OnRewardedVideoInitFailEvent;
            SupersonicEvents.onRewardedVideoAdOpenedEvent -= OnRewardedVideoAdOpenedEvent;
            SupersonicEvents.onRewardedVideoAdRewardedEvent -= OnRewardedVideoAdRewardedEvent;
            SupersonicEvents.onRewardedVideoAdClosedEvent -= OnRewardedVideoAdClosedEvent;
            SupersonicEvents.onVideoAvailabilityChangedEvent -= OnVideoAvailabilityChangedEvent;
            SupersonicEvents.onVideoStartEvent -= OnVideoStartEvent;
            SupersonicEvents.onVideoEndEvent -= OnVideoEndEvent;
            SupersonicEvents.onInterstitialInitSuccessEvent -= OnInterstitialInitSuccessEvent;
            SupersonicEvents.onInterstitialInitFailedEvent -= OnInterstitialInitFailEvent;
            SupersonicEvents.onInterstitialReadyEvent -= OnInterstitialReadyEvent;
            SupersonicEvents.onInterstitialLoadFailedEvent -= OnInterstitialLoadFailedEvent;
            SupersonicEvents.onInterstitialShowSuccessEvent -= OnInterstitialShowSuccessEvent;
            SupersonicEvents.onInterstitialShowFailedEvent -= OnInterstitialShowFailEvent;
            SupersonicEvents.onInterstitialClickEvent -= OnInterstitialAdClickedEvent;
            SupersonicEvents.onInterstitialOpenEvent -= OnInterstitialAdOpenedEvent;
            SupersonicEvents.onInterstitialCloseEvent -= OnInterstitialAdClosedEvent;
            SupersonicEvents.onOfferwallInitSuccessEvent -= OnOfferwallInitSuccessEvent;
            SupersonicEvents.onOfferwallInitFailEvent -= OnOfferwallInitFailEvent;
            SupersonicEvents.onOfferwallOpenedEvent -= OnOfferwallOpenedEvent;
            SupersonicEvents.onOfferwallAdCreditedEvent -= OnOfferwallAdCreditedEvent;
            SupersonicEvents.onOfferwallClosedEvent -= OnOfferwallClosedEvent;
            SupersonicEvents.onOfferwallShowFailEvent -= OnOfferwallShowFailEvent;
            SupersonicEvents.onGetOfferwallCreditsFailEvent -= OnGetOfferwallCreditsFailEvent;
        }

        public void Init()
        {
            // The saved first-launch flag is cleared right away, so only the first session ever
            // sees true; _isFirstLaunch keeps the value for the rest of this session.
            _isFirstLaunch = GameSettings.IsFirstLaunch;
            if (_isFirstLaunch)
            {
                GameSettings.IsFirstLaunch = !_isFirstLaunch;
            }

			AdWordsConversionReporter.Init(_adWordsTrackingId, true, _adWordsTrackingAndroidLabel, _adWordsTrackingiOSLabel, _adWordsTrackingValue);

            // Must run before SuperSonicInit, which passes _advertisementId to every Supersonic
            // init call.
            GetAdvertisementIdAndTrackingEnabled();
			GameServiceInit();
			ChartboostInit();
			SuperSonicInit();
            // Must come before InAppPurchasesInit, which reads _remoteData.InAppItems. The
            // download started next finishes later, so a newer product list is registered only on
            // a later launch, when this call loads the saved file.
            RemoteDataInit();
            InAppPurchasesInit();
            // Only starts a coroutine and returns at once; the download completes on later frames.
            RemoteDataUpdate();
			// OnFacebookInitialized runs when the SDK is ready and is where app links are first
			// read.
			FB.Init(OnFacebookInitialized, OnHideUnity);
            SimpleNotifier.RegisterForNotifications();
            OneSignalInit();
            UniRateInit();
        }

        /// <summary>
        /// Unity calls this on pause and resume. On pause it saves the remaining cooldown with a
        /// timestamp and schedules a notification. On resume it subtracts the time spent away and
        /// then clears the saved state.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            SingletonMonoBehaviour<AudioManager>.Instance.MuteAudio(pause);

            // if we focus out
            if (pause)
            {
                Supersonic.Agent.onPause();
                if (_rewardedVideoCooldown > 0)
                {
                    GameSettings.RewardedVideoCooldown = _rewardedVideoCooldown;
                    // Saved as a string in the seconds-based form of ConvertToTimestamp, so the
                    // resume branch can subtract it from the current time.
                    GameSettings.LastTimestamp = ConvertToTimestamp(DateTime.Now).ToString();
                    GameSettings.Sync();
                    // Fires when the cooldown would end, since the in-game timer does not run
                    // while the app is paused.
                    ScheduleLocalNotification(_rewardedVideoCooldown);
                }
            }
            else
            {
                Supersonic.Agent.onResume();
                if (FB.IsInitialized)
                {
                    FB.GetAppLink(GetAppLinkCallback);
                }
                // if we focus in
                if (GameSettings.RewardedVideoCooldown > 0)
                {
                    double lastTime;
                    // When parsing fails, lastTime stays 0, the elapsed time becomes very large,
                    // and the remaining cooldown works out to 0.
                    double.TryParse(GameSettings.LastTimestamp, out lastTime);
                    double nowTime = ConvertToTimestamp(DateTime.Now);
                    int deltaTime = (int) (nowTime - lastTime);
                    // Example: 120 seconds saved at time 1000 and resumed at 1050 gives deltaTime
                    // 50 and delta 70. A resume at 1200 would give a negative result, which is
                    // clamped to 0.
                    int delta = GameSettings.RewardedVideoCooldown - deltaTime > 0 ? GameSettings.RewardedVideoCooldown - deltaTime : 0;
                    // A new countdown starts only when none has started and time remains. If one
                    // exists, writing the field below changes what its loop counts down from,
                    // because the loop rereads the field on every tick.
                    if (_rewardedVideoTimer == null && delta > 0)
                    {
                        RewardedVideoTimer(delta);
                    }
                    else if (_rewardedVideoTimer != null)
                    {
                        _rewardedVideoCooldown = delta;
                    }

                    // Clearing the saved values keeps a later resume that had no pause before it
                    // from applying the same cooldown twice.
                    GameSettings.RewardedVideoCooldown = 0;
                    GameSettings.LastTimestamp = "0";
                    GameSettings.Sync();
                    // Cancels every scheduled local notification, not only the cooldown one,
                    // because the player is back in the game.
                    CancelAllNotificaions();
                }
            }

            if (OnGamePause != null)
            {
                OnGamePause(pause);
            }
        }

        /// <summary>
        /// Subtracts the Unix epoch, expressed in local time, from the value, so passing
        /// DateTime.Now gives roughly Unix seconds as a fractional number. Only the cooldown math
        /// uses it, comparing two results of this method.
        /// </summary>
        public double ConvertToTimestamp(DateTime value)
        {
            TimeSpan span = (value - new DateTime(1970, 1, 1, 0, 0, 0, 0).ToLocalTime());
            return span.TotalSeconds;
        }

        /// <summary>
        /// A cached file takes priority. Without one, defaults are built from the inspector lists
        /// and saved, so the next launch reads the file instead.
        /// </summary>
        private void RemoteDataInit()
        {
            if (ResourcesUtility.CheckIfDataFileExists("RemoteData", "dat"))
            {
                _remoteData = ResourcesUtility.LoadDataFromBson<RemoteData>("RemoteData", "dat");
            }
            else
            {
                _remoteData = new RemoteData(_inAppItems, _wheelItems);

                ResourcesUtility.SaveDataToBson(_remoteData, "RemoteData", "dat");
            }
        }

        private void RemoteDataUpdate()
        {
            StartCoroutine(RemoteDataUpdateRoutine());
        }

        /// <summary>
        /// Replaces and re-caches _remoteData only when the request has no error and the text is
        /// valid JSON; any other result keeps the config that is already loaded.
        /// </summary>
        private IEnumerator RemoteDataUpdateRoutine()
        {
            WWW www = new WWW(_remoteDataUrl);
            if (www == null)
            {
                yield break;
            }

            // Suspends the coroutine until the WWW request finishes.
            yield return www;
            if (String.IsNullOrEmpty(www.error) && www.text != null)
            {
                string jsonString = www.text;
                if (ResourcesUtility.IsValidJSON(jsonString))
                {
                    _remoteData = ResourcesUtility.ConvertJsonToData<RemoteData>(jsonString);
                    ResourcesUtility.SaveDataToBson(_remoteData, "RemoteData", "dat");
                }
            }
        }

        /// <summary>
        /// Setting this while a countdown runs changes how much time is left, because the loop
        /// rereads the field; setting it does not start a countdown.
        /// </summary>
        public int RewardedVideoCooldown
        {
            get{ return _rewardedVideoCooldown; }
            set{ _rewardedVideoCooldown = value; }
        }

        /// <summary>
        /// Uses JNI to pass the current Unity activity to AdvertisingIdClient.getAdvertisingIdInfo.
        /// If an AndroidJavaException is thrown, it falls back to an empty ID with limited
        /// tracking.
        /// </summary>
        private void GetAdvertisementIdAndTrackingEnabled()
        {
            try
            {
                AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

                AndroidJavaClass client = new AndroidJavaClass("com.google.android.gms.ads.identifier.AdvertisingIdClient");
                AndroidJavaObject info = client.CallStatic<AndroidJavaObject>("getAdvertisingIdInfo", currentActivity);
                
                _advertisementId = info.Call<string>("getId").ToString();
                _isLimitAdTracking = info.Call<bool>("isLimitAdTrackingEnabled");
            }
            catch (AndroidJavaException)
            {
                _advertisementId = string.Empty;
                _isLimitAdTracking = true;
            }
        }

        #region RewardedVideo

        /// <summary>
        /// Subscribes to every Supersonic event before starting the agent, so init results are not
        /// missed. Then it initializes rewarded video, interstitial and offerwall with the same app
        /// key and advertising ID.
        /// </summary>
        private void SuperSonicInit()
        {
            //////////////////////
            // RewardedVideo Api
            //////////////////////

            SupersonicEvents.onRewardedVideoInitSuccessEvent += OnRewardedVideoInitSuccessEvent;
            SupersonicEvents.onRewardedVideoInitFailEvent += OnRewardedVideoInitFailEvent;
            SupersonicEvents.onRewardedVideoAdOpenedEvent += OnRewardedVideoAdOpenedEvent;
            SupersonicEvents.onRewardedVideoAdRewardedEvent += OnRewardedVideoAdRewardedEvent;
            SupersonicEvents.onRewardedVideoAdClosedEvent += OnRewardedVideoAdClosedEvent;
            SupersonicEvents.onVideoAvailabilityChangedEvent += OnVideoAvailabilityChangedEvent;
            SupersonicEvents.onVideoStartEvent += OnVideoStartEvent;
            SupersonicEvents.onVideoEndEvent += OnVideoEndEvent;

            //////////////////////
            // Interstitial Api
            //////////////////////

            SupersonicEvents.onInterstitialInitSuccessEvent += OnInterstitialInitSuccessEvent;
            SupersonicEvents.onInterstitialInitFailedEvent += OnInterstitialInitFailEvent;
            SupersonicEvents.onInterstitialReadyEvent += OnInterstitialReadyEvent;
            SupersonicEvents.onInterstitialLoadFailedEvent += OnInterstitialLoadFailedEvent;
            SupersonicEvents.onInterstitialShowSuccessEvent += OnInterstitialShowSuccessEvent;
            SupersonicEvents.onInterstitialShowFailedEvent += OnInterstitialShowFailEvent;
            SupersonicEvents.onInterstitialClickEvent += OnInterstitialAdClickedEvent;
            SupersonicEvents.onInterstitialOpenEvent += OnInterstitialAdOpenedEvent;
            SupersonicEvents.onInterstitialCloseEvent += OnInterstitialAdClosedEvent;

            //////////////////////
            // OfferWall Api
            //////////////////////

            SupersonicEvents.onOfferwallInitSuccessEvent += OnOfferwallInitSuccessEvent;
            SupersonicEvents.onOfferwallInitFailEvent += OnOfferwallInitFailEvent;
            SupersonicEvents.onOfferwallOpenedEvent += OnOfferwallOpenedEvent;
            SupersonicEvents.onOfferwallAdCreditedEvent += OnOfferwallAdCreditedEvent;
            SupersonicEvents.onOfferwallClosedEvent += OnOfferwallClosedEvent;
            SupersonicEvents.onOfferwallShowFailEvent += OnOfferwallShowFailEvent;
            SupersonicEvents.onGetOfferwallCreditsFailEvent += OnGetOfferwallCreditsFailEvent;

            ///////////////////////
            // OfferWall Api END
            ///////////////////////

            //Start Supersonic Session
            Supersonic.Agent.start();

            //Report Controller instance staretd
            Supersonic.Agent.reportAppStarted();

            string appKey = _superSonicAppKey.Value;

            Supersonic.Agent.initRewardedVideo(appKey, _advertisementId);
            Supersonic.Agent.initInterstitial(appKey, _advertisementId);
            Supersonic.Agent.initOfferwall(appKey, _advertisementId);
        }

        public void ValidateSuperSonicIntegration()
        {
            Supersonic.Agent.validateIntegration();
        }

        /// <summary>
        /// These empty handlers belong to the subscribe and unsubscribe pairs but do nothing when
        /// raised; the same holds for the other empty handlers in the ad regions.
        /// </summary>
        private void OnRewardedVideoInitSuccessEvent()
        {
        }

        private void OnRewardedVideoInitFailEvent(SupersonicError error)
        {
        }

        /// <summary>
        /// Muting here and unmuting in the close handler keep game audio silent while the video
        /// plays.
        /// </summary>
        private void OnRewardedVideoAdOpenedEvent()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.MuteAudio(true);
        }

        private void OnRewardedVideoAdClosedEvent()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.MuteAudio(false);
        }

        private void OnVideoAvailabilityChangedEvent(bool available)
        {
        }

        /// <summary>
        /// Asks the SDK each time it is read; the value is not cached.
        /// </summary>
        public bool RewardedVideoAvailable
        {
            get{ return Supersonic.Agent.isRewardedVideoAvailable(); }
        }

        /// <summary>
        /// Does nothing when no video is available, and then no callback fires, so callers should
        /// check RewardedVideoAvailable first.
        /// </summary>
        public void ShowRewardedVideo()
        {
            if (RewardedVideoAvailable)
            {
                Supersonic.Agent.showRewardedVideo();
            }
        }

        private void OnVideoStartEvent()
        {
        }

        private void OnVideoEndEvent()
        {
        }

        /// <summary>
        /// Grants the reward through OnRewardedVideoCompleted; the placement details are not used.
        /// </summary>
        private void OnRewardedVideoAdRewardedEvent(SupersonicPlacement placement)
        {
            if (OnRewardedVideoCompleted != null)
            {
                OnRewardedVideoCompleted();
            }
        }

        /// <summary>
        /// Starts a coroutine that counts down the shared _rewardedVideoCooldown field and keeps
        /// only the newest handle; OnApplicationPause starts it only when _rewardedVideoTimer is
        /// null.
        /// </summary>
        public void RewardedVideoTimer(int time)
        {
            _rewardedVideoTimer = StartCoroutine(RewardedVideoTimerRoutine(time));
        }

        /// <summary>
        /// Counts in scaled game time with WaitForSeconds. For time 3 the counter goes 3, 2, 1, 0
        /// about one second apart, and then OnRewardedVideoTimerExpired fires.
        /// </summary>
        private IEnumerator RewardedVideoTimerRoutine(int time)
        {
            _rewardedVideoCooldown = time;
            while (_rewardedVideoCooldown > 0)
            {
                yield return new WaitForSeconds(_timerTick);
                _rewardedVideoCooldown--;
            }

            // Forces exactly 0 in case the field was set below zero from outside while the loop
            // ran.
            _rewardedVideoCooldown = 0;
            if (OnRewardedVideoTimerExpired != null)
            {
                OnRewardedVideoTimerExpired();
            }

            yield return null;
        }

        #endregion
        #region Interstitial

        private void OnInterstitialInitSuccessEvent()
        {
        }

        private void OnInterstitialInitFailEvent(SupersonicError error)
        {
        }

        private void OnInterstitialReadyEvent()
        {
        }

        private void OnInterstitialLoadFailedEvent(SupersonicError error)
        {
        }

        private void OnInterstitialShowSuccessEvent()
        {
        }

        /// <summary>
        /// A failed show still raises OnInterstitialAdHide, so game flow waiting on the ad
        /// continues as if it had closed.
        /// </summary>
        private void OnInterstitialShowFailEvent(SupersonicError error)
        {
            if (OnInterstitialAdHide != null)
            {
                OnInterstitialAdHide();
            }
        }

        private void OnInterstitialAdClickedEvent()
        {
        }

        private void OnInterstitialAdOpenedEvent()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.MuteAudio(true);
        }

        /// <summary>
        /// Unmutes audio and then raises OnInterstitialAdHide, so listeners resume with sound
        /// already on.
        /// </summary>
        private void OnInterstitialAdClosedEvent()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.MuteAudio(false);
            if (OnInterstitialAdHide != null)
            {
                OnInterstitialAdHide();
            }
        }

        /// <summary>
        /// Asks Supersonic to load an interstitial ahead of time; ShowInterstitialAd can only show
        /// one that is ready.
        /// </summary>
        public void FetchInterstitialAd()
        {
            Supersonic.Agent.loadInterstitial();
        }

        public void ShowInterstitialAd()
        {
            StartCoroutine(ShowInterstitialAdWithTimeout());
        }

        /// <summary>
        /// Has a side effect: when it returns true, the interstitial has already been shown.
        /// </summary>
        private bool CheckInterstitial()
        {
            if (Supersonic.Agent.isInterstitialReady())
            {
                Supersonic.Agent.showInterstitial();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks twice, not in a loop. It tries at once and again after _interstitialTimeout. If
        /// neither check shows an ad, it raises OnInterstitialAdHide itself; otherwise the close or
        /// show-fail handler raises it later. Example: timeout 2 with an ad ready at 1.5 seconds
        /// shows it at the 2-second check.
        /// </summary>
        private IEnumerator ShowInterstitialAdWithTimeout()
        {
            bool didShowedAd = CheckInterstitial();

            if (!didShowedAd)
            {
				yield return CoroutineUtilities.WaitForRealTime(_interstitialTimeout);
                didShowedAd = CheckInterstitial();
            }

            if (!didShowedAd && OnInterstitialAdHide != null)
            {
                OnInterstitialAdHide();
            }
        }

        #endregion
        #region OfferWall

        private void OnOfferwallInitSuccessEvent()
        {
        }

        private void OnOfferwallInitFailEvent(SupersonicError error)
        {
        }

        private void OnOfferwallOpenedEvent()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.MuteAudio(true);
        }

        private void OnOfferwallShowFailEvent(SupersonicError error)
        {
        }

        /// <summary>
        /// A null "credits" value counts as 0, and Convert.ToInt32 accepts boxed numbers or numeric
        /// strings, so "25" becomes 25. Zero or negative totals are not forwarded.
        /// </summary>
        private void OnOfferwallAdCreditedEvent(Dictionary<string, object> dict)
        {
            int credits = dict["credits"] == null ? 0 : Convert.ToInt32(dict["credits"]);

            if (OnSupersonicOfferwallCredits != null && credits > 0)
            {
                OnSupersonicOfferwallCredits(credits);
            }
        }

        private void OnGetOfferwallCreditsFailEvent(SupersonicError error)
        {
        }

        /// <summary>
        /// Asks for the offerwall credits when the wall closes; they arrive later through
        /// OnOfferwallAdCreditedEvent.
        /// </summary>
        private void OnOfferwallClosedEvent()
        {
            GetSupersonicOffferwallCredits();
            SingletonMonoBehaviour<AudioManager>.Instance.MuteAudio(false);
        }

        public void ShowSupersonicOfferwall()
        {
            Supersonic.Agent.showOfferwall();
        }

        public void GetSupersonicOffferwallCredits()
        {
            Supersonic.Agent.getOfferwallCredits();
        }

        #endregion
        #region Chartboost

        /// <summary>
        /// The handler removes itself, so this setup runs once. On success it caches an
        /// interstitial at the Startup location and more-apps at the MainMenu location.
        /// </summary>
        private void ChartboostInit()
        {
			Chartboost.didInitialize += OnChartboostDidInitialized;
        }

		private void OnChartboostDidInitialized(bool status)
		{
            Chartboost.didInitialize -= OnChartboostDidInitialized;
            if (status)
            {
				Chartboost.cacheInterstitial(_interstitialLocation);
				Chartboost.setShouldDisplayLoadingViewForMoreApps(false);
            	Chartboost.cacheMoreApps(_moreAppsLocation);
            }
		}

        private CBLocation _interstitialLocation = CBLocation.Startup;

        /// <summary>
        /// Shows at once when cached. Otherwise it subscribes two one-shot handlers and starts
        /// caching; whichever handler fires removes both, and the success handler shows the ad.
        /// </summary>
        public void ShowChartboostInterstitial()
        {
            if (Chartboost.hasInterstitial(_interstitialLocation))
            {
                Chartboost.showInterstitial(_interstitialLocation);
            }
            else
            {
                Chartboost.didCacheInterstitial += OnChartboostCacheInterstitial;
                Chartboost.didFailToLoadInterstitial += OnChartboostFailedToCacheInterstitial;
                Chartboost.cacheInterstitial(_interstitialLocation);
            }
        }

        /// <summary>
        /// The location argument is not used; the ad is shown at the stored _interstitialLocation.
        /// </summary>
        private void OnChartboostCacheInterstitial(CBLocation location)
        {
            Chartboost.didCacheInterstitial -= OnChartboostCacheInterstitial;
            Chartboost.didFailToLoadInterstitial -= OnChartboostFailedToCacheInterstitial;
            Chartboost.showInterstitial(_interstitialLocation);
        }

        private void OnChartboostFailedToCacheInterstitial(CBLocation location, CBImpressionError error)
        {
            Chartboost.didCacheInterstitial -= OnChartboostCacheInterstitial;
            Chartboost.didFailToLoadInterstitial -= OnChartboostFailedToCacheInterstitial;
        }

        private CBLocation _moreAppsLocation = CBLocation.MainMenu;

        /// <summary>
        /// Follows the same cache-then-show pattern as ShowChartboostInterstitial, using the
        /// more-apps events.
        /// </summary>
        public void ShowChartboostMoreApps()
        {
            if (Chartboost.hasMoreApps(_moreAppsLocation))
            {
                Chartboost.showMoreApps(_moreAppsLocation);
            }
            else
            {
                Chartboost.didCacheMoreApps += OnChartboostCachedMoreApps;
                Chartboost.didFailToLoadMoreApps += OnChartboostFailedToCacheMoreApps;
                Chartboost.cacheMoreApps(_moreAppsLocation);
            }
        }

        private void OnChartboostCachedMoreApps(CBLocation location)
        {
            Chartboost.didCacheMoreApps -= OnChartboostCachedMoreApps;
            Chartboost.didFailToLoadMoreApps -= OnChartboostFailedToCacheMoreApps;
            Chartboost.showMoreApps(_moreAppsLocation);
        }

        private void OnChartboostFailedToCacheMoreApps(CBLocation location, CBImpressionError error)
        {
            Chartboost.didCacheMoreApps -= OnChartboostCachedMoreApps;
            Chartboost.didFailToLoadMoreApps -= OnChartboostFailedToCacheMoreApps;
        }

        #endregion
        #region LocalNotifications

        public void RegisterForNotifications()
        {
            SimpleNotifier.RegisterForNotifications();
        }

        /// <summary>
        /// The fire time is scheduleTime seconds from now in UTC; for 70 it fires 70 seconds later.
        /// The title and body come from localized strings.
        /// </summary>
        public void ScheduleLocalNotification(int scheduleTime)
        {
            DateTime fireTime = DateTime.UtcNow.AddSeconds(scheduleTime);
            SimpleNotifier.ScheduleNotification(fireTime, ScriptLocalization.FreeCoins, ScriptLocalization.NotificationBody);
        }

        public void CancelAllNotificaions()
        {
            SimpleNotifier.CancelAllNotifications();
        }

        #endregion
        #region GameServices

        /// <summary>
        /// Builds a default Play Games configuration, and Activate makes Play Games the active
        /// Social platform, so the Social calls below go through it.
        /// </summary>
        private void GameServiceInit()
        {
			GooglePlayGames.BasicApi.PlayGamesClientConfiguration config = 
				new GooglePlayGames.BasicApi.PlayGamesClientConfiguration.Builder().Build();
			GooglePlayGames.PlayGamesPlatform.InitializeInstance(config);
			GooglePlayGames.PlayGamesPlatform.Activate();
        }

        public void AuthenticateAtGameService(Action<bool> callback)
        {
            Social.localUser.Authenticate(callback);
        }

        /// <summary>
        /// This method and the three below it act only for an authenticated user; otherwise they do
        /// nothing, and the callbacks passed in are never called.
        /// </summary>
        public void ShowLeaderboards()
        {
            if (Social.localUser.authenticated)
            {
				Social.ShowLeaderboardUI();
            }
        }

        public void ShowAchievements()
        {
            if (Social.localUser.authenticated)
            {
                Social.ShowAchievementsUI();
            }
        }

		public void IncrementAchievement(string id, float progress, Action<bool> callback)
        {
            if (Social.localUser.authenticated)
            {
				Social.ReportProgress(id, progress, callback);
            }
        }

		/// <summary>
		/// Social.ReportScore takes the score first and the ID second, the reverse of this method's
		/// parameters; the int score widens to long.
		/// </summary>
		public void ReportScore(string id, int score, Action<bool> callback)
        {
            if (Social.localUser.authenticated)
            {
                Social.ReportScore(score, id, callback);
            }
        }

        #endregion
        #region InAppPurchases

        public IStoreController StoreController
        {
            get{ return _storeController; }
        }

        /// <summary>
        /// Reads products from _remoteData, so RemoteDataInit must already have run. Each entry's
        /// key is the store product ID and its Type is the product type.
        /// </summary>
        private void InAppPurchasesInit()
        {
            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            foreach (KeyValuePair<string, InAppData> entry in _remoteData.InAppItems)
            {
                builder.AddProduct(entry.Key, entry.Value.Type);
            }

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }


        /// <summary>
        /// Keeps the controller for PurchaseItem and registers OnDeferred for Apple deferred
        /// purchases, such as those awaiting parental approval.
        /// </summary>
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
            _appleExtensions = extensions.GetExtension<IAppleExtensions>();
            _appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
        }

        /// <summary>
        /// Every case only breaks, so after a failed init _storeController stays null and no
        /// callback is raised.
        /// </summary>
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                    {
                        break;
                    }
        
                case InitializationFailureReason.NoProductsAvailable:
                    {
                        break;
                    }
        
                case InitializationFailureReason.PurchasingUnavailable:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// The result arrives later through ProcessPurchase or OnPurchaseFailed.
        /// </summary>
        public void PurchaseItem(Product product)
        {
            _storeController.InitiatePurchase(product);
        }

        private void OnDeferred(Product item)
        {
        }

        /// <summary>
        /// Returning Complete tells Unity IAP the purchase is finished and will not be delivered
        /// again, so listeners must grant the item during this callback.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            // A product has been purchased by this user.
            if (OnPurchaseInAppCompleted != null)
            {
                OnPurchaseInAppCompleted(e.purchasedProduct);
            }
            // Return a flag indicating that this product has completely been received.
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            if (OnPurchaseInAppFailed != null)
            {
                OnPurchaseInAppFailed(product, reason);
            }
        }
 
        public void RestorePurchases()
        {
            // Fire callback as if the purchases were restored
            if (OnPurchasesRestored != null)
            {
                OnPurchasesRestored(true);
            }
        }

        private void OnTransactionsRestored(bool success)
        {
            // Notify of restore purchases result
            if (OnPurchasesRestored != null)
            {
                OnPurchasesRestored(success);
            }
        }

        #endregion
        #region Facebook

        /// <summary>
        /// A returning player gets the app link that opened the app. A first launch on mobile
        /// instead fetches the deferred link that came with the install. Later resumes read the app
        /// link again in OnApplicationPause.
        /// </summary>
        private void OnFacebookInitialized()
        {
            if (FB.IsInitialized)
            {
                if (!_isFirstLaunch)
                {
                    FB.GetAppLink(GetAppLinkCallback);
                }
                else if (Constants.IsMobile)
                {
                    FB.Mobile.FetchDeferredAppLinkData(GetDeferredAppLinkCallback);
                }
            }
        }

        /// <summary>
        /// Takes the action query parameter from the link URL and hands it to GameManager; for a
        /// URL ending in "?action=daily&amp;src=ad" the action is "daily". Links without an action
        /// are ignored.
        /// </summary>
        private void GetAppLinkCallback(IAppLinkResult result)
        {
            if (CheckFacebookResult(result))
            {
                if (!String.IsNullOrEmpty(result.Url))
                {
                    NameValueCollection deeplinkValues = ParseQueryString(result.Url);
                    string action = deeplinkValues[ActionKey];
                    if (!String.IsNullOrEmpty(action))
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.MakeDeeplinkAction(action);
                    }
                }
            }
        }

        /// <summary>
        /// Works like GetAppLinkCallback but reads TargetUrl, which is where deferred links carry
        /// their destination.
        /// </summary>
        private void GetDeferredAppLinkCallback(IAppLinkResult result)
        {
            if (CheckFacebookResult(result))
            {
                if (!String.IsNullOrEmpty(result.TargetUrl))
                {
                    NameValueCollection deeplinkValues = ParseQueryString(result.TargetUrl);
                    string action = deeplinkValues[ActionKey];
                    if (!String.IsNullOrEmpty(action))
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.MakeDeeplinkAction(action);
                    }
                }
            }
        }

        /// <summary>
        /// Accepts a result only if it is non-null, has no error, was not cancelled and has a
        /// non-empty RawResult, so a result with an empty raw payload counts as a failure.
        /// </summary>
        private bool CheckFacebookResult(IResult result)
        {
            if (result == null)
            {
                return false;
            }

            if (!String.IsNullOrEmpty(result.Error))
            {
                return false;
            }

            if (result.Cancelled)
            {
                return false;
            }

            if (!String.IsNullOrEmpty(result.RawResult))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Parses the text after the first '?', split on '&amp;' and then '='. "a=1&amp;flag" gives
        /// a="1" and flag="". "a=b=c" has three parts, so a gets an empty value. Values are not
        /// URL-decoded, and repeated keys are joined with commas by NameValueCollection. A null
        /// argument throws at Contains.
        /// </summary>
        public NameValueCollection ParseQueryString(string s)
        {
            NameValueCollection nvc = new NameValueCollection();
            if (s.Contains("?"))
            {
                s = s.Substring(s.IndexOf('?') + 1);
            }

            // '&' and '=' are not regex metacharacters, so Regex.Split here behaves like a plain
            // split on that character.
            foreach (string vp in Regex.Split(s, "&"))
            {
                string[] singlePair = Regex.Split(vp, "=");
                if (singlePair.Length == 2)
                {
                    nvc.Add(singlePair[0], singlePair[1]);
                }
                else
                {
                    // only one key with no value specified in query string
                    nvc.Add(singlePair[0], string.Empty);
                }
            }
            
            return nvc;
        }

        private void OnHideUnity(bool isGameShown)
        {
        }

		/// <summary>
		/// The callback receives CheckFacebookResult's verdict on the invite result and is called
		/// without a null check.
		/// </summary>
		public void FacebookAppInvite(Action<bool> succes)
		{
			FB.Mobile.AppInvite(
				new Uri(_appLink),
				new Uri(_appInvitePreviewLink), 
				delegate (IAppInviteResult result) { succes(CheckFacebookResult(result)); }
			);
		}

        /// <summary>
        /// Uses ae.Action as the event name. Category is always sent, Label and Value only when
        /// set, and for the Game category Deaths and the two gem counts are added when non-empty.
        /// </summary>
        private void FacebookLogEvent(AnalyticsEvent ae)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("Category", ae.Category);
            if (!String.IsNullOrEmpty(ae.Label))
            {
                dict.Add("Label", ae.Label);
            }

            if (ae.Value != null)
            {
                dict.Add("Value", ae.Value);
            }

            if (ae.Category == Constants.Category.Game)
            {
                if (!String.IsNullOrEmpty(ae.Deaths))
                {
                    dict.Add("Deaths", ae.Deaths);
                }

                if (!String.IsNullOrEmpty(ae.TotalGems))
                {
                    dict.Add("TotalGems", ae.TotalGems);
                }

                if (!String.IsNullOrEmpty(ae.CollectedGems))
                {
                    dict.Add("CollectedGems", ae.CollectedGems);
                }
            }

            FB.LogAppEvent(ae.Action, null, dict);
        }

        /// <summary>
        /// Revenue is narrowed to float for LogPurchase; quantity, category and SKU go as extra
        /// parameters.
        /// </summary>
        private void FacebookLogInApp(AnalyticsInApp aip)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            dict.Add("Quantity", aip.Quantity);
            dict.Add("ContentType", aip.Category);
            dict.Add("ContentId", aip.SKU);

            FB.LogPurchase((float)aip.Revenue, aip.Currency, dict);
        }

        #endregion
        #region AppMetrica

        /// <summary>
        /// Builds the same keys as FacebookLogEvent, but in a Hashtable for AppMetrica's
        /// ReportEvent.
        /// </summary>
        private void AppMetricaLogEvent(AnalyticsEvent ae)
        {
            Hashtable ht = new Hashtable();
            ht.Add("Category", ae.Category);
            if (!String.IsNullOrEmpty(ae.Label))
            {
                ht.Add("Label", ae.Label);
            }

            if (ae.Value != null)
            {
                ht.Add("Value", ae.Value);
            }

            if (ae.Category == Constants.Category.Game)
            {
                if (!String.IsNullOrEmpty(ae.Deaths))
                {
                    ht.Add("Deaths", ae.Deaths);
                }

                if (!String.IsNullOrEmpty(ae.TotalGems))
                {
                    ht.Add("TotalGems", ae.TotalGems);
                }

                if (!String.IsNullOrEmpty(ae.CollectedGems))
                {
                    ht.Add("CollectedGems", ae.CollectedGems);
                }
            }

            AppMetrica.Instance.ReportEvent(ae.Action, ht);
        }

        /// <summary>
        /// AppMetrica receives purchases as a custom "InApp" event, with currency and float revenue
        /// as ordinary parameters.
        /// </summary>
        private void AppMetricaLogPurchase(AnalyticsInApp aip)
        {
            Hashtable ht = new Hashtable();

            ht.Add("Quantity", aip.Quantity);
            ht.Add("ContentType", aip.Category);
            ht.Add("ContentId", aip.SKU);
            ht.Add("Currency", aip.Currency);
            ht.Add("Revenue", (float)aip.Revenue);

            AppMetrica.Instance.ReportEvent("InApp", ht);
        }

        #endregion
        #region Analytics

        /// <summary>
        /// Sends each event to both backends, Facebook first; an exception in the first call would
        /// keep the second from running.
        /// </summary>
        public void LogEvent(AnalyticsEvent ae)
        {
            FacebookLogEvent(ae);
            AppMetricaLogEvent(ae);
        }

        public void LogInApp(AnalyticsInApp aip)
        {
            FacebookLogInApp(aip);
            AppMetricaLogPurchase(aip);
        }

        /// <summary>
        /// Unlike the analytics methods, this puts Action inside the value map, and every value
        /// must be a string, so Value goes through ToString.
        /// </summary>
        public void ReportRemarketing(AnalyticsEvent ae)
        {
            Dictionary<string, string> conversionValue = new Dictionary<string, string>();
            conversionValue.Add("Action", ae.Action);
            conversionValue.Add("Category", ae.Category);
            if (!String.IsNullOrEmpty(ae.Label))
            {
                conversionValue.Add("Label", ae.Label);
            }

            if (ae.Value != null)
            {
                conversionValue.Add("Value", ae.Value.ToString());
            }

            if (ae.Category == Constants.Category.Game)
            {
                if (!String.IsNullOrEmpty(ae.Deaths))
                {
                    conversionValue.Add("Deaths", ae.Deaths);
                }

                if (!String.IsNullOrEmpty(ae.TotalGems))
                {
                    conversionValue.Add("TotalGems", ae.TotalGems);
                }

                if (!String.IsNullOrEmpty(ae.CollectedGems))
                {
                    conversionValue.Add("CollectedGems", ae.CollectedGems);
                }
            }

            AdWordsConversionReporter.reportRemarketing(conversionValue);
        }

        #endregion
        #region Social

        #region - Constants -
        /// <summary>
        /// Activity type identifiers that ShareLevelCompleted passes as the list of share targets
        /// to exclude.
        /// </summary>
        private static class UIConstants
        {
            public const string FacebookActivity = "com.apple.UIKit.activity.PostToFacebook";
            public const string TwitterActivity  = "com.apple.UIKit.activity.PostToTwitter";
            public const string WeiboActivity    = "com.apple.UIKit.activity.PostToWeibo";
            public const string MessageActivity  = "com.apple.UIKit.activity.Message";
            public const string MailActivity     = "com.apple.UIKit.activity.Mail";
            public const string PrintActivity    = "com.apple.UIKit.activity.Print";
            public const string CopyActivity     = "com.apple.UIKit.activity.CopyToPasteboard";
            public const string ContactActivity  = "com.apple.UIKit.activity.AssignToContact";
            public const string CameraActivity   = "com.apple.UIKit.activity.SaveToCameraRoll";
            public const string FlickrActivity   = "com.apple.UIKit.activity.PsotToFlickr";
        }
        #endregion

        /// <summary>
        /// Inserted into the share message as format argument {5}.
        /// </summary>
        [SerializeField]
        private string _shareLink;

        [SerializeField]
        private PlatformDependentData _freeGameLink;

        /// <summary>
        /// Joined with single spaces, so ["a","b"] becomes "a b", and passed as format argument
        /// {6}.
        /// </summary>
        [SerializeField]
        private string[] hashTags;

        /// <summary>
        /// The localized ShareText template receives {0} world name, {1} level index, {2} deaths,
        /// {3} gems collected, {4} total gems, {5} share link and {6} hashtags; the template
        /// decides which of these appear.
        /// </summary>
        public void ShareLevelCompleted(string worldName, string levelName, int levelIndex, int deaths, int gemsCollected, int totalGems)
        {
            string[] excludeActivityTypes = new string[] {
                UIConstants.WeiboActivity, UIConstants.MessageActivity,
                UIConstants.PrintActivity, UIConstants.CopyActivity, UIConstants.ContactActivity,
                UIConstants.CameraActivity, UIConstants.FlickrActivity
            };

            var message = String.Format(ScriptLocalization.ShareText, 
                               worldName, levelIndex, deaths, gemsCollected, totalGems, _shareLink, String.Join(" ", hashTags));
            ShowUIActivityVC(message, Application.productName, excludeActivityTypes, excludeActivityTypes.Length);
        }

        /// <summary>
        /// Builds an Android ACTION_SEND intent of type text/plain with the subject and message as
        /// extras, then starts it from the current Unity activity.
        /// </summary>
        private void ShowUIActivityVC(string message, string subject, string[] excludeActivityTypes, int typesCount)
        {
            AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
            AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
            intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<string>("ACTION_SEND"));
            intentObject.Call<AndroidJavaObject>("setType", "text/plain");
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_SUBJECT"), subject);
            intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<string>("EXTRA_TEXT"), message);
            AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
            currentActivity.Call("startActivity", intentObject);
        }

        /// <summary>
        /// Builds a mailto URI whose subject is the product name plus a localized word. The body
        /// lists platform, game version, device details, OS and system language, separated by
        /// commas. Both are passed through EscapeUrl before they go into the query.
        /// </summary>
        public void EmailSupport()
        {
            string subject = String.Format("{0} {1}", Application.productName, ScriptLocalization.Support);
            subject = subject.EscapeUrl();

            string platform = MobilePlatformUtility.MobilePlatform.ToString();
            string gameVersion = SingletonMonoBehaviour<GameManager>.Instance.Version;
            string device = string.Format("{0}, {1}, {2}, {3}", DeviceInfo.Name, DeviceInfo.Model, DeviceInfo.Type, DeviceInfo.ScreenResolution);
            string OS = DeviceInfo.OperatingSystem;
            string lang = Application.systemLanguage.ToString();
            string body = string.Format("{0}, {1}, {2}, {3}, {4}", platform, gameVersion, device, OS, lang);
            body = body.EscapeUrl();

            string emailIntent = string.Format("mailto:{0}?subject={1}&body={2}", Constants.SupportEmailAddress, subject, body);
            Application.OpenURL(emailIntent);
        }


        /// <summary>
        /// Opens the platform-specific link held in _freeGameLink.
        /// </summary>
        public void FreeGame()
        {
            Application.OpenURL(_freeGameLink.Value);
        }

        #endregion
        #region OneSignal

        /// <summary>
        /// Registers handlers for received and opened notifications, and asks OneSignal to show
        /// notifications even while the app is in the foreground.
        /// </summary>
        private void OneSignalInit()
        {
            OneSignal.StartInit(_oneSignalAppId, _googleProjectNumber)
                     .HandleNotificationReceived(HandleNotificationReceived)
                     .HandleNotificationOpened(HandleNotification)
                     .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.Notification)
                     .EndInit();
        }

        private static void HandleNotificationReceived(OSNotification notification) 
        {
            OSNotificationPayload payload = notification.payload;

            string message = payload.body;
        }

        /// <summary>
        /// Static, so it reaches game objects through their singletons. A non-empty action in the
        /// notification's additional data runs as a deep link and is logged as a PushOpen event
        /// labeled with the action.
        /// </summary>
        private static void HandleNotification(OSNotificationOpenedResult result)
        {
            OSNotificationPayload payload = result.notification.payload;
            Dictionary<string, string> additionalData = payload.additionalData;
            string message = payload.body;
            
            if (additionalData != null)
            {
                if(additionalData.ContainsKey(ActionKey))
                {
                    object actionObject = additionalData[ActionKey];
                    string actionString = actionObject == null ? String.Empty : actionObject.ToString();
                    // Action Command
                    if (!String.IsNullOrEmpty(actionString))
                    {
                        SingletonMonoBehaviour<GameManager>.Instance.MakeDeeplinkAction(actionString);

                        SingletonMonoBehaviour<PluginsManager>.Instance.LogEvent(
                            new AnalyticsEvent
                            {
                                Category = Constants.Category.System,
                                Action = "PushOpen",
                                Label = actionString,
                            }
                        );
                    }
                }
            }
        }

        #endregion
        #region UniRate
        
        /// <summary>
        /// These subscriptions are removed again in OnDestroy.
        /// </summary>
        private void UniRateInit()
        {
            UniRate.Instance.OnUserAttemptToRate += OnUserAttemptToRate;
            UniRate.Instance.OnUserDeclinedToRate += OnUserDeclinedToRate;
            UniRate.Instance.OnUserWantReminderToRate += OnUserWantReminderToRate;
        }

        /// <summary>
        /// This handler and the two after it log each rating choice as a System event with Action
        /// "UniRate" and labels Rate, Cancel or Remind.
        /// </summary>
        private void OnUserAttemptToRate()
        {
            LogEvent(
                new AnalyticsEvent
                {
                    Category = Constants.Category.System,
                    Action = "UniRate",
                    Label = "Rate",
                }
            );
        }

        private void OnUserDeclinedToRate()
        {
            LogEvent(
                new AnalyticsEvent
                {
                    Category = Constants.Category.System,
                    Action = "UniRate",
                    Label = "Cancel",
                }
            );
        }

        private void OnUserWantReminderToRate()
        {
            LogEvent(
                new AnalyticsEvent
                {
                    Category = Constants.Category.System,
                    Action = "UniRate",
                    Label = "Remind",
                }
            );
        }

        /// <summary>
        /// Calls UniRate's own LogEvent with true; it does not go through this class's Facebook or
        /// AppMetrica logging.
        /// </summary>
        public void UniRateLogEvent()
        {
            UniRate.Instance.LogEvent(true);
        }

        #endregion
    }
}
