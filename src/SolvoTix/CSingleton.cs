using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace SolvoTix
{
    /// <summary>
    /// Component singleton. Instance returns the live object: one already in the scene, else a
    /// clone of the prefab named by CSingletonAttribute, else a new GameObject with the component.
    /// An object that Instance makes is kept across scenes; one that wakes in a scene belongs to
    /// that scene and stops being the instance when it is destroyed.
    /// Subclasses that need Awake or OnDestroy override them and call the base.
    /// </summary>
    public class CSingleton<T> : MonoBehaviour where T : CSingleton<T>
    {
        private static T instance;

        /// <summary>
        /// True while Instance builds the object, so the object's Awake leaves Init to Instance,
        /// which runs it once every component of a cloned prefab is awake.
        /// </summary>
        private static bool creating;

        private bool initialized;

        /// <summary>
        /// Made by Instance rather than placed in a scene.
        /// </summary>
        private bool madeByInstance;

        /// <summary>
        /// The live object, made on first use. Instance is set before Init runs, so Init may read
        /// it.
        /// </summary>
        public static T Instance
        {
            get
            {
                if (instance == null && !creating)
                {
                    Create();
                }
                return instance;
            }
        }

        /// <summary>
        /// No live object exists; unlike Instance this never makes one.
        /// </summary>
        public static bool IsNull
        {
            get { return instance == null; }
        }

        /// <summary>
        /// A live object exists; unlike Instance this never makes one.
        /// </summary>
        public static bool instantiated
        {
            get { return instance != null; }
        }

        /// <summary>
        /// Runs once per object, after Instance points at it.
        /// </summary>
        protected virtual void Init()
        {
        }

        /// <summary>
        /// A scene object registers itself, so Instance does not make a second one.
        /// </summary>
        protected virtual void Awake()
        {
            T existing = instance;
            if (existing != null && !ReferenceEquals(existing, this))
            {
                // A prefab singleton is one per application: a later copy goes away.
                if (GetAttribute() != null)
                {
                    Destroy(gameObject);
                    return;
                }
                // Otherwise the newest scene object takes over; a bare object that Instance made
                // only to hold the component is no longer needed.
                if (existing.madeByInstance)
                {
                    Destroy(existing.gameObject);
                }
            }

            instance = (T)this;
            if (!creating)
            {
                Initialize();
            }
        }

        protected virtual void OnDestroy()
        {
            if (ReferenceEquals(instance, this))
            {
                instance = null;
            }
        }

        private void Initialize()
        {
            if (initialized)
            {
                return;
            }
            // Set first, so code inside Init that reads Instance does not start Init again.
            initialized = true;
            Init();
        }

        private static CSingletonAttribute GetAttribute()
        {
            return (CSingletonAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(CSingletonAttribute));
        }

        private static void Create()
        {
            T component;
            creating = true;
            try
            {
                // An object in the scene whose Awake has not run yet is used as it is.
                component = Object.FindObjectOfType<T>();
                if (component == null)
                {
                    component = Spawn();
                    component.madeByInstance = true;
                    DontDestroyOnLoad(component.gameObject);
                }
                instance = component;
            }
            finally
            {
                creating = false;
            }
            component.Initialize();
        }

        /// <summary>
        /// Clones the attribute's prefab, or makes a new GameObject when there is none.
        /// </summary>
        private static T Spawn()
        {
            CSingletonAttribute attribute = GetAttribute();
            if (attribute != null && !string.IsNullOrEmpty(attribute.resourcesPath))
            {
                GameObject prefab = Resources.Load<GameObject>(attribute.resourcesPath);
                if (prefab != null)
                {
                    GameObject clone = Instantiate(prefab);
                    clone.name = prefab.name;
                    T component = clone.GetComponent<T>();
                    if (component != null)
                    {
                        return component;
                    }
                    CDebug.LogError("Prefab " + attribute.resourcesPath + " has no " + typeof(T).Name + " component");
                    return clone.AddComponent<T>();
                }
                CDebug.LogError("Prefab " + attribute.resourcesPath + " of " + typeof(T).Name + " is not in Resources");
            }
            return new GameObject(typeof(T).Name).AddComponent<T>();
        }
    }
}
