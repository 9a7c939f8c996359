/*
 * Checks the character selection screen end to end: each test starts the game, drives the menu
 * with taps, frame steps and simulated seconds, then asserts on open windows, button labels, lock
 * state, coins, analytics logs and what survives RestartGame. The tests share the GameManager and
 * UIManager singletons and the rewarded-video agent, so each sets the coins, unlocks or video
 * availability it relies on before tapping the Characters button. Private fields of CharacterItem
 * are read through Field to inspect avatar colour, price sticker and selection markers.
 */
using I2.Loc;
using QuavaRa.Example;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace QuavaRa.Tests
{
    public class CharacterSelectTests : GameTest
    {
        /// <summary>
        /// Sets the balance before tapping Characters so the screen opens showing it, then advances
        /// one frame of FrameTime before the test inspects anything.
        /// </summary>
        private static Scenes.Menu OpenCharacterScreen(int coins = 0)
        {
            var menu = StartGame();
            GameManager.Instance.PlayerCoins = coins;
            Scenes.Tap(menu.CharactersButton);
            Engine.Frame(FrameTime);
            return menu;
        }

        /// <summary>
        /// Treats the first entry of the item's private _selectorItems list as its selection
        /// marker: active means this character is the selected one.
        /// </summary>
        private static bool Marked(CharacterItem item)
        {
            return Field<System.Collections.Generic.List<GameObject>>(item, "_selectorItems")[0].activeSelf;
        }

        /// <summary>
        /// With 0 coins only character 0 is unlocked and marked, with a white avatar and no price
        /// sticker, while character 1 is tinted, priced 50 and unmarked; scrolling to locked screen
        /// 2 turns Select into Unlock.
        /// </summary>
        [Fact]
        public void OpeningShowsLocksTheSelectedCharacterAndTheFreeCoinsButton()
        {
            var menu = OpenCharacterScreen();

            Assert.True(UIManager.Instance.IsWindowOpen(menu.CharacterSelect));
            Assert.False(UIManager.Instance.IsWindowOpen(menu.MainMenu));
            Assert.False(menu.Characters[0].IsLocked);
            Assert.Equal(Color.white, Field<Image>(menu.Characters[0], "_avatar").color);
            Assert.False(Field<Text>(menu.Characters[0], "_priceSticker").gameObject.activeSelf);
            Assert.True(menu.Characters[1].IsLocked);
            Assert.NotEqual(Color.white, Field<Image>(menu.Characters[1], "_avatar").color);
            Assert.True(Field<Text>(menu.Characters[1], "_priceSticker").gameObject.activeSelf);
            Assert.Equal("50", Field<Text>(menu.Characters[1], "_priceSticker").text);
            Assert.True(Marked(menu.Characters[0]));
            Assert.False(Marked(menu.Characters[1]));
            Assert.Equal(0, menu.ScrollSnap.CurrentScreen());
            Assert.Equal(ScriptLocalization.Select, menu.SelectButton.Text);
            Assert.Equal("+100", menu.FreeCoinsButton.Text);
            Assert.True(menu.FreeCoinsButton.Interactable);

            menu.ScrollSnap.ChangeScreen(2, true);
            Assert.Equal(ScriptLocalization.Unlock, menu.SelectButton.Text);
        }

        /// <summary>
        /// The cooldown case goes Back, sets a 90 s timer and reopens, so the label reads 90 s as
        /// 1:30 and, two simulated seconds later, 1:28.
        /// </summary>
        [Fact]
        public void TheFreeCoinsButtonSaysNotAvailableWithoutAVideoAndCountsDownDuringACooldown()
        {
            var menu = StartGame();
            Supersonic.Agent.SetRewardedVideoAvailable(false);
            Scenes.Tap(menu.CharactersButton);
            Assert.Equal(ScriptLocalization.NotAvailable, menu.FreeCoinsButton.Text);
            Assert.False(menu.FreeCoinsButton.Interactable);

            Scenes.Tap(menu.BackButton);
            menu.Plugins.RewardedVideoTimer(90);
            Scenes.Tap(menu.CharactersButton);
            Assert.Equal("1:30", menu.FreeCoinsButton.Text);
            Assert.False(menu.FreeCoinsButton.Interactable);
            RunSeconds(2f);
            Assert.Equal("1:28", menu.FreeCoinsButton.Text);
        }

        /// <summary>
        /// Ghost and Zombie are unlocked first so screens 2 and 3 can be chosen; Select on screen 3
        /// moves the marker from 0 to 3 and logs, then tapping item 2 selects it and scrolls there,
        /// and after a restart the saved choice is Zombie.
        /// </summary>
        [Fact]
        public void SelectingAnUnlockedCharacterMovesTheMarkersSavesAndLogs()
        {
            var menu = StartGame();
            GameManager.Instance.UnlockCharacter((int)Character.Ghost);
            GameManager.Instance.UnlockCharacter((int)Character.Zombie);
            Scenes.Tap(menu.CharactersButton);
            Engine.Frame(FrameTime);

            menu.ScrollSnap.ChangeScreen(3, true);
            Scenes.Tap(menu.SelectButton);
            Assert.False(Marked(menu.Characters[0]));
            Assert.True(Marked(menu.Characters[3]));
            Assert.True(Logged("Characters", "CharacterSelect"));
            Scenes.Tap(menu.Characters[2]);
            Assert.False(Marked(menu.Characters[3]));
            Assert.True(Marked(menu.Characters[2]));
            Assert.Equal(2, menu.ScrollSnap.CurrentScreen());

            RestartGame();
            Assert.Equal(Character.Zombie, GameManager.Instance.PlayerData.SelectedCharacter);
        }

        /// <summary>
        /// Character 1 costs 50: Cancel keeps 120 coins and the lock, OK leaves 120 - 50 = 70 and
        /// opens the Bookface popup. Buying does not select it, as the choice stays Slime, while
        /// the unlock and 70 coins persist across a restart.
        /// </summary>
        [Fact]
        public void BuyingALockedCharacterAsksToSpendCoinsAndOkUnlocksIt()
        {
            var menu = OpenCharacterScreen(coins: 120);
            menu.ScrollSnap.ChangeScreen(1, true);

            Scenes.Tap(menu.SelectButton);
            Assert.True(UIManager.Instance.IsWindowOpen(menu.SystemPopup));
            Assert.Equal(ScriptLocalization.SpendCoins, menu.SystemPopup.TitleText);
            Assert.Equal("-50", menu.SystemPopupCoins.text);
            Scenes.Tap(menu.CancelButton);
            Assert.Equal(120, GameManager.Instance.PlayerCoins);
            Assert.True(menu.Characters[1].IsLocked);

            Scenes.Tap(menu.SelectButton);
            Scenes.Tap(menu.OkButton);
            Assert.Equal(70, GameManager.Instance.PlayerCoins);
            Assert.Equal("70", menu.CoinsLabel.text);
            Assert.False(menu.Characters[1].IsLocked);
            Assert.Equal(ScriptLocalization.Select, menu.SelectButton.Text);
            Assert.True(Logged("Characters", "CharacterUnlock"));
            Assert.True(UIManager.Instance.IsWindowOpen(menu.CharacterPopup));
            Assert.Equal(ScriptLocalization.NewCharacter, menu.CharacterPopupTitle.text);
            Assert.Equal(string.Format(ScriptLocalization.NewCharacterUnlocked, "Bookface").ToUpper(), menu.CharacterPopupBody.text);
            Assert.Equal(Character.Slime, GameManager.Instance.PlayerData.SelectedCharacter);

            RestartGame();
            Assert.True(GameManager.Instance.IsCharacterUnlocked((int)Character.Bookface));
            Assert.Equal(70, GameManager.Instance.PlayerCoins);
        }

        /// <summary>
        /// Ten coins do not cover character 2, so tapping it opens the Shop over the still-open
        /// screen instead of the spend popup; changes made while the Shop is open show once
        /// ShopBackButton closes it.
        /// </summary>
        [Fact]
        public void WithTooFewCoinsTheShopOpensOverTheScreenAndClosingItRefreshesCoinsAndLocks()
        {
            var menu = OpenCharacterScreen(coins: 10);

            Scenes.Tap(menu.Characters[2]);
            Assert.True(UIManager.Instance.IsWindowOpen(menu.Shop));
            Assert.True(UIManager.Instance.IsWindowOpen(menu.CharacterSelect));
            Assert.False(UIManager.Instance.IsWindowOpen(menu.SystemPopup));

            GameManager.Instance.PlayerCoins = 999;
            GameManager.Instance.UnlockCharacter((int)Character.Zombie);
            Scenes.Tap(menu.ShopBackButton);
            Assert.False(UIManager.Instance.IsWindowOpen(menu.Shop));
            Assert.Equal("999", menu.CoinsLabel.text);
            Assert.False(menu.Characters[2].IsLocked);
        }

        /// <summary>
        /// Coins stay 0 until OK, which adds 100 and starts a 300 s cooldown shown as 5:00; 300.5
        /// simulated seconds, just past it, bring it to 0 and restore +100.
        /// </summary>
        [Fact]
        public void FreeCoinsAddTheRewardOnOkAndStartTheCooldownUntilItExpires()
        {
            var menu = OpenCharacterScreen();

            Scenes.Tap(menu.FreeCoinsButton);
            Assert.Equal(ScriptLocalization.CoinsReceived, menu.SystemPopup.TitleText);
            Assert.Equal("+100", menu.SystemPopupCoins.text);
            Assert.Equal(0, GameManager.Instance.PlayerCoins);
            Scenes.Tap(menu.OkButton);
            Assert.Equal(100, GameManager.Instance.PlayerCoins);
            Assert.Equal("100", menu.CoinsLabel.text);
            Assert.Equal(300, menu.Plugins.RewardedVideoCooldown);
            Assert.Equal("5:00", menu.FreeCoinsButton.Text);
            Assert.False(menu.FreeCoinsButton.Interactable);
            Assert.True(Logged("Characters", "ReceivedCoins"));

            RunSeconds(300.5f);
            Assert.Equal(0, menu.Plugins.RewardedVideoCooldown);
            Assert.Equal("+100", menu.FreeCoinsButton.Text);
            Assert.True(menu.FreeCoinsButton.Interactable);
        }

        /// <summary>
        /// After 10 s the 300 s cooldown shows 4:50, that is 290 s, and paused seconds do not count
        /// down.
        /// </summary>
        [Fact]
        public void PauseStopsTheCountdownAndResumeRestartsItFromTheRemainingCooldown()
        {
            var menu = OpenCharacterScreen();
            Scenes.Tap(menu.FreeCoinsButton);
            Scenes.Tap(menu.OkButton);
            RunSeconds(10f);
            Assert.Equal("4:50", menu.FreeCoinsButton.Text);

            Engine.Pause(true);
            RunSeconds(3f);
            Assert.Equal("4:50", menu.FreeCoinsButton.Text);
            // A minute spent away.
            GameSettings.LastTimestamp = (double.Parse(GameSettings.LastTimestamp) - 60).ToString();
            // On resume the time away is taken from LastTimestamp, moved back 60 s above, so the
            // cooldown drops from 290 to 230, shown as 3:50.
            Engine.Pause(false);
            Assert.Equal(230, menu.Plugins.RewardedVideoCooldown);
            Assert.Equal("3:50", menu.FreeCoinsButton.Text);
        }

        /// <summary>
        /// After Back the screen is inactive, and showing a rewarded video then opens no
        /// SystemPopup, so the screen no longer reacts to the video.
        /// </summary>
        [Fact]
        public void BackOpensTheMainMenuAndUndoesTheScreensSubscriptions()
        {
            var menu = OpenCharacterScreen();

            Scenes.Tap(menu.BackButton);
            Assert.True(UIManager.Instance.IsWindowOpen(menu.MainMenu));
            Assert.False(menu.CharacterSelect.gameObject.activeSelf);
            menu.Plugins.ShowRewardedVideo();
            Assert.False(UIManager.Instance.IsWindowOpen(menu.SystemPopup));
        }

        /// <summary>
        /// Bookface is the expected offer at start. The icon is black until Redeem unlocks it, then
        /// turns white as the popup switches to the new-character text and the button hides; a
        /// second video after OK must not log another OfferCharacter event.
        /// </summary>
        [Fact]
        public void TheRedeemPopupUnlocksTheFirstLockedCharacterWithAVideo()
        {
            var menu = StartGame();
            menu.CharacterPopup.Type = CharacterPopupType.Redeem;
            UIManager.Instance.OpenWindow(menu.CharacterPopup);

            Assert.Equal(ScriptLocalization.SpecialOffer, menu.CharacterPopupTitle.text);
            Assert.Equal(Color.black, menu.CharacterPopupIcon.color);
            Assert.Equal("Bookface", menu.CharacterPopupIcon.sprite.name);
            Assert.Equal(ScriptLocalization.Redeem, menu.RedeemButton.Text);
            Assert.True(menu.RedeemButton.Interactable);
            Scenes.Tap(menu.RedeemButton);
            Assert.True(GameManager.Instance.IsCharacterUnlocked((int)Character.Bookface));
            Assert.Equal(ScriptLocalization.NewCharacter, menu.CharacterPopupTitle.text);
            Assert.Equal(string.Format(ScriptLocalization.NewCharacterUnlocked, "Bookface").ToUpper(), menu.CharacterPopupBody.text);
            Assert.Equal(Color.white, menu.CharacterPopupIcon.color);
            Assert.False(menu.RedeemButton.Active);

            Scenes.Tap(menu.CharacterPopupOkButton);
            menu.Plugins.ShowRewardedVideo();
            Assert.Single(Facebook.Unity.FB.LoggedEvents, e => e.Name == "OfferCharacter");
            RestartGame();
            Assert.True(GameManager.Instance.IsCharacterUnlocked((int)Character.Bookface));
        }

        /// <summary>
        /// Without a rewarded video the Redeem button reads NotAvailable and cannot be pressed.
        /// </summary>
        [Fact]
        public void TheRedeemButtonIsNotAvailableWithoutAVideo()
        {
            var menu = StartGame();
            Supersonic.Agent.SetRewardedVideoAvailable(false);
            menu.CharacterPopup.Type = CharacterPopupType.Redeem;
            UIManager.Instance.OpenWindow(menu.CharacterPopup);

            Assert.Equal(ScriptLocalization.NotAvailable, menu.RedeemButton.Text);
            Assert.False(menu.RedeemButton.Interactable);
        }

        /// <summary>
        /// The coins frame is driven with Scenes.Click rather than Tap; its label shows the 345
        /// coins and the click opens the Shop.
        /// </summary>
        [Fact]
        public void TheCoinsFrameShowsTheCoinsAndAClickOpensTheShop()
        {
            var menu = OpenCharacterScreen(coins: 345);

            Assert.Equal("345", menu.CoinsLabel.text);
            Scenes.Click(menu.CoinsFrame);
            Assert.True(UIManager.Instance.IsWindowOpen(menu.Shop));
        }
    }
}
