/*
 * Shows a value as an Image's fill amount, clamped to 0..1, so setting 1.5 reads back as 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    public class ProgressBar : MonoBehaviour
    {
        [SerializeField]
        private Image _fill;


        public float Value
        {
            get { return _fill.fillAmount; }
            set { _fill.fillAmount = Mathf.Clamp01(value); }
        }
    }
}
