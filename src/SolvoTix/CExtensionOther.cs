/*
 * Component lookup helpers and an inclusive integer range test.
 */
namespace SolvoTix
{
    using UnityEngine;

    public static class CExtensionOther
    {
        public static T GetOrAddComponent<T>(this Component pComponent) where T : Component
        {
            var result = pComponent.GetComponent<T>();
            // Unity's bool conversion treats a destroyed component as missing, so a new one is
            // added in that case as well.
            if (!result)
            {
                result = pComponent.gameObject.AddComponent<T>();
            }

            return result;
        }

        public static T GetOrAddComponent<T>(this GameObject pGo) where T : Component
        {
            var result = pGo.GetComponent<T>();
            if (!result)
            {
                result = pGo.AddComponent<T>();
            }

            return result;
        }

        public static bool TryGetObjectComponent<T>(GameObject pGo, out T pComponent) where T : MonoBehaviour
        {
            if (pGo == null)
            {
                CDebug.LogError("pGo is null");
                pComponent = null;
                return false;
            }

            var component = pGo.GetComponent<T>();
            // A component on an inactive object, or a disabled component, counts as absent and
            // gives false.
            if (component && component.isActiveAndEnabled)
            {
                pComponent = component;
                return true;
            }

            pComponent = null;
            return false;
        }

        public static bool IsWithin(this int pValue, int pMinimum, int pMaximum)
        {
            // Both ends are inclusive: 5.IsWithin(1, 5) is true, 6.IsWithin(1, 5) is false.
            return pValue >= pMinimum && pValue <= pMaximum;
        }
    }
}
