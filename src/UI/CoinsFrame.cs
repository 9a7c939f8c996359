/*
 * Shows the player's coin count and turns a click on the frame into the OnShopOpen callback.
 * Nothing happens on a click when no handler is attached.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace QuavaRa.UI
{
    public class CoinsFrame : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [SerializeField] Text _coinsLabel;

        public System.Action OnShopOpen;

        /// <summary>
        /// The label changes only when this is called, so callers must call it after the coin count
        /// changes.
        /// </summary>
        public void UpdateValue()
        {
            _coinsLabel.text = GameManager.Instance.PlayerCoins.ToString();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
           
        }

        public void OnPointerUp(PointerEventData eventData)
        {
           
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if(OnShopOpen != null)
            {
                OnShopOpen.Invoke();
            }
        }
    }
}
