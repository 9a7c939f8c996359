/*
 * Fills the shop's store entries from the purchasing service's product list and remote item data,
 * and handles coin packs, non-consumable unlocks, rewarded videos and offerwall credits. Start
 * maps each in-app id to a ShopItem, labels the items that match loaded products and wires each
 * one's click to its product's position in the product list. Open sets up the free-coins button
 * and subscribes to PluginsManager events, and Close removes them and raises OnUpdateCoinsValue.
 * Purchase and reward handlers open a SystemPopup, and confirming it refreshes the coin frame.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections.Generic;

namespace QuavaRa.UI
{
    public class Shop : Window
    {
        [SerializeField]
        private CoinsFrame _coinsFrame;
        [SerializeField]
        private RewardedVideoButton _freeCoinsButton;
        /// <summary>
        /// The i-th entry here is keyed by the i-th in-app id in Start, so both lists must share
        /// the same order and this list may not be longer.
        /// </summary>
        [SerializeField]
        private List<ShopItem> _items;
        /// <summary>
        /// Titles longer than this many characters are drawn at _overflowFontSize instead of the
        /// prefab's size.
        /// </summary>
        [SerializeField]
        private int _maxTitleLength;
        [SerializeField]
        private int _overflowFontSize;

        /// <summary>
        /// Maps product id to its ShopItem and is filled in Start; ProcessNonConsumablePurchase
        /// looks items up here, so an id missing from it throws there.
        /// </summary>
        private Dictionary<string, ShopItem> _categorizedItems;

        /// <summary>
        /// Invoked at the end of Close so whoever opened the shop can refresh its own coin display.
        /// </summary>
        public Action OnUpdateCoinsValue;


        //
        // --- Events --- //
        //
        protected override void Start()
        {
            base.Start();

            _categorizedItems = new Dictionary<string, ShopItem>();
            // Add throws on a duplicate id, so each in-app id may appear only once.
            for (int i = 0; i < _items.Count; i++)
            {
                _categorizedItems.Add(PluginsManager.Instance.InAppItems[i].Id, _items[i]);
            }

            // Without a store controller or loaded products, no item is labelled or wired.
            if (PluginsManager.Instance.StoreController != null &&
                PluginsManager.Instance.StoreController.products != null)
            {
                // Only items whose id matches a loaded product get labels and a click listener;
                // the rest keep their prefab text.
                for (int i = 0; i < PluginsManager.Instance.StoreController.products.all.Length; i++)
                {
                    Product product = PluginsManager.Instance.StoreController.products.all[i];
                    if (_categorizedItems.ContainsKey(product.definition.id))
                    {
                        ShopItem item = _categorizedItems[product.definition.id];

                        // Index is the product's position in products.all, which
                        // OnStoreItemClicked uses to find the product again.
                        item.Index = i;

                        bool purchased = GameManager.Instance.IsItemPurchased(product.definition.id);
                        // An owned item is labelled even if the store no longer offers it, so
                        // restored non-consumables still show as purchased.
                        if (purchased || product.availableToPurchase)
                        {
                            int value = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id].Value;
                            ProductType type = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id].Type;
                            // Consumables show their coin amount as the title; other products show
                            // the store title with the " (ProductName)" suffix stripped and
                            // uppercased, e.g. "Unlock All (MyGame)" with product name "MyGame"
                            // becomes "UNLOCK ALL".
                            string titleText = type == ProductType.Consumable ?
                                value.ToString() :
                                product.metadata.localizedTitle.Replace(String.Format(" ({0})", Application.productName), string.Empty).ToUpper();
                            // Example: with _maxTitleLength 8, the 10 characters of "UNLOCK ALL"
                            // switch the label to _overflowFontSize.
                            if (titleText.Length > _maxTitleLength)
                            {
                                item.FontSize = _overflowFontSize;
                            }
                            item.TitleText = titleText;
                            item.PriceText = purchased ? I2.Loc.ScriptLocalization.Purchased : product.metadata.localizedPriceString;
                            item.Disabled = purchased;
                        }
                        else
                        {
                            // Products that are neither owned nor purchasable get placeholder text
                            // and the disabled overlay, yet still receive a click listener below.
                            item.TitleText = "?";
                            item.PriceText = "?";
                            item.Disabled = true;
                        }

                        // item is declared inside the loop, so each lambda captures its own entry,
                        // and Index is read at click time.
                        UnityEngine.Events.UnityAction listener = () => { OnStoreItemClicked(item.Index); };
                        item.Button.onClick.AddListener(listener);
                    }
                }
            }
        }


        public override void Open()
        {
            base.Open();

            // The button has three states: a running cooldown shows a countdown and blocks clicks;
            // otherwise an available video shows the reward as "+N"; otherwise it shows a
            // not-available label.
            if (PluginsManager.Instance.RewardedVideoCooldown != 0)
            {
                _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
                _freeCoinsButton.Interactable = false;
            }
            else if (PluginsManager.Instance.RewardedVideoAvailable)
            {
                _freeCoinsButton.Text = String.Format("+{0}", PluginsManager.Instance.RemoteData.WatchVideoReward);
                _freeCoinsButton.Interactable = true;
            }
            else
            {
                _freeCoinsButton.Text = I2.Loc.ScriptLocalization.NotAvailable;
                _freeCoinsButton.Interactable = false;
            }
            // Handlers are attached on every Open and removed in Close, so the two lists must stay
            // in step or handlers pile up across openings.
            PluginsManager.Instance.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
            PluginsManager.Instance.OnRewardedVideoTimerExpired += OnRewardedVideoTimerExpired;
            PluginsManager.Instance.OnPurchaseInAppCompleted += OnPurchaseCompleted;
            PluginsManager.Instance.OnPurchaseInAppFailed += OnPurchaseFailed;
            PluginsManager.Instance.OnPurchasesRestored += OnPurchasesRestored;
            PluginsManager.Instance.OnGamePause += OnPause;
            PluginsManager.Instance.OnSupersonicOfferwallCredits += OnSupersonicOfferwallCredits;

            _coinsFrame.UpdateValue();
            // This request is made after subscribing, so the credits reply reaches
            // OnSupersonicOfferwallCredits while this window listens.
            PluginsManager.Instance.GetSupersonicOffferwallCredits();            
        }


        public override void Close()
        {
            base.Close();

            PluginsManager.Instance.OnRewardedVideoCompleted -= OnRewardedVideoCompleted;
            PluginsManager.Instance.OnRewardedVideoTimerExpired -= OnRewardedVideoTimerExpired;
            PluginsManager.Instance.OnPurchaseInAppCompleted -= OnPurchaseCompleted;
            PluginsManager.Instance.OnPurchaseInAppFailed -= OnPurchaseFailed;
            PluginsManager.Instance.OnPurchasesRestored -= OnPurchasesRestored;
            PluginsManager.Instance.OnGamePause -= OnPause;
            PluginsManager.Instance.OnSupersonicOfferwallCredits -= OnSupersonicOfferwallCredits;

            if (OnUpdateCoinsValue != null)
            {
                OnUpdateCoinsValue();
            }
        }


        //
        // --- Buttons --- //
        //
        public void OnBackButtonClicked()
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");
			UIManager.Instance.CloseActiveWindow();
		}


		public void OnStoreItemClicked(int index)
		{
			AudioManager.Instance.PlaySfx("ButtonClicked");
			// The index comes from the listener set in Start and points into products.all as the
			// list stood then.
			Product product = PluginsManager.Instance.StoreController.products.all[index];
			PluginsManager.Instance.PurchaseItem(product);
			// The analytics action is Constants.ClickAbbr, a hyphen and the last dot-separated
			// part of the SKU, e.g. "com.game.coins100" gives the suffix "coins100".
			string skuLastWord = product.definition.id.Split('.').Last();
            string title = String.Format("{0}-{1}", Constants.ClickAbbr, skuLastWord);
            PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = Constants.Category.Shop, Action = title });
		}


        public void OnRewardedVideoButtonClicked()
        {
            AudioManager.Instance.PlaySfx("GoldenButtonClicked");
            PluginsManager.Instance.ShowRewardedVideo();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = Constants.Category.Shop, Action = "GetCoins" });
        }


        public void OnRestorePurchasesButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            PluginsManager.Instance.RestorePurchases();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = Constants.Category.Shop, Action = "Restore" });
        }


        public void OnRewardedVideoCompleted()
        {
            SystemPopup window = UIManager.Instance.GetWindow<SystemPopup>();
            window.TitleText = I2.Loc.ScriptLocalization.CoinsReceived;
            window.BodyActive = false;
            window.Type = SystemPopupType.CoinsReceived;
            window.OkTitle = I2.Loc.ScriptLocalization.Ok;
            window.CancelActive = false;
            window.CoinsActive = true;
            window.CoinsAmount = PluginsManager.Instance.RemoteData.WatchVideoReward;
            // Coins are refreshed only when the popup is confirmed; confirming also starts the
            // cooldown with the remote delay before the button reads RewardedVideoCooldown for its
            // countdown.
            window.OnOkClicked = () =>
            {
                _coinsFrame.UpdateValue();
                PluginsManager.Instance.RewardedVideoTimer(PluginsManager.Instance.RemoteData.DelayBetweenRewardedVideo);
                _freeCoinsButton.Interactable = false;
                _freeCoinsButton.ApplyTimer(PluginsManager.Instance.RewardedVideoCooldown);
                PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = Constants.Category.Shop, Action = "ReceivedCoins", Value = PluginsManager.Instance.RemoteData.WatchVideoReward });
            };
            UIManager.Instance.OpenWindow(window);
        }


        public void OnRewardedVideoTimerExpired()
        {
            _freeCoinsButton.StopTimer();
            _freeCoinsButton.Interactable = true;
            _freeCoinsButton.Text = String.Format("+{0}", PluginsManager.Instance.RemoteData.WatchVideoReward);
            // After its text and clicks are reset, the button is hidden outright when no video is
            // available.
            _freeCoinsButton.Active = PluginsManager.Instance.RewardedVideoAvailable;
        }


        public void OnPurchaseCompleted(Product product)
        {
            InAppData item = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id];
            // For consumables the remote Value is the coin amount; for other products the same
            // Value is cast to NonConsumableType.
            if (item.Type == ProductType.Consumable)
            {
                SystemPopup window = UIManager.Instance.GetWindow<SystemPopup>();
                window.TitleText = I2.Loc.ScriptLocalization.CoinsReceived;
                window.BodyActive = false;
                window.Type = SystemPopupType.CoinsReceived;
                window.OkTitle = I2.Loc.ScriptLocalization.Ok;
                window.CancelActive = false;
                window.CoinsActive = true;
                window.CoinsAmount = item.Value;
                window.OnOkClicked = () =>
                {
                    _coinsFrame.UpdateValue();
                };
                UIManager.Instance.OpenWindow(window);
            }
            else
            {
                InAppData.NonConsumableType type = (InAppData.NonConsumableType)item.Value;
                ProcessNonConsumablePurchase(product.definition.id, type);
            }
            // analytics
            PluginsManager.Instance.LogInApp(new AnalyticsInApp
            {
                TransactionId = product.transactionID,
                Name = product.metadata.localizedTitle,
                SKU = product.definition.id,
                Category = product.definition.type.ToString(),
                Revenue = (double)product.metadata.localizedPrice,
                Currency = product.metadata.isoCurrencyCode,
                Quantity = 1
            });
            string skuLastWord = product.definition.id.Split('.').Last();
            string title = String.Format("{0}-{1}", Constants.InAppPurchaseAbbr, skuLastWord);
            // Value is sent only for consumables; non-consumables log a null value.
            PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = Constants.Category.Shop, Action = title, Value = item.Type == ProductType.Consumable ? item.Value : (long?)null });
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            
        }


        public void OnPurchasesRestored(bool success)
        {
            if (success)
            {
                // After a successful restore, each non-consumable with a receipt is reprocessed,
                // which marks its item purchased and reapplies its unlocks; a failed restore
                // changes nothing.
                for (int i = 0; i < PluginsManager.Instance.StoreController.products.all.Length; i++)
                {
                    Product product = PluginsManager.Instance.StoreController.products.all[i];
                    if (product.definition.type == ProductType.NonConsumable && product.hasReceipt)
                    {
                        InAppData item = PluginsManager.Instance.RemoteData.InAppItems[product.definition.id];
                        InAppData.NonConsumableType type = (InAppData.NonConsumableType)item.Value;
                        ProcessNonConsumablePurchase(product.definition.id, type);
                    }
                }
            }
        }


        private void ProcessNonConsumablePurchase(string id, InAppData.NonConsumableType type)
        {
            // The check keeps restores and repeated purchases from recording the same id twice.
            if (!GameManager.Instance.IsItemPurchased(id))
            {
                GameManager.Instance.AddPurchasedItem(id);
            }
            ShopItem item = _categorizedItems[id];
            item.PriceText = I2.Loc.ScriptLocalization.Purchased;
            item.Disabled = true;
            switch (type)
            {
                case InAppData.NonConsumableType.Characters:
                    // Characters are unlocked by index from 0 to the count of Character names
                    // minus 1, so the enum's members stand for those indices; any other type only
                    // marks the item purchased.
                    int count = Enum.GetNames(typeof(Character)).Length;
                    for (int i = 0; i < count; i++)
                    {
                        if (!GameManager.Instance.IsCharacterUnlocked(i))
                        {
                            GameManager.Instance.UnlockCharacter(i);
                        }
                    }
                    break;
            }
        }


        private void OnPause(bool pause)
        {
            // With no cooldown running there is no countdown to pause; on resume, the timer
            // restarts from the current RewardedVideoCooldown.
            if (PluginsManager.Instance.RewardedVideoCooldown != 0)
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


        private void ShowOfferwallCoinsPopup(int coins, string offerwall)
        {
            SystemPopup window = UIManager.Instance.GetWindow<SystemPopup>();
            window.TitleText = I2.Loc.ScriptLocalization.CoinsReceived;
            window.BodyActive = false;
            window.Type = SystemPopupType.CoinsReceived;
            window.OkTitle = I2.Loc.ScriptLocalization.Ok;
            window.CancelActive = false;
            window.CoinsActive = true;
            window.CoinsAmount = coins;
            // Confirming refreshes coins, logs the credit with the offerwall name as its label and
            // asks for credits again, which can raise OnSupersonicOfferwallCredits for another
            // popup.
            window.OnOkClicked = () =>
            {
                _coinsFrame.UpdateValue();
                PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = Constants.Category.Offerwall, Action = "ReceivedCoins", Value = coins, Label = offerwall });
                PluginsManager.Instance.GetSupersonicOffferwallCredits();
            };
            UIManager.Instance.OpenWindow(window);
        }


        #region Supersonic

        public void OnSupersonicShowOffersClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            PluginsManager.Instance.ShowSupersonicOfferwall();
        }


        private void OnSupersonicOfferwallCredits(int credits)
        {
            ShowOfferwallCoinsPopup(credits, "Supersonic");
        }

        #endregion
    }
}
