/*
 * A UIButton whose price text passes straight to a serialized label.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class SkipLevelButton : UIButton
    {
        [SerializeField]
        private Text _priceLabel;


        public string PriceText
        {
            get { return _priceLabel.text; }
            set { _priceLabel.text = value; }
        }
    }
}
