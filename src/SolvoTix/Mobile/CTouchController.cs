using UnityEngine;

namespace SolvoTix.Mobile
{
    /// <summary>
    /// The touch the player aims and acts with: the finger put down last, or the left mouse button
    /// where nothing touches the screen. It tells a tap (a release without moving) from a hold (a
    /// still touch kept for HOLD_TIME) and from a drag. Its owner calls Update once a frame.
    /// </summary>
    public class CTouchController
    {
        /// <summary>
        /// Seconds after which a still touch is a hold.
        /// </summary>
        public const float HOLD_TIME = 0.7f;

        /// <summary>
        /// How far a touch may travel, as a share of the screen height, and still count as still.
        /// </summary>
        private const float MOVE_TOLERANCE = 0.02f;

        private const int NO_FINGER = -1;
        private const int MOUSE_FINGER = -2;

        private int fingerId = NO_FINGER;
        private Vector3 startPosition;

        /// <summary>
        /// A touch is down.
        /// </summary>
        public bool isAnyTouch { get; private set; }

        /// <summary>
        /// True only in the frame a touch that did not move ends.
        /// </summary>
        public bool isTap { get; private set; }

        /// <summary>
        /// The touch is down, has not moved and has lasted HOLD_TIME.
        /// </summary>
        public bool isHold
        {
            get { return isAnyTouch && !hasMoved && timeFromStart >= HOLD_TIME; }
        }

        /// <summary>
        /// The current or last touch became a hold; it stays so until the next touch.
        /// </summary>
        public bool wasHold { get; private set; }

        /// <summary>
        /// The current or last touch travelled beyond the tolerance.
        /// </summary>
        public bool hasMoved { get; private set; }

        /// <summary>
        /// Free for the user to mark the touch once (the one-shot action of a press); cleared when
        /// a new touch starts.
        /// </summary>
        public bool firstTap { get; set; }

        /// <summary>
        /// Real seconds the current touch has lasted, or the last one lasted.
        /// </summary>
        public float timeFromStart { get; private set; }

        /// <summary>
        /// Screen position of the current or last touch, in pixels.
        /// </summary>
        public Vector3 lastTouchPosition { get; private set; }

        public void Update()
        {
            isTap = false;
            if (Input.touchCount > 0 || fingerId >= 0)
            {
                UpdateTouches();
            }
            else
            {
                UpdateMouse();
            }
        }

        private void UpdateTouches()
        {
            // A new finger takes over, so a tap beside a held joystick still counts.
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Began)
                {
                    Begin(touch.fingerId, touch.position);
                }
            }

            if (fingerId < 0)
            {
                return;
            }
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.fingerId != fingerId)
                {
                    continue;
                }
                if (touch.phase == TouchPhase.Began)
                {
                    return;
                }
                Continue(touch.position);
                if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                {
                    End(touch.phase == TouchPhase.Ended);
                }
                return;
            }
            // The finger is gone without an end phase: the touch ends where it was last seen.
            End(true);
        }

        private void UpdateMouse()
        {
            if (Input.GetMouseButtonDown(0))
            {
                Begin(MOUSE_FINGER, Input.mousePosition);
            }
            else if (fingerId == MOUSE_FINGER)
            {
                Continue(Input.mousePosition);
                if (!Input.GetMouseButton(0))
                {
                    End(true);
                }
            }
        }

        private void Begin(int pFingerId, Vector3 pPosition)
        {
            fingerId = pFingerId;
            isAnyTouch = true;
            hasMoved = false;
            wasHold = false;
            firstTap = false;
            timeFromStart = 0f;
            startPosition = pPosition;
            lastTouchPosition = pPosition;
        }

        private void Continue(Vector3 pPosition)
        {
            timeFromStart += Time.unscaledDeltaTime;
            lastTouchPosition = pPosition;
            if ((pPosition - startPosition).magnitude > MOVE_TOLERANCE * Screen.height)
            {
                hasMoved = true;
            }
            if (isHold)
            {
                wasHold = true;
            }
        }

        /// <summary>
        /// A cancelled touch ends without a tap.
        /// </summary>
        private void End(bool pCanTap)
        {
            fingerId = NO_FINGER;
            isAnyTouch = false;
            isTap = pCanTap && !hasMoved;
        }
    }
}
