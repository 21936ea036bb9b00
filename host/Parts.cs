// What the Unity editor's scene and prefab files hold, made in code: objects with the project's components,
// their inspector values, and blank placeholder parts (texts, images, panels, materials...) for what is art.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace CraftingDeadHost
{
    public static class Parts
    {
        private const BindingFlags FIELDS = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// A new object under pParent (or at the root) with the component T.
        /// </summary>
        public static T Add<T>(string pName, Transform pParent = null) where T : Component
        {
            return (T)Add(typeof(T), pName, pParent);
        }

        public static Component Add(Type pType, string pName, Transform pParent = null)
        {
            var part = new GameObject(pName);
            part.transform.SetParent(pParent, false);
            if (typeof(RectTransform).IsAssignableFrom(pType) || pType.Namespace == "UnityEngine.UI")
            {
                part.AddComponent<RectTransform>();
            }
            return pType == typeof(Transform) ? part.transform : part.GetComponent(pType) ?? part.AddComponent(pType);
        }

        /// <summary>
        /// Sets an inspector field (private ones too), searching the base classes.
        /// </summary>
        public static void Set(object pTarget, string pField, object pValue)
        {
            for (Type type = pTarget.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(pField, FIELDS | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    field.SetValue(pTarget, pValue);
                    return;
                }
            }
            throw new MissingFieldException(pTarget.GetType().Name, pField);
        }

        /// <summary>
        /// pCount new objects under pParent, each with the component T.
        /// </summary>
        public static T[] Many<T>(string pName, int pCount, Transform pParent) where T : Component
        {
            return Enumerable.Range(0, pCount).Select(i => Add<T>(pName + i, pParent)).ToArray();
        }

        public static GameObject[] Objects(string pName, int pCount, Transform pParent)
        {
            return Many<Transform>(pName, pCount, pParent).Select(t => t.gameObject).ToArray();
        }

        /// <summary>
        /// Gives every inspector reference under pRoot that is still empty a part: the scene's one component
        /// of the project's type the field asks for, else a new blank child (and its own references, in turn;
        /// in a prefab, pNewParts false, such a reference is left to the scripts that set it);
        /// art (materials, sprites, textures, clips) is a blank placeholder. Lists stay as they were set, or empty.
        /// </summary>
        public static void Fill(GameObject pRoot, bool pNewParts = true)
        {
            // By reference: some item components count as equal by the item they show.
            var done = new HashSet<Component>(ReferenceEqualityComparer.Instance);
            for (bool more = true; more;)
            {
                more = false;
                foreach (var component in pRoot.GetComponentsInChildren(typeof(Component), true).Where(done.Add).ToList())
                {
                    more = true;
                    for (Type type = component.GetType(); type != null && type.Assembly != typeof(Object).Assembly; type = type.BaseType)
                    {
                        foreach (var field in type.GetFields(FIELDS | BindingFlags.DeclaredOnly))
                        {
                            if (!(field.IsPublic || field.IsDefined(typeof(SerializeField))) || field.IsDefined(typeof(NonSerializedAttribute)))
                            {
                                continue;
                            }
                            if (typeof(Object).IsAssignableFrom(field.FieldType) && (Object)field.GetValue(component) == null)
                            {
                                field.SetValue(component, Blank(field, component, pRoot, pNewParts));
                            }
                            else if (field.FieldType.IsArray && field.GetValue(component) == null)
                            {
                                // Unity's serialised lists are never null: an unset one is empty.
                                field.SetValue(component, Array.CreateInstance(field.FieldType.GetElementType(), 0));
                            }
                        }
                    }
                }
            }
        }

        private static Object Blank(FieldInfo pField, Component pOwner, GameObject pRoot, bool pNewParts)
        {
            Type type = pField.FieldType;
            if (type == typeof(GameObject))
            {
                return Add<Transform>(pField.Name, pOwner.transform).gameObject;
            }
            if (!typeof(Component).IsAssignableFrom(type))
            {
                return Resources.Load(pField.Name, type);
            }
            if (type.Assembly != typeof(Object).Assembly)
            {
                var existing = pRoot.GetComponentsInChildren(type, true).Where(c => c.GetType() == type && c != pOwner).ToList();
                if (existing.Count == 1 || !pNewParts)
                {
                    return existing.FirstOrDefault();
                }
            }
            if (type == typeof(Renderer))
            {
                type = typeof(MeshRenderer);
            }
            else if (type == typeof(UnityEngine.UI.Graphic))
            {
                type = typeof(UnityEngine.UI.Image);
            }
            return Add(type, pField.Name, pOwner.transform);
        }
    }
}
