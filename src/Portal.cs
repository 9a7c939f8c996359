/*
 * On Interact, plays a decay sound chosen by the world scene and fires the decay animation.
 * OnTeleportAnimationStarted and OnTeleportAnimationFinished raise the start and finish events,
 * and Restart jumps the animator back to Idle.
 */
using UnityEngine;

namespace QuavaRa
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class Portal : BasicEntity
    {
        public System.Action OnTeleportStarted;
        public System.Action OnTeleportFinished;

        private Animator _animator;
        private BoxCollider2D _collider2D;

        private const string _idleStateName = "Idle";
        private const string _decayStateName = "Decay";

        protected override void Awake()
        {
            base.Awake();
            _animator = GetComponent<Animator>();
            _collider2D = GetComponent<BoxCollider2D>();
        }

        protected override void Start()
        {
            base.Start();
            _collider2D.enabled = !_isFake;
        }

        public override void Restart()
        {
            _animator.Play(_idleStateName);
        }

        public override void Interact()
        {
            // The sound key is the world scene's string followed by Decay, so a scene printing as
            // X gives XDecay.
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySfx(SingletonMonoBehaviour<GameManager>.Instance.WorldScene.ToString() + _decayStateName);
            _animator.SetTrigger(_decayStateName);
        }

        private void OnTeleportAnimationStarted()
        {
            // Each event is raised only when it has a subscriber.
            if (OnTeleportStarted != null)
            {
                OnTeleportStarted();
            }
        }

        private void OnTeleportAnimationFinished()
        {
            if (OnTeleportFinished != null)
            {
                OnTeleportFinished();
            }
        }
    }
}
