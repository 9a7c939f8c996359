/*
 * Writes an m:ss countdown into the button's label from a single coroutine kept in _timer.
 * ApplyTimer replaces any running countdown, and StopTimer ends it.
 */
using System.Collections;
using UnityEngine;

namespace QuavaRa.UI
{
    /// <summary>
    /// Shows the cooldown before the next rewarded video, counting down once a second.
    /// </summary>
    public class RewardedVideoButton : UIButton
    {
        private Coroutine _timer;


        public void ApplyTimer(int seconds)
        {
            StopTimer();
            _timer = StartCoroutine(Countdown(seconds));
        }


        public void StopTimer()
        {
            if (_timer != null)
            {
                StopCoroutine(_timer);
                _timer = null;
            }
        }


        private IEnumerator Countdown(int seconds)
        {
            while (seconds > 0)
            {
                // For example, 125 seconds shows "2:05". When seconds reaches 0 the loop exits
                // without rewriting the label, so "0:01" stays shown.
                Text = string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
                yield return new WaitForSeconds(1f);
                seconds--;
            }
            // Clearing the field here means StopTimer after a natural finish finds nothing to
            // stop.
            _timer = null;
        }
    }
}
