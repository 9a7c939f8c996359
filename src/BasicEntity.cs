/*
 * Base for sprite-drawn level objects: it wraps transform and sprite state in properties and runs
 * the fake behaviour. In Start, a fake entity is hidden for good when the selected character is
 * Brain; otherwise it fades in and out in a loop. Awake caches the renderer that IsVisible, Sprite
 * and the fade use, so overrides must call base.Awake and base.Start.
 */
using System.Collections;
using UnityEngine;

namespace QuavaRa
{
    [RequireComponent(typeof(SpriteRenderer))]
    public abstract class BasicEntity : MonoBehaviour
    {
        /// <summary>
        /// Subclasses also read this in their Start to turn off their colliders.
        /// </summary>
        [SerializeField] protected bool _isFake;
        [SerializeField] private float _fakeAnimationTime;
        [SerializeField] private float _fakeVisibleInverval;
        [SerializeField] private float _fakeInvisibleInterval;

        protected SpriteRenderer _spriteRenderer;

        #region "Properties"
        public bool IsFake
        {
            set => _isFake = value;
            get => _isFake;
        }

        public bool Active
        {
            set => gameObject.SetActive(value);
            get => gameObject.activeSelf;
        }

        public Vector2 Position
        {
            // Assigning a Vector2 sets z to 0.
            set => transform.position = value;
            get => transform.position;
        }

        public LevelCreator.Flipped Flipped
        {
            set
            {
                // The two-argument Vector3 sets z scale to 0 and each of x and y to exactly ±1.
                // The getter compares with exactly -1, so any other scale reads as not flipped.
                transform.localScale = new Vector3((value.x) ? -1 : 1, (value.y) ? -1 : 1);
            }
            get
            {
                return new LevelCreator.Flipped(
                    transform.localScale.x == -1f,
                    transform.localScale.y == -1f);
            }
        }

        public Sprite Sprite
        {
            set => _spriteRenderer.sprite = value;
            get => _spriteRenderer.sprite;
        }

        public bool IsVisible
        {
            set
            {
                Color currentColor = _spriteRenderer.color;
                currentColor.a = (value) ? 1f : 0f;
                _spriteRenderer.color = currentColor;
            }
            // True only at alpha exactly 1, so partway through a fade it reads false.
            get => _spriteRenderer.color.a == 1f;
        }

        public float RotationZ
        {
            // Replaces the whole rotation and zeroes x and y; the getter returns degrees in the 0
            // to 360 range.
            set => transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, value));
            get => transform.rotation.eulerAngles.z;
        }
        #endregion

        protected virtual void Awake()
        {
            _spriteRenderer = GetComponent<SpriteRenderer>();
        }

        protected virtual void Start()
        {
            if (_isFake)
            {
                if (GameManager.Instance.PlayerData.SelectedCharacter == Character.Brain)
                {
                    IsVisible = false;
                    return;
                }

                StartCoroutine(FakeAnimation());
            }
        }

        public abstract void Restart();

        public abstract void Interact();

        private IEnumerator FakeAnimation()
        {
            // Waits the visible interval when fully opaque and the invisible one otherwise, then
            // fades toward the opposite alpha. With a 0.5 animation time, an opaque entity goes
            // from alpha 1 to 0 over 0.5 seconds; a zero time skips the loop and snaps.
            yield return new WaitForSeconds((IsVisible) ? _fakeVisibleInverval : _fakeInvisibleInterval);

            float time = 0;
            float startAlpha = _spriteRenderer.color.a;
            float endAlpha = (IsVisible) ? 0f : 1f;
            Color alphaColor = _spriteRenderer.color;

            while (time < _fakeAnimationTime)
            {
                alphaColor.a = Mathf.Lerp(startAlpha, endAlpha, (time / _fakeAnimationTime));
                _spriteRenderer.color = alphaColor;
                time += Time.deltaTime;
                yield return null;
            }
            alphaColor.a = endAlpha;
            _spriteRenderer.color = alphaColor;

            // A fresh coroutine repeats the cycle in the other direction.
            StartCoroutine(FakeAnimation());
        }

        protected virtual void OnDestroy() { }
    }
}
