/*
 * Tests for menu widgets and the in-level tutorial. Serialized fields are read through Field where
 * a widget exposes no property. Taps go through Scenes.Tap, and open windows are checked through
 * UIManager. The unlock test restarts the game to show the purchase was saved. The tutorial test
 * steps through Continue taps and then reuses its phase list for a second run.
 */
using I2.Loc;
using QuavaRa.Example;
using QuavaRa.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace QuavaRa.Tests
{
    public class MenuPartsTests : GameTest
    {
        [Fact]
        public void AFreshStartShowsTheWorldTileLockedWithItsProgressAndPrice()
        {
            var menu = StartGame();

            // A fresh start shows the locker over the tile, an empty bar, 0 of 10 and a price of
            // 300.
            Assert.True(Field<GameObject>(menu.WorldItem, "_locker").activeSelf);
            Assert.Equal(0f, Field<ProgressBar>(menu.WorldItem, "_progressBar").Value);
            Assert.Equal("0/10", Field<Text>(menu.WorldItem, "_progressLabel").text);
            Assert.Equal("300", Field<SkipLevelButton>(menu.WorldItem, "_unlockButton").PriceText);
        }

        [Fact]
        public void ALockedTileOpensTheShopWithoutCoinsAndIsBoughtWithThemForGood()
        {
            var menu = StartGame();
            // 299 is one coin short of the 300 price, so the tap opens the shop and no spend
            // popup.
            GameManager.Instance.PlayerCoins = 299;
            Scenes.Tap(menu.WorldItem);
            Assert.True(UIManager.Instance.IsWindowOpen(menu.Shop));
            Assert.False(UIManager.Instance.IsWindowOpen(menu.SystemPopup));
            Scenes.Tap(menu.ShopBackButton);

            // With 340 coins the tile asks to spend 300 instead. OK takes the coins, leaving 40,
            // and unlocks the tile.
            GameManager.Instance.PlayerCoins = 340;
            Scenes.Tap(menu.WorldItem);
            Assert.Equal(ScriptLocalization.SpendCoins, menu.SystemPopup.TitleText);
            Assert.Equal("-300", menu.SystemPopupCoins.text);
            Scenes.Tap(menu.OkButton);
            Assert.Equal(40, GameManager.Instance.PlayerCoins);
            Assert.False(menu.WorldItem.Locked);
            Assert.True(Logged("Game", "WorldUnlockBuy"));

            // After a restart the tile is still unlocked, so the unlock was saved. Tapping it now
            // selects Castle and opens level select in place of the main menu.
            menu = RestartGame();
            Assert.False(menu.WorldItem.Locked);
            Scenes.Tap(menu.WorldItem);
            Assert.Equal(GameScenes.Castle, GameManager.Instance.WorldScene);
            Assert.Equal(MenuType.MainMenu, GameManager.Instance.DefaultMenu);
            Assert.True(UIManager.Instance.IsWindowOpen(menu.LevelSelect));
            Assert.False(UIManager.Instance.IsWindowOpen(menu.MainMenu));
        }

        [Fact]
        public void TheTutorialWalksThroughItsStepsAndRestoresTheSceneAtTheEnd()
        {
            StartGame();
            var level = Scenes.LoadLevel();
            Engine.Frame(FrameTime);
            bool completed = false;
            level.Tutorial.OnCompleted += () => completed = true;
            // The HUD button's original parent, kept to check that the tutorial puts the button
            // back.
            var hud = level.HudButton.parent;

            level.Tutorial.gameObject.SetActive(true);
            level.Tutorial.Open();
            // Open puts the tutorial canvas on the level camera in screen-space-camera mode, on
            // the UI layer at order 9. It also mutes character sounds and stops the camera from
            // following.
            Assert.Equal(RenderMode.ScreenSpaceCamera, level.TutorialCanvas.renderMode);
            Assert.Same(level.Camera.Camera, level.TutorialCanvas.worldCamera);
            Assert.Equal("UI", level.TutorialCanvas.sortingLayerName);
            Assert.Equal(9, level.TutorialCanvas.sortingOrder);
            Assert.True(AudioManager.Instance.MuteCharacterSound);
            Assert.False(level.Camera.IsFollowing);
            // The gem's right edge (12 + 1) passes the centre 8.89: the camera moves to 4.11.
            Assert.Equal(4.11f, level.Camera.transform.position.x, 2);
            Assert.Equal(0f, level.Hint.GetComponent<RectTransform>().anchoredPosition.x, 1);
            Assert.Equal(-192f, level.Hint.GetComponent<RectTransform>().anchoredPosition.y, 1);
            Assert.Equal("TutorialButtons0", level.HintLabel.text);

            // Each Continue tap is one step. The camera goes to 12.11, then back to 6.89 with sort
            // order 7. On the third tap the HUD button moves under the tutorial and shows, and the
            // hint moves to (400, -800) at order 10.
            Scenes.Tap(level.ContinueButton);
            Assert.Equal(12.11f, level.Camera.transform.position.x, 2);
            Assert.Equal("TutorialButtons1", level.HintLabel.text);
            Scenes.Tap(level.ContinueButton);
            Assert.Equal(6.89f, level.Camera.transform.position.x, 2);
            Assert.Equal(7, level.TutorialCanvas.sortingOrder);
            Scenes.Tap(level.ContinueButton);
            Assert.Same(level.Tutorial.transform, level.HudButton.parent);
            Assert.True(level.HudButton.gameObject.activeSelf);
            Assert.Equal(10, level.TutorialCanvas.sortingOrder);
            Assert.Equal(new Vector2(400, -800), level.Hint.GetComponent<RectTransform>().anchoredPosition);
            Assert.False(completed);

            // The fourth tap ends the phase. The HUD button returns to its parent and hides, and
            // sound and following come back. The hint hides, the tap label stops blinking and
            // shows its localized text, and OnCompleted fires.
            Scenes.Tap(level.ContinueButton);
            Assert.Same(hud, level.HudButton.parent);
            Assert.False(level.HudButton.gameObject.activeSelf);
            Assert.False(AudioManager.Instance.MuteCharacterSound);
            Assert.True(level.Camera.IsFollowing);
            Assert.False(level.Hint.gameObject.activeSelf);
            Assert.False(level.TapToLabel.IsBlinking);
            Assert.Equal(ScriptLocalization.Get("TapToButtons"), level.TapToLabel.Text);
            Assert.True(completed);

            // The next phase opens on the same window and starts at its own first step.
            var phases = Field<System.Collections.Generic.List<TutorialPhase>>(level.Tutorial, "_phases");
            // The first phase's object list is emptied and the same phase is added again as the
            // second. With TutorialPhase 1, Open starts it at its first hint, and one tap
            // completes it.
            phases[0].GameObjects.Clear();
            phases.Add(phases[0]);
            GameSettings.TutorialPhase = 1;
            completed = false;
            level.Tutorial.Open();
            Assert.Same(level.Tutorial.transform, level.HudButton.parent);
            Assert.Equal("TutorialButtons0", level.HintLabel.text);
            Scenes.Tap(level.ContinueButton);
            Assert.Same(hud, level.HudButton.parent);
            Assert.True(completed);
        }

        [Fact]
        public void TheWebViewLeavesRoomForDoneAndLoadsItsUrlWhileOpen()
        {
            var menu = StartGame();
            // The URL is set before the window opens, and the page is loaded when it opens.
            menu.WebView.Url = "https://studio.example/privacy/";

            UIManager.Instance.OpenWindow(menu.WebView);
            Assert.True(menu.WebViewObject.Initialized);
            // Only the last margin, 150, is non-zero.
            Assert.Equal(new[] { 0, 0, 0, 150 }, menu.WebViewObject.Margins);
            Assert.True(menu.WebViewObject.Visibility);
            Assert.Equal("https://studio.example/privacy/", menu.WebViewObject.Url);

            Scenes.Tap(menu.DoneButton);
            Assert.False(UIManager.Instance.IsWindowOpen(menu.WebView));
            Assert.False(menu.WebViewObject.Visibility);
            // Done closes the window, hides the view and loads about:blank in place of the page.
            Assert.Equal("about:blank", menu.WebViewObject.Url);
        }

        [Fact]
        public void TheOxygenTanksAnimationEventPlaysItsBubbles()
        {
            var menu = StartGame();
            Scenes.Tap(menu.CharactersButton);

            // The event message goes to the first character's oxygen animator object, after which
            // BubblesInTank is the clip on the audio source.
            Field<Animator>(menu.Characters[0], "_oxygenAnimator").gameObject.SendMessage("OnOxygenAnimationStarted");
            Assert.Equal("BubblesInTank", AudioManager.Instance.GetComponent<AudioSource>().clip.name);
        }
    }
}
