/*
 * A collectible gem. A fake gem has its collider turned off; Interact plays the pickup sound and
 * sets the animator's IsPickedUp flag, and Restart clears it.
 */
using UnityEngine;

namespace QuavaRa
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class Gem : BasicEntity
    {
        /// <summary>
        /// Subscribers are notified from PickUpAnimationStart, not from Interact.
        /// </summary>
        public System.Action OnPickedUp;

        private Animator _animator;
        private BoxCollider2D _collider2D;

        private const string _idleStateName = "Idle";
        private const string _pickUpStateName = "PickUp";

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
            _animator.SetBool("IsPickedUp", false);
        }

        public override void Interact()
        {
            SingletonMonoBehaviour<AudioManager>.Instance.PlaySfx("GemPickedUp");
            _animator.SetBool("IsPickedUp", true);
        }

        private void PickUpAnimationStart()
        {
            // Does nothing when no subscriber is attached.
            if (OnPickedUp != null)
            {
                OnPickedUp();
            }
        }
    }
}
