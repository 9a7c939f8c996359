/*
 * Drives one world entry in a world-selection list. It shows gem and death counts, and shows a
 * lock overlay with progress and an unlock price when the world is locked. A tap on an unlocked
 * world opens level selection for it. A tap on a locked world goes to the coin-spend popup, or to
 * the shop if coins fall short.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI {
    public class WorldItem : MonoBehaviour {

        [SerializeField]
        private Text _gemsLabel;
        [SerializeField]
        private Text _deathsLabel;
        [SerializeField]
        private GameObject _locker;
        [SerializeField]
        private Color _pressedColorNormal;
        [SerializeField]
        private Color _pressedColorLocked;
        [SerializeField]
        private GameScenes _worldIndex;
        [SerializeField]
        private ProgressBar _progressBar;
        [SerializeField]
        private Text _progressLabel;
        [SerializeField]
        private SkipLevelButton _unlockButton;
        [SerializeField]
        private int _unlockPrice;

        private Button _button;

        public GameScenes WorldIndex {
            get {
                return _worldIndex;
            }
        }
        /// <summary>
        /// Both values are plain storage read by the Locked setter, so set them before Locked is
        /// set to true.
        /// </summary>
        public int LastUnlockedLevel {
            get;set;
        }
        public int TotalLevels {
            get; set;
        }

        /// <summary>
        /// Lock state lives only in the locker object's active flag. The setter also swaps the
        /// button's pressed color and fills the progress display.
        /// </summary>
        public bool Locked {
            get {
                return _locker.activeSelf;
            }
            set {
                _locker.SetActive(value);
                var colors = _button.colors;
                colors.pressedColor = value ? _pressedColorLocked : _pressedColorNormal;
                _button.colors = colors;
                // Fill progressbar
                if (value) {
                    // The goal is half the level count, using integer division. With TotalLevels
                    // 21 and LastUnlockedLevel 5, the bar shows 5/10 = 0.5 and the label reads
                    // "5/10".
                    _progressBar.Value = (float)LastUnlockedLevel / (TotalLevels / 2);
                    _progressLabel.text = string.Format("{0}/{1}", LastUnlockedLevel, TotalLevels / 2);
                    _unlockButton.PriceText = _unlockPrice.ToString();
                }
            }
        }

        public string GemText {
            get {
                return _gemsLabel.text;
            }
            set {
                _gemsLabel.text = value;
            }
        }

        public string DeathText {
            get {
                return _deathsLabel.text;
            }
            set {
                _deathsLabel.text = value;
            }
        }

        private void Awake() {
            // The cached button is needed by the Locked setter, so Locked cannot be set before
            // Awake runs.
            _button = GetComponent<Button>();
            UnityEngine.Events.UnityAction action = () => {
                OnWorldItemSelected();
            };
            _button.onClick.AddListener(action);
        }

        private void OnDestroy() {
            _button.onClick.RemoveAllListeners();
        }

        public void OnWorldItemSelected() {
            if (!Locked) {
                AudioManager.Instance.PlaySfx("ButtonClicked");
                GameManager.Instance.WorldScene = _worldIndex;
                GameManager.Instance.DefaultMenu = MenuType.MainMenu;
                UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<LevelSelect>());
            } else {
                OnUnlockButtonClicked();
            }
        }

        public void OnUnlockButtonClicked() {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            if (GameManager.Instance.PlayerCoins >= _unlockPrice) {
                var systemPopup = UIManager.Instance.GetWindow<SystemPopup>();
                systemPopup.TitleText = I2.Loc.ScriptLocalization.SpendCoins;
                systemPopup.BodyActive = false;
                systemPopup.Type = SystemPopupType.CoinsSpend;
                systemPopup.OkTitle = I2.Loc.ScriptLocalization.Ok;
                systemPopup.CancelActive = true;
                systemPopup.CancelText = I2.Loc.ScriptLocalization.Cancel;
                systemPopup.CoinsActive = true;
                // The amount is shown as negative, marking the price as coins being spent.
                systemPopup.CoinsAmount = -_unlockPrice;
                // The unlock happens only on confirmation. Cancelling leaves the world locked and
                // changes no coins here.
                systemPopup.OnOkClicked = () => {
                    AudioManager.Instance.PlaySfx("NewCharacterUnlocked");
                    GameManager.Instance.UnlockWorld(_worldIndex);
                    // Setting Locked to false hides the overlay and restores the normal pressed
                    // color at once, without rebuilding the list.
                    Locked = false;
                    PluginsManager.Instance.LogEvent(new AnalyticsEvent() {
                        Category = Constants.Category.Game,
                        Action = "WorldUnlockBuy",
                        Label = string.Format("{0}", _worldIndex),
                        Value = -_unlockPrice
                    });
                };
                UIManager.Instance.OpenWindow(systemPopup);
            } else {
                AudioManager.Instance.PlaySfx("BagOfCoinsClicked");
                UIManager.Instance.OpenWindow(UIManager.Instance.GetWindow<Shop>());
            }
        }
    }
}
