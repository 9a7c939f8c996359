/*
 * Runs a step-by-step tutorial overlay: each tap advances a phase index through the current
 * phase's scene objects first, then its UI objects, then a final completion step. Open gathers the
 * phase's hint positions and camera positions into parallel lists, indexed by the same counter as
 * the phase's arrow directions. It then calls OnContinueTapped once to show the first step. While
 * the tutorial runs it moves the camera and borrows UI elements into this window. On completion it
 * restores the camera and sound state, and reparents the last borrowed element.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace QuavaRa.UI {
    /// <summary>
    /// The inspector-set phase list is indexed by GameSettings.TutorialPhase, so it must hold an
    /// entry for every phase value that can occur.
    /// </summary>
    public class Tutorial : Window {

        private const string TUTORIAL_KEY = "Tutorial";
        private const string TAP_TO_KEY = "TapTo";

        [Header("General:")]
        [SerializeField]
        private FollowCamera _camera;
        [SerializeField]
        private Canvas _canvas;
        [SerializeField]
        private string _sortingLayerName;
        [SerializeField]
        private int _orderInLayer;

        [Header("Elements:")]
        [SerializeField]
        private Hint _hint;
        [SerializeField]
        private BlinkingLabel _tapToLabel;
        
        [SerializeField]
        private List<TutorialPhase> _phases;

        /// <summary>
        /// Counts taps. Values below GameObjects.Count address scene objects, the next
        /// UiObjects.Count values address UI objects, and anything beyond that means the tutorial
        /// is finished.
        /// </summary>
        private int _phaseIndex;
        private TutorialPhase _phase;
        /// <summary>
        /// Holds one entry per step, scene objects first and then UI objects, so it is read with
        /// the same index as _phase.ArrowDirections.
        /// </summary>
        private List<Vector2> _hintPositions;

        private RectTransform _canvasRect;
        /// <summary>
        /// Remembers where the currently borrowed UI object came from. It is null until the first
        /// UI step runs.
        /// </summary>
        private Transform _uiObjectParent;
        private RectTransform _rectTransform;
        private Vector3 _cameraOriginalPosition;
        private List<Vector2> _cameraPositions;
        private bool _uiObjectWasActive;

        private ControlType _controlType;

        public ControlType ControlType {
            get {
                return _controlType;
            }
            set {
                _controlType = value;
            }
        }

        public System.Action OnCompleted;

        public override void Open() {
            base.Open();
            // Because some item need to be shown under black stuffs
            _canvas.renderMode = RenderMode.ScreenSpaceCamera;
            // Screen Space Camera puts the canvas at a depth on the follow camera, so its sorting
            // layer and order can interleave with sprites; Close switches back to overlay.
            _canvas.worldCamera = _camera.Camera;
            _canvas.sortingLayerName = _sortingLayerName;
            _canvas.sortingOrder = _orderInLayer;

            AudioManager.Instance.MuteCharacterSound = true;

            // The starting camera position is saved because every step except right-shifted scene
            // objects returns the camera here.
            _cameraOriginalPosition = _camera.transform.position;
            _camera.IsFollowing = false;
            _rectTransform = GetComponent<RectTransform>();
            _canvasRect = _canvas.GetComponent<RectTransform>();

            // Load points to describe:
            _phase = _phases[GameSettings.TutorialPhase];
            _phaseIndex = 0;
            _uiObjectParent = null;
            _hintPositions = new List<Vector2>();
            _cameraPositions = new List<Vector2>();
            if (GameSettings.TutorialPhase == 0) {
                // First screen need the position so:
                var gem = FindObjectOfType<Gem>().transform;
                _phases[GameSettings.TutorialPhase].GameObjects.Add(gem);
                var saw = FindObjectOfType<Obstacle>().transform;
                _phase.GameObjects.Add(saw);

                for (int i = 0; i < _phase.GameObjects.Count; i++) {
                    var transform = _phase.GameObjects[i];
                    Vector2 cameraPosition;
                    Vector2 targetPosition;
                    var spriteRenderer = transform.GetComponent<SpriteRenderer>();
                    // When the object's right edge, position x plus sprite width, passes the
                    // camera center, the camera is shifted right. For example, x=12, width 2 and
                    // center 5 give camera x 9 and hint target x 12-9-2=1.
                    if (transform.position.x + spriteRenderer.bounds.size.x > _camera.Center.x) {
                        cameraPosition = new Vector2(transform.position.x - _camera.Center.x + spriteRenderer.bounds.size.x, _cameraOriginalPosition.y);
                        targetPosition = new Vector2(transform.position.x - cameraPosition.x - spriteRenderer.bounds.size.x, transform.position.y);
                    } else {
                        cameraPosition = _cameraOriginalPosition;
                        targetPosition = transform.position;
                    }
                    _cameraPositions.Add(cameraPosition);
                    // The conversion uses Camera.main at its current position, before
                    // OnContinueTapped moves the camera, so the target is measured against the
                    // unshifted view.
                    _hintPositions.Add(WorldToCanvas(_canvasRect, targetPosition));
                }
                var platform = FindObjectOfType<Platform>().transform;
                // The platform is added after the loop, so its hint is set by hand at the midpoint
                // between the saw and the gem, at platform height, with no camera shift.
                _phase.GameObjects.Add(platform);
                _hintPositions.Add(WorldToCanvas(_canvasRect, new Vector2((saw.position.x + gem.position.x) / 2f, platform.position.y)));
                _cameraPositions.Add(_cameraOriginalPosition);
            }
            for (int i = 0; i < _phase.UiObjects.Count; i++) {
                _hintPositions.Add(_phase.UiObjects[i].anchoredPosition);
            }

            _tapToLabel.IsBlinking = true;
            _tapToLabel.Text = I2.Loc.ScriptLocalization.TapToContinue;

            // Shows step 0 immediately, and plays the click sound too, because it reuses the tap
            // handler.
            OnContinueTapped();
        }
        
        public override void Close() {
            base.Close();
            _canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        }

        public void OnContinueTapped() {
            AudioManager.Instance.PlaySfx("ButtonClicked");
            if (_phaseIndex < _phase.GameObjects.Count) {
                // Each scene-object step lowers the canvas order by one more than the last. The
                // first UI step resets it to _orderInLayer.
                _canvas.sortingOrder--;
                // The two-dimensional position gets z = 0 from the cast, then Vector3.back * 10
                // puts the camera at z -10.
                _camera.transform.position = (Vector3)_cameraPositions[_phaseIndex] + Vector3.back * 10;
                // The localization key joins "Tutorial", the control type and the step index. Step
                // 2 therefore uses a key ending in "2" for the current control type.
                _hint.Prepare(_phase.ArrowDirections[_phaseIndex], _hintPositions[_phaseIndex], string.Format("{0}{1}{2}", TUTORIAL_KEY, _controlType, _phaseIndex), null);
            } else if (_phaseIndex < _phase.UiObjects.Count + _phase.GameObjects.Count) {
                _canvas.sortingOrder = _orderInLayer;
                _camera.transform.position = _cameraOriginalPosition;
                if (_uiObjectParent != null) {
                    // The previous UI object sits one index back. This branch only runs once a UI
                    // step has already set _uiObjectParent.
                    var oldItem = _phase.UiObjects[_phaseIndex - _phase.GameObjects.Count - 1];
                    oldItem.SetParent(_uiObjectParent);
                    oldItem.gameObject.SetActive(_uiObjectWasActive);
                }
                var item = _phase.UiObjects[_phaseIndex - _phase.GameObjects.Count];
                _uiObjectParent = item.parent;
                // Reparenting the element under this window draws it on the tutorial canvas above
                // the dimming. Its parent and active state are saved first, so the next step can
                // put them back.
                item.SetParent(transform);
                _uiObjectWasActive = item.gameObject.activeSelf;
                item.gameObject.SetActive(true);
                _hint.Prepare(_phase.ArrowDirections[_phaseIndex], _hintPositions[_phaseIndex], string.Format("{0}{1}{2}", TUTORIAL_KEY, _controlType, _phaseIndex), item);
            } else {
                // The completion step still has to return the last borrowed UI object before
                // ending.
                if (_uiObjectParent != null) {
                    var oldItem = _phase.UiObjects[_phaseIndex - _phase.GameObjects.Count - 1];
                    oldItem.SetParent(_uiObjectParent);
                    oldItem.gameObject.SetActive(_uiObjectWasActive);
                }
                

                AudioManager.Instance.MuteCharacterSound = false;
                _camera.IsFollowing = true;
                _hint.gameObject.SetActive(false);
            
                _tapToLabel.IsBlinking = false;
                _tapToLabel.Text = I2.Loc.ScriptLocalization.Get(string.Format("{0}{1}", TAP_TO_KEY, _controlType.ToString()));

                // The top offset drops by the canvas height minus the label height. With a 1920
                // canvas and a 120 label it drops by 1800, leaving a strip as tall as the tap
                // label.
                _rectTransform.offsetMax = new Vector2(_rectTransform.offsetMax.x, _rectTransform.offsetMax.y - _canvasRect.sizeDelta.y + _tapToLabel.RectTransform.sizeDelta.y);

                if (OnCompleted != null) {
                    OnCompleted();
                }
            }
            _phaseIndex++;
        }
        
        /// <summary>
        /// Maps a viewport fraction onto a centered canvas space. With viewport x 0.75 and width
        /// 1080, the result is 810 - 540 = 270.
        /// </summary>
        private Vector2 WorldToCanvas(RectTransform canvasRect, Vector3 worldPosition) {
            var viewportPosition = Camera.main.WorldToViewportPoint(worldPosition);
            return new Vector2(viewportPosition.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
                              viewportPosition.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
        }
    }

    [System.Serializable]
    public class TutorialPhase {
        [SerializeField]
        private List<Transform> _gameObjects;
        [SerializeField]
        private List<RectTransform> _uiObjects;
        [SerializeField]
        private List<ArrowDirection> _arrowDirections;

        public List<Transform> GameObjects {
            get {
                return _gameObjects;
            }
        }
        public List<RectTransform> UiObjects {
            get {
                return _uiObjects;
            }
        }
        public List<ArrowDirection> ArrowDirections {
            get {
                return _arrowDirections;
            }
        }
    }

}
