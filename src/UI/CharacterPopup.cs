/*
 * Shows a popup about one character in one of two modes, chosen through Type before opening. In
 * Redeem mode it offers the first locked character in exchange for a rewarded video and listens
 * for that video to complete. Completion unlocks the character and switches the popup in place to
 * the unlocked layout. In Unlocked mode it only announces a character already set through
 * CharacterToUnlock. Close removes the video listener in Redeem mode and then runs OnClose.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace QuavaRa.UI
{
    public class CharacterPopup : Window
    {
        [SerializeField] Text _titleLabel;
        [SerializeField] Image _icon;
        /// <summary>
        /// Indexed by character number, so the list order must match the Character values that the
        /// game uses.
        /// </summary>
        [SerializeField] List<Sprite> _characterIcons;
        [SerializeField] Color _iconEnabledColor;
        [SerializeField] Color _iconDisabledColor;
        [SerializeField] Text _bodyLabel;
        [SerializeField] UIButton _redeemButton;
        [SerializeField] UIButton _okButton;

        CharacterPopupType _type;
        int _characterToUnlock;

        /// <summary>
        /// Invoked at the end of every Close, after the video listener has been removed.
        /// </summary>
        public System.Action OnClose;

        public CharacterPopupType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public int CharacterToUnlock
        {
            get { return _characterToUnlock; }
            set { _characterToUnlock = value; }
        }

        public override void Open()
        {
            base.Open();

            switch (_type)
            {
                case CharacterPopupType.Redeem:
                    _titleLabel.text = I2.Loc.ScriptLocalization.SpecialOffer;
                    _okButton.Text = I2.Loc.ScriptLocalization.NoThanks;
                    _redeemButton.Active = true;
                    _bodyLabel.gameObject.SetActive(false);
                    _icon.color = _iconDisabledColor;

                    // When no video is available, the redeem button stays visible but is disabled
                    // and shows a not-available caption.
                    if (PluginsManager.Instance.RewardedVideoAvailable)
                    {
                        _redeemButton.Text = I2.Loc.ScriptLocalization.Redeem;
                        _redeemButton.Interactable = true;
                    }
                    else
                    {
                        _redeemButton.Text = I2.Loc.ScriptLocalization.NotAvailable;
                        _redeemButton.Interactable = false;
                    }

                    // Picks the lowest-numbered locked character. For example, with characters 0
                    // and 1 unlocked and 2 locked, index 2 is chosen. If every character is
                    // already unlocked, _characterToUnlock and the icon keep their previous
                    // values.
                    for (var i = 0; i < GameManager.Instance.TotalCharactersCount; ++i)
                    {
                        if (!GameManager.Instance.PlayerData.UnlockedCharacters.Contains(i))
                        {
                            _characterToUnlock = i;
                            _icon.sprite = _characterIcons[_characterToUnlock];
                            break;
                        }
                    }

                    // This handler is added only in Redeem mode and removed in Close by the same
                    // Type check. Type must therefore not change while the popup is open.
                    PluginsManager.Instance.OnRewardedVideoCompleted += OnRewardedVideoCompleted;
                    break;
                case CharacterPopupType.Unlocked:
                    _titleLabel.text = I2.Loc.ScriptLocalization.NewCharacter;
                    _okButton.Text = I2.Loc.ScriptLocalization.Ok;
                    _redeemButton.Active = false;
                    _bodyLabel.gameObject.SetActive(true);
                    // The name is produced by casting the stored index to Character, then
                    // upper-cased together with the localized template.
                    _bodyLabel.text = string.Format(I2.Loc.ScriptLocalization.NewCharacterUnlocked, ((Character)_characterToUnlock).ToString()).ToUpper();
                    _icon.color = _iconEnabledColor;
                    _icon.sprite = _characterIcons[_characterToUnlock];
                    break;
            }
        }

        public override void Close()
        {
            base.Close();

            switch (_type)
            {
                case CharacterPopupType.Redeem:
                    PluginsManager.Instance.OnRewardedVideoCompleted -= OnRewardedVideoCompleted;
                    break;
                case CharacterPopupType.Unlocked:
                    break;
            }

            if (OnClose != null)
            {
                OnClose.Invoke();
            }
        }

        public void OnRedeemButtonClicked()
        {
            // This only starts the video; the unlock happens later in OnRewardedVideoCompleted.
            // The analytics label is the world and level joined by a dash, such as 2-5.
            AudioManager.Instance.PlaySfx("GoldenButtonClicked");
            PluginsManager.Instance.ShowRewardedVideo();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = Constants.Category.Game, Action = "OfferRedeem", Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber) });
        }

        public void OnCancelButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            UIManager.Instance.CloseActiveWindow();
            PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = Constants.Category.Game, Action = "OfferCancel", Label = string.Format("{0}-{1}", GameManager.Instance.WorldIndex, GameManager.Instance.LevelNumber) });
        }

        /// <summary>
        /// Unlocks the stored character, then rewrites the popup to the same layout that Open uses
        /// for Unlocked mode. The icon sprite was already set in Open, so it is left as is. _type
        /// stays Redeem, so Close still unsubscribes.
        /// </summary>
        void OnRewardedVideoCompleted()
        {
            GameManager.Instance.UnlockCharacter(_characterToUnlock);
            AudioManager.Instance.PlaySfx("NewCharacterUnlocked");

            _titleLabel.text = I2.Loc.ScriptLocalization.NewCharacter;
            _okButton.Text = I2.Loc.ScriptLocalization.Ok;
            _redeemButton.Active = false;
            _bodyLabel.gameObject.SetActive(true);
            _bodyLabel.text = string.Format(I2.Loc.ScriptLocalization.NewCharacterUnlocked, ((Character)_characterToUnlock).ToString()).ToUpper();
            _icon.color = _iconEnabledColor;
            PluginsManager.Instance.LogEvent(new AnalyticsEvent { Category = Constants.Category.Game, Action = "OfferCharacter", Label = ((Character)_characterToUnlock).ToString() });
        }
    }

}
