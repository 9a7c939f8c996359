/*
 * Serves as the base for UI windows: it tracks an opened flag that Open and Close toggle, and has
 * empty virtual Unity lifecycle hooks for subclasses such as Shop to override.
 */
using UnityEngine;

namespace QuavaRa.UI
{
    public class Window : MonoBehaviour
    {
        [SerializeField]
        private WindowMode _mode;

        /// <summary>
        /// Open returns early when this is already set and Close returns early when it is already
        /// cleared, so repeated calls leave it unchanged.
        /// </summary>
        private bool _isOpened;


        //
        // --- Public --- //
        //
        public WindowMode Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }


        public virtual void Open()
        {
            if (_isOpened) { return; }
            _isOpened = true;
        }


        public virtual void Close()
        {
            if (!_isOpened) { return; }
            _isOpened = false;
        }


        //
        // --- Protected --- //
        //
        protected virtual void Start()
        {

        }


        protected virtual void Awake()
        {

        }


        protected virtual void OnDestroy()
        {

        }
    }
}
