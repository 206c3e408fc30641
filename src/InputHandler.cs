/*
 * Turns TouchScript press, transform and release gestures into drag events and throw data. A press
 * records the start point and raises DragStartEvent. Each transform while pressed computes a 0 to
 * 1 power from the upward drag, projects the finger to world space at the balls holder's depth,
 * and raises DragContinueEvent. A release, or a drag outlasting autoReleaseTime, raises
 * DragEndEvent with an accepted flag and ThrowBallData. Disabling the component drops the press
 * and drag flags.
 */
using Lanvinor;
using Sirenix.OdinInspector;
using TouchScript.Gestures;
using UnityEngine;

namespace Game {
    public class InputHandler<T> : LanvinorComponent<T> where T : SerializedMonoBehaviour {
        /******
        FIELDS
        ******/

        [Tooltip("auto release if player does not release during this time")]
        public float autoReleaseTime = 0.5f;

        [System.NonSerialized]
        [DisableInEditorMode]
        [DisableInPlayMode]
        [ShowInInspector]
        public bool isPressed = false;

        [System.NonSerialized]
        [DisableInEditorMode]
        [DisableInPlayMode]
        [ShowInInspector]
        public bool isDragging = false;

        [System.NonSerialized]
        [DisableInEditorMode]
        [DisableInPlayMode]
        [ShowInInspector]
        public Vector2 startScreenPos;

        [System.NonSerialized]
        [DisableInEditorMode]
        [DisableInPlayMode]
        [ShowInInspector]
        public Vector2 currScreenPos;

        [System.NonSerialized]
        [DisableInEditorMode]
        [DisableInPlayMode]
        [ShowInInspector]
        public Vector2 endScreenPos;

        [System.NonSerialized]
        [DisableInEditorMode]
        [DisableInPlayMode]
        [ShowInInspector]
        public Vector2 screenSize;

        [System.NonSerialized]
        [DisableInEditorMode]
        [DisableInPlayMode]
        [ShowInInspector]
        [Tooltip("in screen coords")]
        public Vector2 currDragDistScreen;

        [System.NonSerialized]
        [DisableInEditorMode]
        [DisableInPlayMode]
        [ShowInInspector]
        [Tooltip("from 0 to 1")]
        public Vector2 currPower;

        [Tooltip("if powerMap.y == 0.3, it means that maximum currPower.y(which is 1) will be achieved once you drag across 30% of the Screen.height. Same for x and width")]
        public Vector2 powerMap = new Vector2(0.3f, 0.3f);

        [Tooltip("won't throw if power is less than this")]
        [DisableIf("usePowerClipping")]
        [Range(0.05f, 0.5f)]
        public float minAcceptablePower = 0.1f;

    
        public bool usePowerClipping;
    
        [MinMaxSlider(0, 1, false)]
        [EnableIf("usePowerClipping")]
        public Vector2 powerClipingX = new Vector2(0.3f, 0.9f);
    
        [MinMaxSlider(0, 1, false)]
        [EnableIf("usePowerClipping")]
        public Vector2 powerClipingY = new Vector2(0.3f, 0.9f);

        [DisableInEditorMode]
        public Vector3 currWorldSpacePos;

        [Required]
        public Camera camera;
   
        [FindObjectOfType]
        BallsHolder ballsHolder;

        public TransformGestures.ScreenTransformGesture transformGesture;
        public PressGesture pressGesture;
        public ReleaseGesture releaseGesture;

        [System.NonSerialized]
        [DisableInEditorMode]
        [DisableInPlayMode]
        [ShowInInspector]
        public float timeLeftUntilAutoRelease;

        /******
        METHODS
        ******/

        protected override void OnInit() {
            // The handlers stay subscribed while the component is disabled, so each one checks
            // enabled and returns early.
            pressGesture.Pressed += OnPress;
            transformGesture.Transformed += OnTransformed;
            releaseGesture.Released += OnRelease;

            // The screen size is read once here and divides every drag distance.
            screenSize.x = Screen.width;
            screenSize.y = Screen.height;
        }

