/*
 * Holds the pair of keys for one virtual axis; Clone copies both keys into an independent object.
 */
namespace SolvoTix
{
    using System;
    using UnityEngine;

    [Serializable]
    public class CInputAxis : ICloneable
    {
        public KeyCode Positive;
        public KeyCode Negative;
        public object Clone()
        {
            return MemberwiseClone();
        }
    }
}
