using UnityEngine;

namespace SolvoTix.Mobile
{
    /// <summary>
    /// On-screen joystick area: it is held from the moment a touch begins inside the area until
    /// that touch ends, wherever the finger moves meanwhile.
    /// </summary>
    public class Joystick : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("Plocha joysticku v normalizovanych souradnicich obrazovky (0..1, pocatek vlevo dole).")]
        private Rect screenArea = new Rect(0f, 0f, 0.35f, 0.5f);

        /// <summary>
        /// Finger holding the joystick, -1 when none.
        /// </summary>
        private int fingerId = -1;

        public bool IsJoystickHolded()
        {
            return fingerId >= 0;
        }

        private void Update()
        {
            bool fingerFound = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (fingerId < 0 && touch.phase == TouchPhase.Began && IsInArea(touch.position))
                {
                    fingerId = touch.fingerId;
                }
                if (touch.fingerId == fingerId)
                {
                    fingerFound = true;
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        fingerId = -1;
                    }
                }
            }
            // A finger that vanished without an Ended phase no longer holds it.
            if (!fingerFound)
            {
                fingerId = -1;
            }
        }

        private void OnDisable()
        {
            fingerId = -1;
        }

        private bool IsInArea(Vector2 pScreenPosition)
        {
            return screenArea.Contains(new Vector2(pScreenPosition.x / Screen.width, pScreenPosition.y / Screen.height));
        }
    }
}