        // If we release, the gesture will also end
        private void OnRelease(object sender, System.EventArgs e) {
            if (!enabled) {
                return;
            }

            Release();
        }

        // If we press, gesture will start
        private void OnPress(object sender, System.EventArgs e) {
            if (!enabled) {
                return;
            }

            isPressed = true;
            // The timer is set on press but counts down only while dragging, so a press that never
            // moves never auto-releases.
            timeLeftUntilAutoRelease = autoReleaseTime;

            startScreenPos = pressGesture.ScreenPosition;
            currScreenPos = startScreenPos;

            this.AddEvent(new DragStartEvent());
        }

        // If we transform (eg. Move, Rotate, Scale)
        private void OnTransformed(object sender, System.EventArgs e) {
            if (!enabled) {
                return;
            }

            if (!isPressed) {
                return;
            }

            isDragging = true;

            currScreenPos.x = transformGesture.ScreenPosition.x;

            // DISABLE BACK MOVEMENT
            currScreenPos.y = Mathf.Max(transformGesture.ScreenPosition.y, startScreenPos.y);

            // Power calculation
            currDragDistScreen = startScreenPos - currScreenPos;
            // Worked example on a 1000x2000 screen, dragging from (500,400) to (600,800): the
            // distance is (-100,-400), dividing by the screen gives (-0.1,-0.2), negating gives
            // (0.1,0.2), and dividing by powerMap 0.3 gives about (0.33,0.67). The y value is
            // never negative, because y cannot go below the start.
            currPower = currDragDistScreen/screenSize;
            currPower *= -1.0f;

            currPower /= powerMap;

            // With clipping, the example becomes x = 0.33 + 0.3 = 0.63 and y = 0.67 + 0.3 = 0.97,
            // which clamps to 0.9. A zero-length drag still gives y = 0.3.
            if (usePowerClipping) {
                currPower.x += powerClipingX.x * currPower.x.GetSign();
                currPower.x = Mathf.Clamp(currPower.x, -powerClipingX.y, powerClipingX.y);

                currPower.y += powerClipingY.x;
                currPower.y = Mathf.Clamp(currPower.y, -powerClipingY.y, powerClipingY.y);
            }
            else {
                currPower = currPower.ClampAxes(-1, 1);
            }

            // Final Screen->World pos
            var z = camera.WorldToScreenPoint(ballsHolder.transform.position).z;
            var screenPos = new Vector3(currScreenPos.x, currScreenPos.y, z);
            currWorldSpacePos = camera.ScreenToWorldPoint(screenPos);

            this.AddEvent(new DragContinueEvent {power = currPower});
        }

        protected override void OnDisable() {
            base.OnDisable();

            isDragging = false;
            // A drag cut short by disabling ends without DragEndEvent.
            isPressed = false;
        }

        void Release() {
            // A press released before any transform raises no DragEndEvent.
            if (isPressed && isDragging) {
                endScreenPos = releaseGesture.ScreenPosition;

                isDragging = false;
                isPressed = false;

                // With clipping, the y floor of powerClipingY.x is added to the threshold: 0.1 +
                // 0.3 means the magnitude must exceed 0.4.
                var accepted = currPower.magnitude > (usePowerClipping
                    ? minAcceptablePower + powerClipingY.x
                    : minAcceptablePower);

                var d = new ThrowBallData {
                    power = currPower,
                    screenSpacePos = endScreenPos,
                    worldSpacePos = currWorldSpacePos
                };

                this.AddEvent(new DragEndEvent {accepted = accepted, throwBallData = d});
            }
        }

        /// <summary>
        /// The end position comes from releaseGesture even when the release is automatic. With the
        /// default 0.5 s, a drag still held about 0.5 s after the press ends on its own.
        /// </summary>
        void Update() {
            if (isDragging) {
                timeLeftUntilAutoRelease -= Time.deltaTime;

                if (timeLeftUntilAutoRelease < 0) {
                    Release();
                }
            }
        }
    }

    [DisallowMultipleComponent]
    public sealed class InputHandler : InputHandler<InputHandler> { }
}
