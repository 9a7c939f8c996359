/*
 * Moves an orthographic camera after a Controller2D target through a focus box. The box shifts
 * only when the target's bounds cross its edges, and the camera sits at the box centre plus an
 * offset. Prepare sets the view size, offset, horizontal stop point, z depth and mirrored
 * projection that Start, LateUpdate and AnimateMovement read; until it runs, these are zero. Shake
 * turns following off, and only the Restart animation turns it back on.
 */
using System.Collections;
using UnityEngine;

namespace QuavaRa
{
    public class FollowCamera : MonoBehaviour
    {
        [Header("Follow")]
        [SerializeField] private Controller2D _target;
        [SerializeField] private Vector2 _focusAreaSize;
        [SerializeField] private Vector2 _paddingFactor;
        [SerializeField, Range(0f, 1)] private float _influenceX;
        [SerializeField, Range(0f, 1)] private float _influenceY;

        [Header("Shake")]
        [SerializeField] private float _speed;
        [SerializeField] private float _magnitude;

        [Header("Restart")]
        [SerializeField] private float _restartTime;

        private Vector2 _offset;
        private Vector2 _edge;
        private FocusArea _focusArea;
        private Camera _camera;
        private Vector2 _size;
        private Vector2 _center;
        private Vector2 _levelLength;
        private float _moveLimitX;
        private bool _isFollowing;
        private Vector3 _zDepth;
        private Vector3 _direction;

        /// <summary>
        /// Receives each followed frame's horizontal box shift, or 0 when the box did not move
        /// sideways.
        /// </summary>
        public System.Action<float> OnPostMoveUpdate;

        #region "Properties"
        public Camera Camera => _camera;
        public Vector2 Size { get => _size; set => _size = value; }
        public Vector2 Center { get => _center; set => _center = value; }
        public Vector2 LevelLength { get => _levelLength; set => _levelLength = value; }
        public bool IsFollowing { get => _isFollowing; set => _isFollowing = value; }
        public Vector3 ZDepth => _zDepth;
        public Matrix4x4 ProjectionMatrix => _camera.projectionMatrix;
        public Vector3 Direction => _direction;
        #endregion

        private void Awake()
        {
            _camera = GetComponent<Camera>();
        }

        private void Start()
        {
            _focusArea = new FocusArea(_target.Position, _focusAreaSize);
            _isFollowing = true;
            _focusArea.Update(_target.Position, _target.Extents, false);
            transform.position = (Vector3)(_focusArea.center + _offset) + _zDepth;
        }

        public Coroutine Restart(System.Action done)
        {
            return StartCoroutine(AnimateMovement(done));
        }

        private IEnumerator AnimateMovement(System.Action done)
        {
            // Resumes after the current frame renders, so the target position read includes this
            // frame's updates.
            yield return new WaitForEndOfFrame();
            _focusArea.Update(_target.Position, _target.Extents, false);
            Vector3 startPosition = transform.position;
            Vector3 endPosition = (Vector3)(_focusArea.center + _offset) + _zDepth;
            float lerpTime = _restartTime;
            float currentLerpTime = 0;

            while (currentLerpTime < lerpTime)
            {
                currentLerpTime += Time.deltaTime;
                float perc = currentLerpTime / lerpTime;
                transform.position = Vector3.Lerp(startPosition, endPosition, Easing.EaseInOut(perc, EasingType.Linear));
                yield return null;
            }

            transform.position = endPosition;
            // Following resumes only here, which also ends the pause that Shake leaves.
            _isFollowing = true;
            done?.Invoke();
        }

        public void Prepare(LevelCreator.CameraData data)
        {
            // Orthographic size is half the view height. Size 5 at a 16:9 aspect gives 10 by about
            // 17.78 units, with centre (8.89, 5).
            float height = _camera.orthographicSize * 2f;
            float width = height * _camera.aspect;

            _size = new Vector2(width, height);
            _center = _size / 2;
            _edge = Vector2.Scale(_focusAreaSize, _paddingFactor);
            // Camera position is the box centre plus this offset. The offset is half the view
            // minus the padded box, scaled per axis by the influence values, so an influence of 0
            // keeps the box centred.
            _offset = Vector2.Scale((_center - _edge), new Vector2(_influenceX, _influenceY));
            // Camera x at which horizontal following stops: a level of 100 with a view of 17.78
            // and an edge of 2 gives 84.22. When the view is wider than the level, the edge is
            // dropped and the limit can be negative, which stops horizontal moves at once.
            _moveLimitX = _levelLength.x + ((_size.x > _levelLength.x) ? 0f : _edge.x) - _size.x;
            _zDepth = (Vector3.back * 10);
            _direction = new Vector3((data.FlipX) ? -1 : 1, (data.FlipY) ? -1 : 1, 1);

            Matrix4x4 matrix = _camera.projectionMatrix;
            // A -1 scale mirrors the image on that axis. Each call multiplies the current matrix,
            // so a second call with the same flip cancels it.
            matrix *= Matrix4x4.Scale(_direction);
            _camera.projectionMatrix = matrix;
        }

