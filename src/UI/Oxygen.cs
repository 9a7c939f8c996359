/*
 * Plays the bubbles sound whenever OnOxygenAnimationStarted is invoked.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace QuavaRa.UI
{
    public class Oxygen : MonoBehaviour
    {
        void OnOxygenAnimationStarted()
        {
            AudioManager.Instance.PlaySfx("BubblesInTank");
        }
    }
}
