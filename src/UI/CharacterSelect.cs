/*
 * Runs the character selection screen: a horizontal snap carousel of character items, a
 * select/unlock button, a free-coins rewarded video button and a coins counter. Open rebuilds each
 * item's state from game data, wires item clicks and subscribes to video, pause and shop events;
 * Close removes those subscriptions. Choosing an unlocked character updates PlayerData, and for
 * user actions it also scrolls and saves. Choosing a locked character either asks to spend coins
 * or opens the shop. _currentPage tracks the visible page and _selectedIndex the chosen character;
 * both index into _characters.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;

namespace QuavaRa.UI
{
    public class CharacterSelect : Window
    {
        [SerializeField] HorizontalScrollSnap _horizontalScrollSnap;
        [SerializeField] List<CharacterItem> _characters;
        [SerializeField] UIButton _selectButton;
        [SerializeField] RewardedVideoButton _freeCoinsButton;
        [SerializeField] CoinsFrame _coinsFrame;

        /// <summary>
        /// _currentPage is the carousel page in view and can differ from _selectedIndex, the
        /// character stored in PlayerData. Both start at 0.
        /// </summary>
        int _currentPage;
        int _selectedIndex;

        protected override void Awake()
        {
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            // This handler is added in Start and removed in OnDestroy, so it lasts as long as the
            // object. The other handlers are added and removed each time the screen opens and
            // closes.
            _horizontalScrollSnap.OnPageChanged += OnScrollRectDidChangedPage;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            _horizontalScrollSnap.OnPageChanged -= OnScrollRectDidChangedPage;
        }

        public override void Open()
        {
            base.Open();

            // The free-coins button has three states. While a cooldown runs it shows a timer and
            // is disabled. When a video is available it shows the reward amount. Otherwise it
            // shows a not-available caption and is disabled.
            if (PluginsManager.Instance.RewardedVideoCooldown != 0)
            {
                _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
                _freeCoinsButton.Interactable = false;
            }
            else if (PluginsManager.Instance.RewardedVideoAvailable)
            {
                _freeCoinsButton.Text = string.Format("+{0}", PluginsManager.Instance.RemoteData.WatchVideoReward);
                _freeCoinsButton.Interactable = true;
            }
            else
            {
                _freeCoinsButton.Text = I2.Loc.ScriptLocalization.NotAvailable;
                _freeCoinsButton.Interactable = false;
            }

            // Close removes these handlers. Each Open must be paired with a Close, otherwise the
            // handlers would run twice.
            PluginsManager.Instance.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
            PluginsManager.Instance.OnRewardedVideoTimerExpired += OnRewardedVideoTimerExpired;
            PluginsManager.Instance.OnGamePause += OnPause;
            _coinsFrame.OnShopOpen += OnShopOpened;

            for (var i = 0; i < _characters.Count; ++i)
            {
                var item = _characters[i];
                // Index is the item's position in the list, which clicks and selection use. It
                // need not equal the Character value.
                item.Index = i;
                item.IsLocked = !GameManager.Instance.IsCharacterUnlocked((int)item.Character);

                if (item.Character == GameManager.Instance.PlayerData.SelectedCharacter)
                {
                    _selectedIndex = item.Index;
                    // Stops the animation on the page that was current until now before moving
                    // _currentPage to the saved character, so only one item animates.
                    _characters[_currentPage].IsAnimating = false;
                    _currentPage = _selectedIndex;
                }

                // item is declared inside the loop, so each closure keeps its own item, and
                // item.Index read at click time gives that item's position.
                UnityEngine.Events.UnityAction action = () => { OnCharacterItemClicked(item.Index); };
                item.AddListener(action);
            }

            // sync is false here, so an unlocked saved character is only marked as selected. There
            // is no scrolling, sound, saving or analytics.
            SelectCharacter(_selectedIndex);

            // Calling the page handler with the current page starts its animation and sets the
            // select button caption. No slide sound plays, because pageIndex equals _currentPage.
            _horizontalScrollSnap.DefaultPage = _currentPage;
            OnScrollRectDidChangedPage(_currentPage);
            _coinsFrame.UpdateValue();
        }

        public override void Close()
        {
            base.Close();
            PluginsManager.Instance.OnRewardedVideoCompleted -= OnRewardedVideoCompleted;
            PluginsManager.Instance.OnRewardedVideoTimerExpired -= OnRewardedVideoTimerExpired;
            PluginsManager.Instance.OnGamePause -= OnPause;
            _coinsFrame.OnShopOpen -= OnShopOpened;
            // Stopping the timer halts the countdown display while the screen is closed. Open
            // reapplies it from the remaining cooldown.
            _freeCoinsButton.StopTimer();
        }

        public void OnBackButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<MainMenu>());
        }

        public void OnRewardedVideoButtonClicked()
        {
            AudioManager.Instance.PlaySfx("GoldenButtonClicked");
            PluginsManager.Instance.ShowRewardedVideo();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = Constants.Category.Characters, Action = "GetCoins" });
        }

        public void OnSelectButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            // Acts on the page currently in view, not on _selectedIndex. A locked page leads into
            // the purchase path of SelectCharacter.
            var index = _horizontalScrollSnap.CurrentScreen();

            if (index != _selectedIndex)
            {
                SelectCharacter(index, true);
            }
        }

        void OnCharacterItemClicked(int index)
        {
            if (index == _selectedIndex)
            {
                return;
            }

            SelectCharacter(index, true);
        }

        /// <summary>
        /// For a locked item, enough coins opens a spend confirmation and too few opens the shop;
        /// the selection does not change in either case. For an unlocked item, the old selection
        /// marker is cleared and the new one is set. sync adds scrolling, a sound, saving and
        /// analytics for choices made by the user.
        /// </summary>
        void SelectCharacter(int index, bool sync=false)
        {
            if (_characters[index].IsLocked)
            {
                // Example: with 300 coins and a price of 250, the confirmation shows -250. With
                // 200 coins, the shop opens instead.
                if (GameManager.Instance.PlayerCoins >= _characters[index].Price)
                {
                    var window = UIManager.Instance.GetWindow<SystemPopup>();
                    window.TitleText = I2.Loc.ScriptLocalization.SpendCoins;
                    window.BodyActive = false;
                    window.Type = SystemPopupType.CoinsSpend;
                    window.OkTitle = I2.Loc.ScriptLocalization.Ok;
                    window.CancelActive = true;
                    window.CancelText = I2.Loc.ScriptLocalization.Cancel;
                    window.CoinsActive = true;
                    window.CoinsAmount = -_characters[index].Price;

                    // Runs only when the player presses OK. Unlocking does not select the
                    // character, so the player still has to press Select.
                    window.OnOkClicked = () =>
                    {
                        AudioManager.Instance.PlaySfx("NewCharacterUnlocked");
                        _coinsFrame.UpdateValue();
                        GameManager.Instance.UnlockCharacter((int)_characters[index].Character);

                        var item = _characters[index];
                        item.IsLocked = false;

                        // The caption changes only if the unlocked character is still the page in
                        // view.
                        if(_currentPage == index)
                        {
                            _selectButton.Text = I2.Loc.ScriptLocalization.Select;
                        }

                        PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = Constants.Category.Characters, Action = "CharacterUnlock", Label = _characters[index].Character.ToString(), Value = -_characters[index].Price });
                        var popup = UIManager.Instance.GetWindow<CharacterPopup>();
                        popup.Type = CharacterPopupType.Unlocked;
                        popup.CharacterToUnlock = (int)_characters[index].Character;
                        UIManager.Instance.OpenWindow(popup);
                    };

                    UIManager.Instance.OpenWindow(window);
                }
                else
                {
                    OnShopOpened();
                }
            }
            else
            {
                // The marker is cleared before _selectedIndex is reassigned, otherwise the
                // previous item would keep its selector objects shown.
                _characters[_selectedIndex].IsSelected = false;
                _selectedIndex = index;
                GameManager.Instance.PlayerData.SelectedCharacter = _characters[index].Character;
                _characters[_selectedIndex].IsSelected = true;

                if (sync)
                {
                    // Scrolls the carousel to the chosen page, which can differ from the page in
                    // view when the player clicked an item.
                    _horizontalScrollSnap.ChangeScreen(index, true);
                    AudioManager.Instance.PlaySfx("TankSelected");
                    GameManager.Instance.SyncPlayerData();
                    PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = Constants.Category.Characters, Action = "CharacterSelect", Label = _characters[index].Character.ToString() });
                }
            }
        }

        /// <summary>
        /// Handles both carousel page changes and the direct call from Open. The slide sound plays
        /// only when the page really changes. The animation moves from the old page to the new one,
        /// and the button reads Unlock for locked pages and Select otherwise.
        /// </summary>
        void OnScrollRectDidChangedPage(int pageIndex)
        {
            if (_currentPage != pageIndex)
            {
                AudioManager.Instance.PlaySfx("TankSlide");
            }

            _characters[_currentPage].IsAnimating = false;
            _currentPage = pageIndex;
            _characters[_currentPage].IsAnimating = true;

            if (_characters[_currentPage].IsLocked)
            {
                _selectButton.Active = true;
                _selectButton.Text = I2.Loc.ScriptLocalization.Unlock;
            }
            else
            {
                _selectButton.Active = true;
                _selectButton.Text = I2.Loc.ScriptLocalization.Select;
            }
        }

        void OnRewardedVideoCompleted()
        {
            // Skipped while the Shop window is open, so in that case this screen shows no coins
            // popup.
            if (!UIManager.Instance.IsWindowOpen(UIManager.Instance.GetWindow<Shop>()))
            {
                var window = UIManager.Instance.GetWindow<SystemPopup>();
                window.TitleText = I2.Loc.ScriptLocalization.CoinsReceived;
                window.BodyActive = false;
                window.Type = SystemPopupType.CoinsReceived;
                window.OkTitle = I2.Loc.ScriptLocalization.Ok;
                window.CancelActive = false;
                window.CoinsActive = true;
                window.CoinsAmount = PluginsManager.Instance.RemoteData.WatchVideoReward;

                window.OnOkClicked = () =>
                {
                    _coinsFrame.UpdateValue();
                    // The cooldown starts only after OK is pressed; the free-coins button is then
                    // disabled and shows the countdown.
                    PluginsManager.Instance.RewardedVideoTimer(PluginsManager.Instance.RemoteData.DelayBetweenRewardedVideo);
                    _freeCoinsButton.Interactable = false;
                    _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
                    PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = Constants.Category.Characters, Action = "ReceivedCoins", Value = PluginsManager.Instance.RemoteData.WatchVideoReward });
                };

                UIManager.Instance.OpenWindow(window);
            }
        }

        /// <summary>
        /// Restores the reward caption and enables the button, but hides the button when no video
        /// is available.
        /// </summary>
        void OnRewardedVideoTimerExpired()
        {
            _freeCoinsButton.StopTimer();
            _freeCoinsButton.Interactable = true;
            _freeCoinsButton.Text = string.Format("+{0}", PluginsManager.Instance.RemoteData.WatchVideoReward);
            _freeCoinsButton.Active = PluginsManager.Instance.RewardedVideoAvailable;
        }

        void OnShopOpened()
        {
            AudioManager.Instance.PlaySfx("BagOfCoinsClicked");
            var window = UIManager.Instance.GetWindow<Shop>();
            // Assigned rather than added, so it replaces any earlier callback. After a purchase it
            // restarts the cooldown display if a cooldown is running and refreshes the coins. It
            // then recomputes every item's lock state and switches the caption to Select if the
            // page in view has become unlocked.
            window.OnUpdateCoinsValue = () =>
            {
                if (PluginsManager.Instance.RewardedVideoCooldown != 0)
                {
                    _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
                    _freeCoinsButton.Interactable = false;
                }

                _coinsFrame.UpdateValue();

                for (var i = 0; i < _characters.Count; ++i)
                {
                    var item = _characters[i];
                    item.IsLocked = !GameManager.Instance.IsCharacterUnlocked((int)item.Character);

                    if (_currentPage == i && GameManager.Instance.IsCharacterUnlocked((int)item.Character))
                    {
                        _selectButton.Text = I2.Loc.ScriptLocalization.Select;
                    }
                }
            };

            UIManager.Instance.OpenWindow(window);
        }

        void OnPause(bool pause)
        {
            // Acts only while a cooldown runs. Pausing stops the timer display, and resuming
            // reapplies the remaining cooldown from PluginsManager.
            if(PluginsManager.Instance.RewardedVideoCooldown != 0)
            {
                if (pause)
                {
                    _freeCoinsButton.StopTimer();
                }
                else
                {
                    _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
                }
            }
        }
    }
}
