using UnityEngine;

namespace QuavaRa
{
    /// <summary>
    /// The player's body, as the follow camera sees it.
    /// </summary>
    [RequireComponent(typeof(BoxCollider2D))]
    public class Controller2D : MonoBehaviour
    {
        private BoxCollider2D _collider;

        public Vector2 Position
        {
            get { return transform.position; }
        }

        public Vector2 Extents
        {
            get { return _collider.bounds.extents; }
        }

        private void Awake()
        {
            _collider = GetComponent<BoxCollider2D>();
        }
    }
}
