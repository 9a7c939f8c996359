/*
 * Tests for the plugin manager: remote data, the rewarded-video cooldown across pauses and
 * restarts, ads, launch links and push opens, analytics, game services, sharing and links. Each
 * test starts the game, then calls a Plugins method or raises an SDK callback. It then reads what
 * the SDK classes recorded, such as logged events, shown ads, scheduled notifications and opened
 * URLs. Pause and restart tests move GameSettings.LastTimestamp back to count as time spent away
 * from the game.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ChartboostSDK;
using Facebook.Unity;
using GooglePlayGames;
using I2.Loc;
using QuavaRa.Example;
using QuavaRa.UI;
using UnitySimpleNotifier;
using UnityEngine;
using Xunit;

namespace QuavaRa.Tests
{
    public class PluginsManagerTests : GameTest
    {
        /// <summary>
        /// A launch link whose action value is shop, which the link tests expect to open the shop.
        /// </summary>
        private const string ShopLink = "https://studio.example/app?action=shop";

        /// <summary>
        /// Sets the download URL before any frame runs, then runs three frames. The tests read the
        /// downloaded data after these frames.
        /// </summary>
        private static Scenes.Menu StartWithRemoteDataUrl(string url)
        {
            var menu = Scenes.LoadMenu();
            Engine.SetField(menu.Plugins, "_remoteDataUrl", url);
            Engine.Frames(3, FrameTime);
            return menu;
        }

        /// <summary>
        /// Mute state of the AudioManager's source, which pausing and interstitials switch.
        /// </summary>
        private static bool Muted()
        {
            return AudioManager.Instance.GetComponent<AudioSource>().mute;
        }

        [Fact]
        public void ALaterStartLoadsTheSavedRemoteDataAndADownloadReplacesIt()
        {
            StartGame();
            // Data saved as BSON under the name RemoteData with the extension dat is what the next
            // start loads.
            ResourcesUtility.SaveDataToBson(new RemoteData { WatchVideoReward = 7 }, "RemoteData", "dat");
            Assert.Equal(7, RestartGame().Plugins.RemoteData.WatchVideoReward);

            string json = Path.Combine(DataPath, "remote.json");
            // A local JSON file reached by a file URI provides the download: a reward of 250 and a
            // coin pack worth 900.
            File.WriteAllText(json, "{\"WatchVideoReward\": 250, \"InAppItems\": {\"" + Scenes.CoinPackId + "\": {\"Type\": 0, \"Value\": 900}}}");
            Engine.Reset();
            var menu = StartWithRemoteDataUrl(new Uri(json).AbsoluteUri);
            Assert.Equal(250, menu.Plugins.RemoteData.WatchVideoReward);
            Assert.Equal(900, menu.Plugins.RemoteData.InAppItems[Scenes.CoinPackId].Value);
            // A plain restart without the URL still sees 250, so the downloaded data was saved
            // over the old data.
            Assert.Equal(250, RestartGame().Plugins.RemoteData.WatchVideoReward);
        }

        [Fact]
        public void InvalidJsonOrAFailedDownloadLeavesTheRemoteDataAsItWas()
        {
            string json = Path.Combine(DataPath, "remote.json");
            // Nothing has been saved into the data folder yet, so the folder is created before the
            // file is written.
            Directory.CreateDirectory(DataPath);
            File.WriteAllText(json, "<html>not json</html>");
            // Invalid JSON leaves the default reward of 100.
            Assert.Equal(100, StartWithRemoteDataUrl(new Uri(json).AbsoluteUri).Plugins.RemoteData.WatchVideoReward);
            Engine.Reset();
            var menu = StartWithRemoteDataUrl(new Uri(Path.Combine(DataPath, "missing.json")).AbsoluteUri);
            Assert.Equal(100, menu.Plugins.RemoteData.WatchVideoReward);
            // A missing file also leaves 100 and the two default in-app items.
            Assert.Equal(2, menu.Plugins.RemoteData.InAppItems.Count);
        }

        [Fact]
        public void TheVideoCooldownCountsDownInGameSecondsAndRaisesExpiry()
        {
            var menu = StartGame();
            int expired = 0;
            menu.Plugins.OnRewardedVideoTimerExpired += () => expired++;

            // A 3-second cooldown: after 1 s it reads 2, and at 2.875 s it has not expired. At
            // 3.125 s it reads 0 and expiry has been raised once.
            menu.Plugins.RewardedVideoTimer(3);
            RunSeconds(1f);
            Assert.Equal(2, menu.Plugins.RewardedVideoCooldown);
            RunSeconds(1.875f);
            Assert.Equal(0, expired);
            RunSeconds(0.25f);
            Assert.Equal(0, menu.Plugins.RewardedVideoCooldown);
            Assert.Equal(1, expired);
        }

        [Fact]
        public void AwayTheCooldownIsSavedAndNotifiedAndBackTheTimeAwayIsTakenOff()
        {
            var menu = StartGame();
            var pauses = new List<bool>();
            menu.Plugins.OnGamePause += pauses.Add;
            menu.Plugins.RewardedVideoTimer(100);

            // Pausing mutes audio and saves the 100-second cooldown. It also schedules one
            // notification for when the cooldown ends; the 95 to 100 range allows for time passed
            // since the timer started.
            Engine.Pause(true);
            Assert.True(Muted());
            Assert.Equal(100, GameSettings.RewardedVideoCooldown);
            var note = SimpleNotifier.Scheduled.Single();
            Assert.Equal(ScriptLocalization.FreeCoins, note.Title);
            Assert.Equal(ScriptLocalization.NotificationBody, note.Body);
            Assert.InRange((note.FireTime - DateTime.UtcNow).TotalSeconds, 95, 100);

            // Two minutes away: more than the cooldown.
            GameSettings.LastTimestamp = (double.Parse(GameSettings.LastTimestamp) - 120).ToString();
            // Resuming takes the 120 seconds away off the 100-second cooldown, stopping at 0
            // rather than going negative. It clears the saved value and cancels the notification,
            // and OnGamePause sees true, then false.
            Engine.Pause(false);
            Assert.False(Muted());
            Assert.Equal(0, menu.Plugins.RewardedVideoCooldown);
            Assert.Equal(0, GameSettings.RewardedVideoCooldown);
            Assert.Empty(SimpleNotifier.Scheduled);
            Assert.Equal(new[] { true, false }, pauses);
        }

        [Fact]
        public void ARestartedGameResumesTheSavedCooldownLessTheTimeAway()
        {
            var menu = StartGame();
            menu.Plugins.RewardedVideoTimer(100);
            Engine.Pause(true);
            // The saved timestamp is moved 30 s back, so the next start resumes at 100 - 30 = 70
            // and counts down from there.
            GameSettings.LastTimestamp = (double.Parse(GameSettings.LastTimestamp) - 30).ToString();

            menu = RestartGame();
            Assert.Equal(70, menu.Plugins.RewardedVideoCooldown);
            RunSeconds(1f);
            Assert.Equal(69, menu.Plugins.RewardedVideoCooldown);
        }

        [Fact]
        public void ShowRewardedVideoDoesNothingWithoutAVideo()
        {
            var menu = StartGame();
            int completed = 0;
            menu.Plugins.OnRewardedVideoCompleted += () => completed++;
            // With no video available, ShowRewardedVideo raises no completion. Once a video is
            // available, a single call raises it once.
            Supersonic.Agent.SetRewardedVideoAvailable(false);

            menu.Plugins.ShowRewardedVideo();
            Assert.Equal(0, completed);
            Supersonic.Agent.SetRewardedVideoAvailable(true);
            menu.Plugins.ShowRewardedVideo();
            Assert.Equal(1, completed);
        }

        [Fact]
        public void AReadyInterstitialIsShownWithAudioMutedAndHideIsRaisedWhenItCloses()
        {
            var menu = StartGame();
            int hidden = 0;
            bool mutedWhileOpen = false;
            menu.Plugins.OnInterstitialAdHide += () => hidden++;
            // Muted is read at the moment the ad opens.
            SupersonicEvents.onInterstitialOpenEvent += () => mutedWhileOpen = Muted();

            // Fetching first makes an ad ready, so Show shows it at once. Audio is muted while it
            // is open and unmuted after it closes, hide is raised once, and the ad is no longer
            // ready.
            menu.Plugins.FetchInterstitialAd();
            menu.Plugins.ShowInterstitialAd();
            Assert.True(mutedWhileOpen);
            Assert.False(Muted());
            Assert.Equal(1, hidden);
            Assert.False(Supersonic.Agent.isInterstitialReady());
        }

        [Fact]
        public void WithNoInterstitialReadyTheGameWaitsTheTimeoutTriesOnceMoreAndRaisesHideEitherWay()
        {
            var menu = StartGame();
            int hidden = 0;
            menu.Plugins.OnInterstitialAdHide += () => hidden++;

            // With nothing ready, hide is not raised by 2.75 s but is raised by 3.25 s, so the
            // wait ends between the two.
            menu.Plugins.ShowInterstitialAd();
            RunSeconds(2.75f);
            Assert.Equal(0, hidden);
            RunSeconds(0.5f);
            Assert.Equal(1, hidden);

            menu.Plugins.ShowInterstitialAd();
            RunSeconds(1f);
            // An ad fetched during the wait is used by the retry: hide is raised once more and the
            // ad is no longer ready.
            menu.Plugins.FetchInterstitialAd();
            RunSeconds(2.5f);
            Assert.Equal(2, hidden);
            Assert.False(Supersonic.Agent.isInterstitialReady());
        }

        [Fact]
        public void ChartboostCachesAtInitialisationAndShowsACachedAdOrCachesOneFirst()
        {
            var menu = StartGame();
            // Initialisation has already cached a startup interstitial and a main-menu more-apps
            // ad.
            Assert.True(Chartboost.hasInterstitial(CBLocation.Startup));
            Assert.True(Chartboost.hasMoreApps(CBLocation.MainMenu));

            menu.Plugins.ShowChartboostInterstitial();
            menu.Plugins.ShowChartboostMoreApps();
            // Showing uses up the cached interstitial. The second pair of shows still appears in
            // Shown, so a missing ad is cached before it is shown.
            Assert.False(Chartboost.hasInterstitial(CBLocation.Startup));
            menu.Plugins.ShowChartboostInterstitial();
            menu.Plugins.ShowChartboostMoreApps();
            Assert.Equal(new[] { "Interstitial Startup", "MoreApps Main Menu", "Interstitial Startup", "MoreApps Main Menu" }, Chartboost.Shown);
        }

        [Fact]
        public void AShopLinkOpensTheShopAtALaterStartAndOnComingBack()
        {
            // The first start runs and is reset, so the link arrives at a later start.
            StartGame();
            Engine.Reset();
            FB.SetLaunchLink(ShopLink);
            var menu = StartGame();
            Assert.True(UIManager.Instance.IsWindowOpen(menu.Shop));
            Assert.True(UIManager.Instance.IsWindowOpen(menu.MainMenu));

            // After the shop is closed, a pause and resume open it again from the same link.
            UIManager.Instance.CloseActiveWindow();
            Engine.Pause(true);
            Engine.Pause(false);
            Assert.True(UIManager.Instance.IsWindowOpen(menu.Shop));
        }

        [Fact]
        public void AtTheFirstStartTheDeferredAppLinkOpensTheShop()
        {
            // Set before the very first start, the link arrives as the deferred app link.
            FB.SetLaunchLink(ShopLink);
            var menu = StartGame();
            Assert.True(UIManager.Instance.IsWindowOpen(menu.Shop));
        }

        [Fact]
        public void ALinkWithoutAnActionDoesNothing()
        {
            StartGame();
            Engine.Reset();
            // A link with a query but no action key opens nothing.
            FB.SetLaunchLink("https://studio.example/app?from=mail");
            var menu = StartGame();
            Assert.False(UIManager.Instance.IsWindowOpen(menu.Shop));
        }

        [Fact]
        public void AnOpenedPushWithAShopActionOpensTheShopAndIsLogged()
        {
            var menu = StartGame();

            // A push without the action key doesn't open the shop. One with the shop action opens
            // it and logs PushOpen under System.
            OneSignal.DeliverOpened("Free coins!", new Dictionary<string, string> { { "other", "1" } });
            Assert.False(UIManager.Instance.IsWindowOpen(menu.Shop));
            OneSignal.DeliverOpened("Free coins!", new Dictionary<string, string> { { PluginsManager.ActionKey, PluginsManager.ShopKey } });
            Assert.True(UIManager.Instance.IsWindowOpen(menu.Shop));
            Assert.True(Logged("System", "PushOpen"));
        }

        [Fact]
        public void ParseQueryStringGivesEachKeyItsValueAndAnEmptyOneToAKeyWithout()
        {
            // A key with no '=' maps to an empty string rather than being dropped.
            var values = StartGame().Plugins.ParseQueryString("https://studio.example/app?action=shop&level=3&debug");

            Assert.Equal("shop", values["action"]);
            Assert.Equal("3", values["level"]);
            Assert.Equal(string.Empty, values["debug"]);
        }

        [Fact]
        public void EventsAndPurchasesReachEveryAnalyticsService()
        {
            var plugins = StartGame().Plugins;

            // Facebook gets every field as a parameter, with Value as the long 5. AppMetrica gets
            // the same action name and the parameters as strings.
            plugins.LogEvent(new AnalyticsEvent { Category = "Game", Action = "LevelComplete", Label = "1-3", Value = 5, Deaths = "2", TotalGems = "4", CollectedGems = "3" });
            var facebook = FB.LoggedEvents.Last();
            Assert.Equal("LevelComplete", facebook.Name);
            Assert.Equal(new object[] { "Game", "1-3", 5L, "2", "4", "3" },
                new[] { "Category", "Label", "Value", "Deaths", "TotalGems", "CollectedGems" }.Select(k => facebook.Parameters[k]));
            var metrica = AppMetrica.Instance.ReportedEvents.Last();
            Assert.Equal("LevelComplete", metrica.Message);
            Assert.Equal("3", metrica.Parameters["CollectedGems"]);

            plugins.LogEvent(new AnalyticsEvent { Category = "Shop", Action = "Open", Deaths = "2" });
            // Here only Category reaches Facebook, even though Deaths is set.
            Assert.Equal(new[] { "Category" }, FB.LoggedEvents.Last().Parameters.Keys);

            plugins.LogInApp(new AnalyticsInApp { SKU = Scenes.CoinPackId, Category = "Consumable", Revenue = 0.99, Currency = "USD", Quantity = 1 });
            // Revenue 0.99 reaches Facebook as a float amount. AppMetrica reports the purchase as
            // an InApp event with ContentId.
            Assert.Equal(0.99f, FB.LoggedPurchases.Last().Amount);
            Assert.Equal("USD", FB.LoggedPurchases.Last().Currency);
            Assert.Equal("InApp", AppMetrica.Instance.ReportedEvents.Last().Message);
            Assert.Equal(Scenes.CoinPackId, AppMetrica.Instance.ReportedEvents.Last().Parameters["ContentId"]);

            plugins.ReportRemarketing(new AnalyticsEvent { Category = "Game", Action = "LevelComplete", Value = 5, Deaths = "2" });
            // Remarketing passes the event's values as strings, so a Value of 5 becomes "5".
            var remarketing = AdWordsConversionReporter.RemarketingReports.Last();
            Assert.Equal("LevelComplete", remarketing["Action"]);
            Assert.Equal("5", remarketing["Value"]);
            Assert.Equal("2", remarketing["Deaths"]);
        }

        [Fact]
        public void TheRatingPromptsAnswersAreLoggedAndEventsCounted()
        {
            var plugins = StartGame().Plugins;

            UniRate.Instance.AnswerRatingPrompt(UniRate.PromptAnswer.Rate);
            // Decline is logged with the label Cancel.
            UniRate.Instance.AnswerRatingPrompt(UniRate.PromptAnswer.Decline);
            UniRate.Instance.AnswerRatingPrompt(UniRate.PromptAnswer.Remind);
            var labels = FB.LoggedEvents.Where(e => e.Name == "UniRate").Select(e => e.Parameters["Label"]);
            Assert.Equal(new object[] { "Rate", "Cancel", "Remind" }, labels);

            // UniRateLogEvent adds one to UniRate's event count.
            plugins.UniRateLogEvent();
            Assert.Equal(1, UniRate.Instance.EventCount);
        }

        [Fact]
        public void GameServicesReceiveProgressAndScoresOnlyWhenSignedIn()
        {
            var plugins = StartGame().Plugins;
            var platform = PlayGamesPlatform.Instance;
            // The game makes Play Games the active Social platform at start.
            Assert.Same(platform, Social.Active);

            plugins.IncrementAchievement(Constants.AchievementId.OUCH, 100f, _ => { });
            plugins.ReportScore(Constants.LeaderboardId.FOREST, 10, _ => { });
            plugins.ShowLeaderboards();
            // Before sign-in, nothing is reported or shown.
            Assert.Empty(platform.ReportedProgress);
            Assert.Empty(platform.ReportedScores);
            Assert.Equal(0, platform.LeaderboardUIShown);

            bool? signedIn = null;
            // After sign-in, each call reaches the platform once, and the achievement callback
            // gets true.
            plugins.AuthenticateAtGameService(result => signedIn = result);
            Assert.True(signedIn);
            bool? reported = null;
            plugins.IncrementAchievement(Constants.AchievementId.OUCH, 100f, result => reported = result);
            plugins.ReportScore(Constants.LeaderboardId.FOREST, 10, _ => { });
            plugins.ShowLeaderboards();
            plugins.ShowAchievements();
            Assert.True(reported);
            Assert.Equal((Constants.AchievementId.OUCH, 100.0), platform.ReportedProgress.Single());
            Assert.Equal((Constants.LeaderboardId.FOREST, 10L), platform.ReportedScores.Single());
            Assert.Equal(1, platform.LeaderboardUIShown);
            Assert.Equal(1, platform.AchievementsUIShown);
        }

        [Fact]
        public void SharingSendsAnIntentWithTheFilledShareText()
        {
            var plugins = StartGame().Plugins;

            // The level name "Level 3" is not part of the text. The share text is formatted with
            // the world, the four numbers, the game link and the hashtags.
            plugins.ShareLevelCompleted("Forest", "Level 3", 3, 5, 2, 4);
            var activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            var intent = activity.StartedIntents.Single();
            Assert.Equal("android.intent.action.SEND", intent.Call<string>("getAction"));
            Assert.Equal("text/plain", intent.Call<string>("getType"));
            Assert.Equal(Application.productName, intent.Call<string>("getStringExtra", "android.intent.extra.SUBJECT"));
            Assert.Equal(string.Format(ScriptLocalization.ShareText, "Forest", 3, 5, 2, 4, "https://studio.example/game", "#game #platformer"),
                intent.Call<string>("getStringExtra", "android.intent.extra.TEXT"));
        }

        [Fact]
        public void SupportMailFreeGameAndInviteOpenTheirLinks()
        {
            var plugins = StartGame().Plugins;

            plugins.EmailSupport();
            // The subject is the product name and the localized support word, URL-escaped. The
            // body begins with the platform and version and ends with the language.
            string subject = Uri.EscapeDataString(Application.productName + " " + ScriptLocalization.Support);
            Assert.StartsWith("mailto:" + Constants.SupportEmailAddress + "?subject=" + subject + "&body=Android%2C%201.0%2C%20", Application.OpenedUrls[0]);
            Assert.EndsWith(Uri.EscapeDataString(", English"), Application.OpenedUrls[0]);
            plugins.FreeGame();
            // FreeGame opens the other game's store page as the second URL.
            Assert.Equal("market://details?id=com.studio.freegame", Application.OpenedUrls[1]);

            bool? invited = null;
            plugins.FacebookAppInvite(result => invited = result);
            // The invite reports success through its callback.
            Assert.True(invited);
        }
    }
}
