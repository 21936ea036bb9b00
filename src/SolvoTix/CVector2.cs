using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Cached Vector2 constants.
    /// </summary>
    public static class CVector2
    {
        public static readonly Vector2 half = new Vector2(0.5f, 0.5f);
    }
}
