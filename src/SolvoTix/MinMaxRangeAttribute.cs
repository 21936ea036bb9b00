using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Marks a RangedFloat field and gives the limits its inspector slider may take.
    /// </summary>
    public class MinMaxRangeAttribute : PropertyAttribute
    {
        public MinMaxRangeAttribute(float pMin, float pMax)
        {
        }
    }
}
