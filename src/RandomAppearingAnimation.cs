/*
 * Fires the Appear trigger again and again, each time after a random wait between the minimum and
 * maximum interval.
 */
using System.Collections;
using UnityEngine;

namespace QuavaRa
{
    public class RandomAppearingAnimation : RandomAnimation
    {
        private const string _triggerKey = "Appear";

        private void Start()
        {
            StartCoroutine(AppearAnimation());
        }

        private IEnumerator AppearAnimation()
        {
            yield return new WaitForSeconds(Random.Range(_minAnimationInterval, _maxAnimationInterval));
            _animator.SetTrigger(_triggerKey);
            // Chains a new coroutine for the next wait.
            StartCoroutine(AppearAnimation());
        }
    }
}
