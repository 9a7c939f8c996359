/*
 * A window that hosts an embedded web view: it shows a page at the set Url when opened, and hides
 * it and loads a blank page when closed. The web view is set up once in Awake, so Url only needs
 * to be set before Open.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI {
    public class WebView : Window {
        
        [SerializeField]
        private WebViewObject _wvObject;
        [SerializeField]
        private RectTransform _doneButton;
        [SerializeField]
        private Canvas _mainCanvas;

        private string _url;

        public string Url {
            get {
                return _url;
            }
            set {
                _url = value;
            }
        }

        protected override void Start() {
            base.Start();
        }

        protected override void Awake() {
            base.Awake();
            // The message callback is empty, so messages from the page are ignored.
            _wvObject.Init(cb:
                callbackMessage => {
                });
            // The bottom margin leaves room for the done button. The canvas scale factor turns its
            // canvas height into screen pixels.
            _wvObject.SetMargins(0, 0, 0, (int)(_doneButton.sizeDelta.y * _mainCanvas.scaleFactor));
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        public override void Open() {
            base.Open();
            _wvObject.SetVisibility(true);
            _wvObject.LoadURL(_url);
        }

        public override void Close() {
            base.Close();
            _wvObject.SetVisibility(false);
            // Loading about:blank drops the previous page so it does not appear on the next Open.
            _wvObject.LoadURL("about:blank");
        }

        public void OnDoneButtonClicked() {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            UIManager.Instance.CloseActiveWindow();
        }

    }
}
