/*
 * Alternates the Appear and Dissappear triggers after random waits within the interval range.
 */
using System.Collections;
using UnityEngine;

namespace QuavaRa
{
    public class RandomVisibleAnimation : RandomAnimation
    {
        [SerializeField] private bool _visible;

        private const string _appearKey = "Appear";
        private const string _dissaappearKey = "Dissappear";

        private void Start()
        {
            StartCoroutine(VisibleAnimation());
        }

        private IEnumerator VisibleAnimation()
        {
            yield return new WaitForSeconds(Random.Range(_minAnimationInterval, _maxAnimationInterval));
            // The flag flips before the trigger fires, so a serialized false makes the first
            // trigger Appear, then Dissappear, and so on.
            _visible = !_visible;
            _animator.SetTrigger(_visible ? _appearKey : _dissaappearKey);
            StartCoroutine(VisibleAnimation());
        }
    }
}
