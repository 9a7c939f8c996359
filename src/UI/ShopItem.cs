/*
 * Holds one store entry's view: its properties write straight into its title and price labels,
 * expose its button, and Disabled shows or hides an overlay object. Shop sets all of these and
 * reads Index in its click listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace QuavaRa.UI
{
    public class ShopItem : MonoBehaviour
    {
		/// <summary>
		/// Set by Shop to the position of the matching product in the store controller's product
		/// list.
		/// </summary>
		private int _index;

        [SerializeField]
        private Text _titleLabel;
        [SerializeField]
        private Text _priceLabel;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private GameObject _disabler;


		public int Index
		{
			get { return _index; }
			set { _index = value; }
		}


        public string TitleText
        {
            get { return _titleLabel.text; }
            set { _titleLabel.text = value; }
        }


        public int FontSize
        {
            get { return _titleLabel.fontSize; }
            set { _titleLabel.fontSize = value; }
        }


        public string PriceText
        {
            get { return _priceLabel.text; }
            set { _priceLabel.text = value; }
        }


        public Button Button
        {
            get { return _button; }
        }


        /// <summary>
        /// Reports the overlay's own active flag, not whether it is visible in the hierarchy.
        /// </summary>
        public bool Disabled
        {
            get { return _disabler.activeSelf; }
            set { _disabler.SetActive(value); }
        }
    }
}
