/*
 * Drives one entry in a character carousel: it shows whether the character is selected, locked or
 * animating, and sends its button click to one action supplied by the caller. The lock state
 * recolours the avatar and shows or hides the price sticker. Selection shows or hides every
 * selector object together. Animation is a bool on the oxygen Animator.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

namespace QuavaRa.UI
{
    public class CharacterItem : MonoBehaviour
    {
        [SerializeField] Character _character;
        [SerializeField] Animator _oxygenAnimator;
        [SerializeField] List<GameObject> _selectorItems;
        [SerializeField] Image _avatar;
        [SerializeField] Color _enabledColor;
        [SerializeField] Color _disabledColor;
        /// <summary>
        /// The price is written to the sticker once in Awake. The sticker shows this value from
        /// then on.
        /// </summary>
        [SerializeField] int _price;
        [SerializeField] Text _priceSticker;

        bool _isSelected;
        int _index;
        bool _isLocked;
        Button _button;

        public Character Character { get { return _character; } }
        public int Price { get { return _price; } }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            set
            {
                _isSelected = value;

                for(var i = 0; i < _selectorItems.Count; ++i)
                {
                    _selectorItems[i].SetActive(_isSelected);
                }
            }
        }

        public bool IsAnimating
        {
            get
            {
                return _oxygenAnimator.GetBool("IsAnimating");
            }

            // Reads and writes the Animator's IsAnimating bool directly, so the Animator
            // controller must define a parameter with that name.
            set
            {
                _oxygenAnimator.SetBool("IsAnimating", value);
            }
        }

        public int Index
        {
            get
            {
                return _index;
            }

            set
            {
                _index = value;
            }
        }

        public bool IsLocked
        {
            get
            {
                return _isLocked;
            }

            set
            {
                _isLocked = value;
                // Locked items use the disabled tint and show the price sticker. Unlocked items
                // use the enabled tint and hide it.
                _avatar.color = (value) ? _disabledColor : _enabledColor;
                _priceSticker.gameObject.SetActive(value);
            }
        }

        public Button Button
        {
            get
            {
                return _button;
            }
        }

        void Awake()
        {
            // A Button is needed on the same GameObject. AddListener relies on Awake having run
            // first, because it uses this cached reference.
            _button = GetComponent<Button>();
            _priceSticker.text = _price.ToString();
        }

        public void AddListener(UnityAction action)
        {
            // Clearing first means that repeated calls, one each time a window opens, replace the
            // action instead of stacking more handlers.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(action);
        }
    }
}
