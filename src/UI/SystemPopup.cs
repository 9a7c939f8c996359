/*
 * Exposes setters that fill in the popup's labels and buttons before it is shown, and handles its
 * two button clicks. Each click plays the ButtonClicked sound and closes whichever window is on
 * top of UIManager's stack.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    /// <summary>
    /// A message with OK and an optional Cancel. With coins shown, OK adds CoinsAmount to the
    /// player's coins (a price comes as a negative amount) and saves, before OnOkClicked runs.
    /// </summary>
    public class SystemPopup : Window
    {
        [SerializeField]
        private Text _titleLabel;
        [SerializeField]
        private Text _bodyLabel;
        [SerializeField]
        private Text _coinsLabel;
        [SerializeField]
        private UIButton _okButton;
        [SerializeField]
        private UIButton _cancelButton;

        private SystemPopupType _type;
        private int _coinsAmount;

        /// <summary>
        /// The handler is not cleared after it runs, so a handler set for one showing fires again
        /// on later OK clicks unless it is replaced.
        /// </summary>
        public System.Action OnOkClicked;


        //
        // --- Public --- //
        //
        public string TitleText
        {
            get { return _titleLabel.text; }
            set { _titleLabel.text = value; }
        }


        public bool BodyActive
        {
            get { return _bodyLabel.gameObject.activeSelf; }
            set { _bodyLabel.gameObject.SetActive(value); }
        }


        public SystemPopupType Type
        {
            get { return _type; }
            set { _type = value; }
        }


        public string OkTitle
        {
            get { return _okButton.Text; }
            set { _okButton.Text = value; }
        }


        public bool CancelActive
        {
            get { return _cancelButton.Active; }
            set { _cancelButton.Active = value; }
        }


        public string CancelText
        {
            get { return _cancelButton.Text; }
            set { _cancelButton.Text = value; }
        }


        /// <summary>
        /// Besides showing or hiding the label, this flag decides whether OK changes the player's
        /// coins.
        /// </summary>
        public bool CoinsActive
        {
            get { return _coinsLabel.gameObject.activeSelf; }
            set { _coinsLabel.gameObject.SetActive(value); }
        }


        public int CoinsAmount
        {
            get { return _coinsAmount; }
            set
            {
                _coinsAmount = value;
                // The format "+0;-0;0" has positive, negative and zero sections: 50 shows "+50",
                // -30 shows "-30" and 0 shows "0".
                _coinsLabel.text = value.ToString("+0;-0;0");
            }
        }


        public void OnOkButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            // The window is closed first, so a window opened from OnOkClicked is not closed by
            // this handler.
            UIManager.Instance.CloseActiveWindow();
            if (CoinsActive)
            {
                // The stored _coinsAmount is added, so a negative amount lowers the balance.
                GameManager.Instance.PlayerCoins += _coinsAmount;
                GameManager.Instance.SyncPlayerData();
            }
            OnOkClicked?.Invoke();
        }


        public void OnCancelButtonClicked()
        {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            UIManager.Instance.CloseActiveWindow();
        }
    }
}
