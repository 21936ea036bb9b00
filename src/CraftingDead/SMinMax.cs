using System;

namespace CraftingDead
{
    /// <summary>
    /// A range given by its lower and upper bound.
    /// </summary>
    [Serializable]
    public struct SMinMax<T>
    {
        public T min;
        public T max;

        public SMinMax(T pMin, T pMax)
        {
            min = pMin;
            max = pMax;
        }
    }
}
