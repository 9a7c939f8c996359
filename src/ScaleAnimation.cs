/*
 * Moves the local scale back and forth between a target and its starting scale for good, each leg
 * lasting the animation time.
 */
using System.Collections;
using UnityEngine;

namespace QuavaRa
{
    public class ScaleAnimation : MonoBehaviour
    {
        [SerializeField] private Vector2 _targetScale;
        [SerializeField] private float _animationTime;

        private IEnumerator Start()
        {
            Vector2 originalScale = transform.localScale;

            while (true)
            {
                // Each leg finishes before the next starts.
                yield return StartCoroutine(ChangeScale(_targetScale, _animationTime));
                yield return StartCoroutine(ChangeScale(originalScale, _animationTime));
            }
        }

        private IEnumerator ChangeScale(Vector2 newScale, float time)
        {
            float elapsedTime = 0;
            Vector2 startScale = transform.localScale;

            while (elapsedTime < time)
            {
                // Vector2 values widen with z 0, so z scale becomes 0. A leg ends on its last
                // interpolated value, and the next leg starts from there.
                transform.localScale = Vector3.Lerp(startScale, newScale, (elapsedTime / time));
                elapsedTime += Time.deltaTime;
                yield return null;
            }
        }
    }
}
