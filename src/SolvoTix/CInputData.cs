/*
 * Holds the live input settings: three id-keyed binding tables plus mouse invert and sensitivity.
 */
namespace SolvoTix
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    public class CInputData : ICloneable
    {
        public Dictionary<int, KeyCode> Buttons = new Dictionary<int, KeyCode>(new IntDictionaryComparer());
        public Dictionary<int, CInputAxis> Axis = new Dictionary<int, CInputAxis>(new IntDictionaryComparer());
        public Dictionary<int, string> UnityAxis = new Dictionary<int, string>(new IntDictionaryComparer());
        public bool MouseInvert;
        public float MouseSensitivity;

        public object Clone()
        {
            // MemberwiseClone copies the value fields. Each table is then replaced by a new
            // Dictionary and every CInputAxis is cloned, so the copy shares no mutable binding
            // with the original; strings can be shared because they are immutable.
            var result = (CInputData)MemberwiseClone();
            result.Buttons = new Dictionary<int, KeyCode>(Buttons, new IntDictionaryComparer());
            result.Axis = new Dictionary<int, CInputAxis>(new IntDictionaryComparer());
            foreach (var pair in Axis)
            {
                result.Axis.Add(pair.Key, (CInputAxis)pair.Value.Clone());
            }

            result.UnityAxis = new Dictionary<int, string>(UnityAxis, new IntDictionaryComparer());
            return result;
        }
    }
}
