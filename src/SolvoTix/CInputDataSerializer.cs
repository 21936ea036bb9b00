/*
 * Mirrors CInputData in a form JsonUtility can write: each table becomes an array of id and value
 * pairs, read back into dictionaries on load.
 */
namespace SolvoTix
{
    using System;
    using UnityEngine;

    [Serializable]
    public class CInputDataSerializer
    {
        [Serializable]
        public struct SButtonSerializer
        {
            public int Key;
            public KeyCode Value;
        }

        [Serializable]
        public struct SAxisSerializer
        {
            public int Key;
            /// <summary>
            /// Kept as the CInputAxis object and written as a nested object with both keys.
            /// </summary>
            public CInputAxis Value;
        }

        [Serializable]
        public struct SUnityAxisSerializer
        {
            public int Key;
            public string Value;
        }

        public SButtonSerializer[] Buttons;
        public SAxisSerializer[] Axis;
        public SUnityAxisSerializer[] UnityAxis;
        public bool MouseInvert;
        public float MouseSensitivity;
    }
}
