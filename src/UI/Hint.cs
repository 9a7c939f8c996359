using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI
{
    /// <summary>
    /// A tutorial hint: placed at a canvas position, its arrow pointing one way, with the text of a
    /// localization term.
    /// </summary>
    public class Hint : MonoBehaviour
    {
        [SerializeField]
        private Text _label;
        /// <summary>
        /// One arrow per ArrowDirection, in the enum's order.
        /// </summary>
        [SerializeField]
        private List<GameObject> _arrows;


        public void Prepare(ArrowDirection direction, Vector2 position, string term, RectTransform target)
        {
            gameObject.SetActive(true);
            GetComponent<RectTransform>().anchoredPosition = position;
            for (int i = 0; i < _arrows.Count; i++)
            {
                _arrows[i].SetActive(i == (int)direction);
            }
            _label.text = I2.Loc.ScriptLocalization.Get(term);
        }
    }
}
