/*
 * Caches a crosshair part's RectTransform and its starting local position, the base that spread
 * offsets are added to.
 */
namespace SolvoTix
{
    using UnityEngine;

    public class CCrosshairPart : CExtendedMonoBehaviour
    {
        public RectTransform rect { get; private set; }
        public Vector3 defaultPosition { get; private set; }

        public void Init()
        {
            rect = rectTrans;
            defaultPosition = rectTrans.localPosition;
        }
    }
}
