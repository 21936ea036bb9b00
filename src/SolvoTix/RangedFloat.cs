using System;

namespace SolvoTix
{
    /// <summary>
    /// A float interval set in the inspector, from minValue to maxValue.
    /// </summary>
    [Serializable]
    public struct RangedFloat
    {
        public float minValue;
        public float maxValue;
    }
}
