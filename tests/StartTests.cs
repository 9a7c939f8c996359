/*
 * Checks startup and persistence: data written by SyncPlayerData must be what RestartGame loads
 * into a fresh PlayerData, and a new player starts with fixed defaults. The first start must
 * initialise the plugins: open the main menu, store the remote in-app data in RemoteData.dat,
 * register both store products and pass the AdWords settings. A second start must load the saved
 * data and no longer count as a first launch.
 */
using System.IO;
using QuavaRa.Example;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace QuavaRa.Tests
{
    public class StartTests : GameTest
    {
        [Fact]
        public void PlayerDataSavedBySyncIsWhatANewGameManagerLoads()
        {
            StartGame();
            var data = GameManager.Instance.PlayerData;
            GameManager.Instance.PlayerCoins = 420;
            data.SelectedCharacter = Character.Ghost;
            data.UnlockedCharacters.Add((int)Character.Ghost);
            data.PurchasedItems.Add(Scenes.AllCharactersId);
            data.UnlockedWorlds.Add(GameScenes.Cave);
            // Every change is made before the sync, because only synced values are expected to
            // come back after the restart.
            GameManager.Instance.SyncPlayerData();

            RestartGame();

            var loaded = GameManager.Instance.PlayerData;
            // The loaded data must be a different object, so the values below come from storage
            // and not from the old instance.
            Assert.NotSame(data, loaded);
            Assert.Equal(420, GameManager.Instance.PlayerCoins);
            Assert.Equal(Character.Ghost, loaded.SelectedCharacter);
            // Slime comes first because it is unlocked from the start; Ghost follows because it
            // was added later.
            Assert.Equal(new[] { (int)Character.Slime, (int)Character.Ghost }, loaded.UnlockedCharacters);
            Assert.True(GameManager.Instance.IsItemPurchased(Scenes.AllCharactersId));
            Assert.Equal(new[] { GameScenes.Forest, GameScenes.Cave }, loaded.UnlockedWorlds);
        }

        [Fact]
        public void ANewPlayerHasTheFirstCharacterUnlockedAndSelected()
        {
            StartGame();

            Assert.Equal(Character.Slime, GameManager.Instance.PlayerData.SelectedCharacter);
            Assert.True(GameManager.Instance.IsCharacterUnlocked((int)Character.Slime));
            Assert.False(GameManager.Instance.IsCharacterUnlocked((int)Character.Bookface));
            Assert.Equal(0, GameManager.Instance.PlayerCoins);
        }

        [Fact]
        public void StartInitialisesThePluginsAndShowsTheMainMenuThenASecondStartLoadsTheSavedData()
        {
            // The AdWords fields are set after loading but before the first frame, because the
            // frame that runs startup must receive them.
            var menu = Scenes.LoadMenu();
            menu.Plugins.AdWordsTrackingId = "AW-1";
            menu.Plugins.AdWordsTrackingAndroidLabel = "android-label";
            menu.Plugins.AdWordsTrackingiOSLabel = "ios-label";
            menu.Plugins.AdWordsTrackingValue = "0.5";
            Engine.Frame(FrameTime);

            Assert.True(UIManager.Instance.IsWindowOpen(menu.MainMenu));
            Assert.True(menu.MainMenu.gameObject.activeSelf);
            Assert.False(menu.CharacterSelect.gameObject.activeSelf);
            // After startup GameSettings no longer reports a first launch, while Plugins keeps
            // IsFirstLaunch true for the rest of this run.
            Assert.False(GameSettings.IsFirstLaunch);
            Assert.True(menu.Plugins.IsFirstLaunch);
            var items = menu.Plugins.RemoteData.InAppItems;
            Assert.Equal(500, items[Scenes.CoinPackId].Value);
            Assert.Equal(ProductType.NonConsumable, items[Scenes.AllCharactersId].Type);
            Assert.True(File.Exists(Path.Combine(DataPath, "RemoteData.dat")));
            // One product each for the coin pack and the all-characters item.
            Assert.Equal(2, menu.Plugins.StoreController.products.all.Length);
            Assert.Equal(("AW-1", true, "android-label", "ios-label", "0.5"), AdWordsConversionReporter.InitArguments);

            GameManager.Instance.PlayerCoins = 75;
            GameManager.Instance.SyncPlayerData();
            // The second start must load the 75 coins and the saved remote value of 500, and must
            // not count as a first launch.
            menu = RestartGame();

            Assert.False(menu.Plugins.IsFirstLaunch);
            Assert.Equal(75, GameManager.Instance.PlayerCoins);
            Assert.Equal(500, menu.Plugins.RemoteData.InAppItems[Scenes.CoinPackId].Value);
            Assert.True(UIManager.Instance.IsWindowOpen(menu.MainMenu));
        }
    }
}
