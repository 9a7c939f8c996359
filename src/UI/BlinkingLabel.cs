/*
 * Fades the Text's alpha from 1 down to 0 and back up once per _blinkTime, looping while
 * IsBlinking is true, in a coroutine started by the setter. Awake caches the Text component, so
 * IsBlinking and Text fail if used before Awake runs.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    /// <summary>
    /// A label that fades in and out while blinking.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class BlinkingLabel : MonoBehaviour
    {
        [SerializeField]
        private float _blinkTime = 0.5f;

        private Text _label;
        private bool _isBlinking;


        public bool IsBlinking
        {
            get { return _isBlinking; }
            // The setter stops any running blink so only one coroutine runs. It then resets alpha
            // to 1, so switching blinking off leaves the label fully visible.
            set
            {
                _isBlinking = value;
                StopAllCoroutines();
                SetAlpha(1f);
                if (value)
                {
                    StartCoroutine(Blink());
                }
            }
        }


        public string Text
        {
            get { return _label.text; }
            set { _label.text = value; }
        }


        public RectTransform RectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }


        private void Awake()
        {
            _label = GetComponent<Text>();
        }


        private IEnumerator Blink()
        {
            while (true)
            {
                float time = 0f;
                while (time < _blinkTime)
                {
                    time += Time.deltaTime;
                    // The alpha is |1 − 2·t/blinkTime|, which is 1 at the start, 0 halfway and 1
                    // at the end. For example, with blinkTime 0.5, time 0.125 gives alpha 0.5.
                    SetAlpha(Mathf.Abs(1f - 2f * Mathf.Clamp01(time / _blinkTime)));
                    yield return null;
                }
            }
        }


        private void SetAlpha(float alpha)
        {
            Color color = _label.color;
            color.a = alpha;
            _label.color = color;
        }
    }
}