        private void LateUpdate()
        {
            if (_isFollowing)
            {
                // While the camera x is at or past the limit, the box gets no horizontal shift in
                // either direction, but vertical following continues.
                _focusArea.Update(_target.Position, _target.Extents, (transform.position.x >= _moveLimitX));
                transform.position = (Vector3)(_focusArea.center + _offset) + _zDepth;

                OnPostMoveUpdate?.Invoke(_focusArea.shiftX);
            }
        }

        public void Shake(float duration)
        {
            _isFollowing = false;
            StartCoroutine(ShakeAnimation(duration));
        }

        private IEnumerator ShakeAnimation(float duration)
        {
            // Runs after the frame, so the recorded rest position includes this frame's LateUpdate
            // move.
            yield return new WaitForEndOfFrame();
            float elapsed = 0f;
            Vector3 originalPosition = transform.position;

            // A random start along the noise gives each shake a different path.
            float randomStart = UnityEngine.Random.Range(-1000.0f, 1000.0f);
            while (elapsed < duration)
            {
                elapsed += Time.deltaTime;
                float percentComplete = elapsed / duration;
                // Full strength for the first half, then a linear falloff to zero; at 75% progress
                // the damper is 0.5.
                float damper = 1.0f - Mathf.Clamp(2.0f * percentComplete - 1.0f, 0.0f, 1f);

                float alpha = randomStart + _speed * percentComplete;
                // Separate axes give independent x and y, and v*2-1 maps 0..1 to -1..1.
                float x = (float)Noise.GetNoise(alpha, 0, 0) * 2.0f - 1.0f;
                float y = (float)Noise.GetNoise(0, alpha, 0) * 2.0f - 1.0f;

                x *= _magnitude * damper;
                y *= _magnitude * damper;

                var randomPosition = new Vector3(x, y, 0);
                transform.position = originalPosition + randomPosition;

                yield return null;
            }

            transform.position = originalPosition;
        }

        private void OnDrawGizmos()
        {
            Gizmos.color = new Color(1f, 0f, 0f, .5f);
            // Before Start the struct holds defaults, so the cube is drawn at the origin.
            Gizmos.DrawCube(_focusArea.center, _focusAreaSize);
        }

        /// <summary>
        /// An axis-aligned world box that is pushed by exactly the amount the target's bounds
        /// overshoot it, so the target moves freely inside without moving the camera.
        /// </summary>
        private struct FocusArea
        {
            private float left;
            private float right;
            private float bottom;
            private float top;

            public Vector2 center;
            public Vector2 velocity;
            public float shiftX;

            public FocusArea(Vector2 targetPosition, Vector2 size)
            {
                left = targetPosition.x - size.x / 2;
                right = targetPosition.x + size.x / 2;
                bottom = targetPosition.y - size.y / 2;
                top = targetPosition.y + size.y / 2;

                velocity = Vector2.zero;
                center = new Vector2((left + right) / 2, (bottom + top) / 2);
                shiftX = 0;
            }

            public void Update(Vector2 targetPosition, Vector2 targetExtents, bool hasReachedMaximumX)
            {
                shiftX = 0;
                Vector2 min = targetPosition - targetExtents;
                Vector2 max = targetPosition + targetExtents;

                // The left overrun is checked first, so when both sides overrun the box only
                // shifts left. A box spanning 0..3 with target min.x -0.5 gives shiftX -0.5 and a
                // box spanning -0.5..2.5.
                if (!hasReachedMaximumX)
                {
                    if (min.x < left)
                    {
                        shiftX = min.x - left;
                    }
                    else if (max.x > right)
                    {
                        shiftX = max.x - right;
                    }
                }

                left += shiftX;
                right += shiftX;

                float shiftY = 0;
                if (min.y < bottom)
                {
                    shiftY = min.y - bottom;
                }
                else if (max.y > top)
                {
                    shiftY = max.y - top;
                }

                top += shiftY;
                bottom += shiftY;

                center = new Vector2((left + right) / 2, (bottom + top) / 2);
                // Holds this call's shift, not a per-second rate.
                velocity = new Vector2(shiftX, shiftY);
            }
        }
    }
}
