using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// ScriptableObject singleton: the asset named after the class in Resources, or a new object
    /// with the class's default values when there is no such asset.
    /// </summary>
    public class CScriptableSingleton<T> : ScriptableObject where T : ScriptableObject
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = Resources.Load<T>(typeof(T).Name);
                    if (instance == null)
                    {
                        instance = CreateInstance<T>();
                    }
                }
                return instance;
            }
        }
    }
}
