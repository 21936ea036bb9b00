using UnityEngine;
using Object = UnityEngine.Object;

namespace SolvoTix
{
    /// <summary>
    /// Logging and debug drawing through UnityEngine.Debug.
    /// </summary>
    public static class CDebug
    {
        /// <summary>
        /// Logs the parts joined into one line, e.g. Log("Loaded ", name, ", version: ", 12).
        /// </summary>
        public static void Log(params object[] pParts)
        {
            Debug.Log(string.Concat(pParts));
        }

        /// <summary>
        /// Logs pMessage with the object it is about.
        /// </summary>
        public static void Log(string pMessage, Object pContext)
        {
            Debug.Log(pMessage, pContext);
        }

        public static void LogWarning(string pMessage)
        {
            Debug.LogWarning(pMessage);
        }

        public static void LogWarning(string pMessage, Object pContext)
        {
            Debug.LogWarning(pMessage, pContext);
        }

        public static void LogError(string pMessage)
        {
            Debug.LogError(pMessage);
        }

        public static void DrawLine(Vector3 pStart, Vector3 pEnd)
        {
            Debug.DrawLine(pStart, pEnd);
        }

        /// <summary>
        /// Draws the 12 edges of a box given by its centre, half size and rotation.
        /// </summary>
        public static void DrawBox(Vector3 pCenter, Vector3 pHalfExtents, Quaternion pRotation, Color pColor)
        {
            Vector3[] corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
            {
                // Bit 0, 1 and 2 of the index pick the sign on x, y and z.
                Vector3 offset = new Vector3(
                    (i & 1) == 0 ? -pHalfExtents.x : pHalfExtents.x,
                    (i & 2) == 0 ? -pHalfExtents.y : pHalfExtents.y,
                    (i & 4) == 0 ? -pHalfExtents.z : pHalfExtents.z);
                corners[i] = pCenter + pRotation * offset;
            }
            for (int i = 0; i < 8; i++)
            {
                // Each edge joins two corners that differ in one bit; drawn from the lower index.
                for (int bit = 1; bit < 8; bit <<= 1)
                {
                    if ((i & bit) == 0)
                    {
                        Debug.DrawLine(corners[i], corners[i | bit], pColor);
                    }
                }
            }
        }
    }
}
