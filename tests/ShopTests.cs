/*
 * Drives the shop window of the menu scene with xUnit and checks what the player sees and keeps:
 * item titles, prices and disabled state, coins, purchased items, unlocked characters, analytics
 * logs and Facebook purchase events. Whether a tapped purchase succeeds is set with
 * UnityPurchasing.SetPaymentAccepted; when it is not set to true, the tests expect a tap to change
 * nothing. Most tests open the shop through OpenShop. Anything the listing must reflect is changed
 * before the window opens.
 */
using System.Linq;
using Facebook.Unity;
using I2.Loc;
using QuavaRa.Example;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace QuavaRa.Tests
{
    public class ShopTests : GameTest
    {
        /// <summary>
        /// Starts the game, opens the shop and advances one frame of FrameTime so the listing is
        /// filled before a test reads ShopItems.
        /// </summary>
        private static Scenes.Menu OpenShop()
        {
            var menu = StartGame();
            UIManager.Instance.OpenWindow(menu.Shop);
            Engine.Frame(FrameTime);
            return menu;
        }

        private static bool AllCharactersUnlocked()
        {
            // Checks every index from 0 to TotalCharactersCount - 1; with a count of zero, All
            // returns true.
            return Enumerable.Range(0, GameManager.Instance.TotalCharactersCount).All(GameManager.Instance.IsCharacterUnlocked);
        }

        [Fact]
        public void TheListingShowsTheStoresItemsByTheirInAppIds()
        {
            var menu = OpenShop();
            // The tests rely on this order: index 0 is the coin pack and index 1 is the
            // all-characters item.
            var coins = menu.ShopItems[0];
            var characters = menu.ShopItems[1];

            Assert.Equal("500", coins.TitleText);
            Assert.Equal("$0.99", coins.PriceText);
            Assert.False(coins.Disabled);
            // The all-characters entry shows its id in upper case at font size 10, while the coin
            // pack shows its coin value, 500.
            Assert.Equal(Scenes.AllCharactersId.ToUpper(), characters.TitleText);
            Assert.Equal(10, characters.FontSize);
            Assert.Equal("$0.99", characters.PriceText);
            Assert.False(characters.Disabled);
        }

        [Fact]
        public void AnOwnedItemIsListedAsPurchasedAndOneTheStoreDoesNotOfferAsUnknown()
        {
            var menu = StartGame();
            // Ownership and availability are changed before OpenWindow because the listing
            // reflects the state at the moment the window opens.
            GameManager.Instance.AddPurchasedItem(Scenes.AllCharactersId);
            menu.Plugins.StoreController.products.WithID(Scenes.CoinPackId).availableToPurchase = false;
            UIManager.Instance.OpenWindow(menu.Shop);
            Engine.Frame(FrameTime);

            // A product the store marks unavailable shows "?" for both title and price and is
            // disabled.
            Assert.Equal("?", menu.ShopItems[0].TitleText);
            Assert.Equal("?", menu.ShopItems[0].PriceText);
            Assert.True(menu.ShopItems[0].Disabled);
            Assert.Equal(ScriptLocalization.Purchased, menu.ShopItems[1].PriceText);
            Assert.True(menu.ShopItems[1].Disabled);
        }

        [Fact]
        public void TheStoreAnswersUnpaidAndNothingChanges()
        {
            var menu = OpenShop();

            // Taps are still logged as clicks, but no popup opens, no coins or items are granted
            // and no Facebook purchase is recorded.
            Scenes.Tap(menu.ShopItems[0].Button);
            Scenes.Tap(menu.ShopItems[1].Button);
            Assert.True(Logged("Shop", "CLK-coinpack"));
            Assert.True(Logged("Shop", "CLK-allcharacters"));
            Assert.False(UIManager.Instance.IsWindowOpen(menu.SystemPopup));
            Assert.Equal(0, GameManager.Instance.PlayerCoins);
            Assert.False(GameManager.Instance.IsItemPurchased(Scenes.AllCharactersId));
            Assert.False(AllCharactersUnlocked());
            Assert.Empty(FB.LoggedPurchases);
        }

        [Fact]
        public void APaidCoinPackAddsItsCoinsOnOk()
        {
            var menu = OpenShop();
            UnityPurchasing.SetPaymentAccepted(true);

            Scenes.Tap(menu.ShopItems[0].Button);
            // The popup shows the +500 reward first; the coins are only credited once OK is
            // tapped.
            Assert.Equal(ScriptLocalization.CoinsReceived, menu.SystemPopup.TitleText);
            Assert.Equal("+500", menu.SystemPopupCoins.text);
            Scenes.Tap(menu.OkButton);
            Assert.Equal(500, GameManager.Instance.PlayerCoins);
            Assert.Equal("500", menu.ShopCoinsLabel.text);
            Assert.True(Logged("Shop", "IAP-coinpack"));
            // Exactly one Facebook purchase is logged, and its ContentId is the coin pack id.
            Assert.Equal(Scenes.CoinPackId, FB.LoggedPurchases.Single().Parameters["ContentId"]);
        }

        [Fact]
        public void APaidNonConsumableIsKeptAndUnlocksEveryCharacter()
        {
            var menu = OpenShop();
            UnityPurchasing.SetPaymentAccepted(true);

            Scenes.Tap(menu.ShopItems[1].Button);
            // The item turns to Purchased and disabled at once, without any popup confirmation.
            Assert.Equal(ScriptLocalization.Purchased, menu.ShopItems[1].PriceText);
            Assert.True(menu.ShopItems[1].Disabled);
            Assert.True(AllCharactersUnlocked());
            Assert.True(Logged("Shop", "IAP-allcharacters"));
            Assert.Single(FB.LoggedPurchases);

            // Ownership and the character unlocks must survive a restart, so both are checked
            // again after it.
            RestartGame();
            Assert.True(GameManager.Instance.IsItemPurchased(Scenes.AllCharactersId));
            Assert.True(AllCharactersUnlocked());
        }

        [Fact]
        public void RestoreReappliesOnlyOwnedNonConsumablesWithAReceipt()
        {
            var menu = OpenShop();

            // With no receipt from the store, Restore is logged but grants nothing.
            Scenes.Tap(menu.RestoreButton);
            Assert.True(Logged("Shop", "Restore"));
            Assert.False(GameManager.Instance.IsItemPurchased(Scenes.AllCharactersId));
            Assert.False(AllCharactersUnlocked());

            UnityPurchasing.SetPaymentAccepted(true);
            Scenes.Tap(menu.ShopItems[1].Button);
            // The player's data is lost, the store keeps the receipt.
            GameManager.Instance.PlayerData.PurchasedItems.Clear();
            // Index 0, the starting character, is kept, so only unlocks granted by the purchase
            // are removed.
            GameManager.Instance.PlayerData.UnlockedCharacters.RemoveAll(c => c > 0);
            // Restore reapplies the item from the store's receipt, which brings back both the
            // ownership and every character.
            Scenes.Tap(menu.RestoreButton);
            Assert.True(GameManager.Instance.IsItemPurchased(Scenes.AllCharactersId));
            Assert.True(AllCharactersUnlocked());
        }

        [Fact]
        public void FreeCoinsInTheShopAddTheRewardAndCountDownUntilTheCooldownExpires()
        {
            var menu = OpenShop();

            Scenes.Tap(menu.ShopFreeCoinsButton);
            Assert.Equal("+100", menu.SystemPopupCoins.text);
            Scenes.Tap(menu.OkButton);
            Assert.Equal(100, GameManager.Instance.PlayerCoins);
            // A cooldown of 300 seconds is shown as minutes and seconds: 300 / 60 = 5 and 300 % 60
            // = 0, giving "5:00".
            Assert.Equal(300, menu.Plugins.RewardedVideoCooldown);
            Assert.Equal("5:00", menu.ShopFreeCoinsButton.Text);
            Assert.False(menu.ShopFreeCoinsButton.Interactable);
            // While the engine is paused the countdown does not run, so after 2 seconds the label
            // still reads "5:00".
            Engine.Pause(true);
            RunSeconds(2f);
            Assert.Equal("5:00", menu.ShopFreeCoinsButton.Text);
            Engine.Pause(false);
            // 300.5 seconds covers the whole cooldown with half a second to spare, after which the
            // button shows the reward again and becomes tappable.
            RunSeconds(300.5f);
            Assert.Equal("+100", menu.ShopFreeCoinsButton.Text);
            Assert.True(menu.ShopFreeCoinsButton.Interactable);
        }

        [Fact]
        public void OfferwallCreditsOpenAPopupAndOkAddsThemAndAsksAgain()
        {
            var menu = StartGame();
            // The credits are pending before the shop opens, so opening it shows the popup right
            // away, without advancing a frame.
            Supersonic.Agent.AddOfferwallCredits(40);

            UIManager.Instance.OpenWindow(menu.Shop);
            Assert.Equal("+40", menu.SystemPopupCoins.text);
            Assert.True(UIManager.Instance.IsWindowOpen(menu.SystemPopup));
            Scenes.Tap(menu.OkButton);
            Assert.Equal(40, GameManager.Instance.PlayerCoins);
            Assert.True(Logged("Offerwall", "ReceivedCoins"));
            Assert.False(UIManager.Instance.IsWindowOpen(menu.SystemPopup));

            Scenes.Tap(menu.OffersButton);
            Assert.True(Supersonic.Agent.IsOfferwallOpen);
        }

        [Fact]
        public void BackClosesTheShopRefreshesTheWindowBelowOnceAndUndoesItsSubscriptions()
        {
            var menu = OpenShop();
            int updates = 0;
            // Replaces the shop's callback with a counter to measure how often the window below is
            // refreshed.
            menu.Shop.OnUpdateCoinsValue = () => updates++;

            Scenes.Tap(menu.ShopBackButton);
            Assert.False(UIManager.Instance.IsWindowOpen(menu.Shop));
            Assert.Equal(1, updates);
            // With the shop closed, a rewarded video no longer opens the popup, which shows the
            // shop has dropped its handler.
            menu.Plugins.ShowRewardedVideo();
            Assert.False(UIManager.Instance.IsWindowOpen(menu.SystemPopup));
        }
    }
}
