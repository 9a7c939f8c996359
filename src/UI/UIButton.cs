/*
 * Wraps a Unity Button and a Text label so callers can set the caption, show or hide the whole
 * object, and toggle clicking.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    [RequireComponent(typeof(Button))]
    public class UIButton : MonoBehaviour
    {
        [SerializeField]
        private Text _label;

        private Button _button;


        public string Text
        {
            get { return _label.text; }
            set { _label.text = value; }
        }


        public bool Active
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }


        public bool Interactable
        {
            get { return _button.interactable; }
            set { _button.interactable = value; }
        }


        /// <summary>
        /// Interactable reads _button, which is only set here. A subclass overriding Awake must
        /// call base.Awake or Interactable will hit null.
        /// </summary>
        protected virtual void Awake()
        {
            _button = GetComponent<Button>();
        }
    }
}
