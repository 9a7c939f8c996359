/*
 * Base for animators triggered at random times; it holds the min and max wait in seconds and the
 * Animator that subclasses trigger.
 */
using UnityEngine;

namespace QuavaRa
{
    [RequireComponent(typeof(Animator))]
    public class RandomAnimation : MonoBehaviour
    {
        [SerializeField] protected float _minAnimationInterval;
        [SerializeField] protected float _maxAnimationInterval;

        protected Animator _animator;

        protected virtual void Awake()
        {
            _animator = GetComponent<Animator>();
        }
    }
}
