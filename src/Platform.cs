/*
 * A platform entity whose box collider is off when it is fake; Interact and Restart do nothing.
 */
using UnityEngine;

namespace QuavaRa
{
    [RequireComponent(typeof(BoxCollider2D))]
    public class Platform : BasicEntity
    {
        private BoxCollider2D _collider2D;

        protected override void Awake()
        {
            base.Awake();
            _collider2D = GetComponent<BoxCollider2D>();
        }

        protected override void Start()
        {
            base.Start();
            // Fake platforms keep their sprite but lose collision.
            _collider2D.enabled = !_isFake;
        }

        public override void Restart()
        {

        }

        public override void Interact()
        {

        }
    }
}
