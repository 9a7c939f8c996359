/*
 * A hazard entity whose polygon collider is off when it is fake. Interact fires the animator's
 * Interact trigger, and Restart has nothing to reset.
 */
using UnityEngine;

namespace QuavaRa
{
    [RequireComponent(typeof(PolygonCollider2D))]
    [RequireComponent(typeof(Animator))]
    public class Obstacle : BasicEntity
    {
        private const string _interactKey = "Interact";
        private Animator _animator;
        private PolygonCollider2D _collider2D;

        protected override void Awake()
        {
            base.Awake();
            _animator = GetComponent<Animator>();
            _collider2D = GetComponent<PolygonCollider2D>();
        }

        protected override void Start()
        {
            base.Start();
            // A fake obstacle has no collision, yet still fades or hides through the base class.
            _collider2D.enabled = !_isFake;
        }

        public override void Restart()
        {

        }

        public override void Interact()
        {
            _animator.SetTrigger(_interactKey);
        }
    }
}
