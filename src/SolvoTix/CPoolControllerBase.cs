using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolvoTix
{
    /// <summary>
    /// Pool of objects made from prefabs known by an id. Get hands out a returned object of that
    /// id, or a new clone when none is free; Return deactivates an object and keeps it for reuse.
    /// New clones are children of the pool's object.
    /// </summary>
    public class CPoolControllerBase : MonoBehaviour
    {
        /// <summary>
        /// One prefab of the pool, its id and how many clones Init makes in advance.
        /// </summary>
        [Serializable]
        public struct SPoolPrefab
        {
            public int id;
            public GameObject prefab;
            public int preloadCount;
        }

        [SerializeField]
        [Tooltip("Povinne. Prefaby poolu podle id")]
        private List<SPoolPrefab> prefabs = new List<SPoolPrefab>();

        private Dictionary<int, GameObject> prefabsById;
        private Dictionary<int, Stack<GameObject>> freeObjects;

        /// <summary>
        /// Id of each object the pool made.
        /// </summary>
        private Dictionary<GameObject, int> objectIds;

        /// <summary>
        /// Objects that are back in the pool, so a second Return of one is ignored.
        /// </summary>
        private HashSet<GameObject> pooledObjects;

        /// <summary>
        /// Reads the prefab list and makes the preloaded clones. Later calls do nothing.
        /// </summary>
        public void Init()
        {
            if (prefabsById != null)
            {
                return;
            }
            prefabsById = new Dictionary<int, GameObject>();
            freeObjects = new Dictionary<int, Stack<GameObject>>();
            objectIds = new Dictionary<GameObject, int>();
            pooledObjects = new HashSet<GameObject>();

            foreach (SPoolPrefab item in prefabs)
            {
                if (item.prefab == null)
                {
                    CDebug.LogError(name + ": pool id " + item.id + " has no prefab");
                    continue;
                }
                if (prefabsById.ContainsKey(item.id))
                {
                    CDebug.LogError(name + ": pool id " + item.id + " is given twice");
                    continue;
                }
                prefabsById.Add(item.id, item.prefab);
                freeObjects.Add(item.id, new Stack<GameObject>());
                for (int i = 0; i < item.preloadCount; i++)
                {
                    GameObject clone = CreateObject(item.id);
                    clone.SetActive(false);
                    freeObjects[item.id].Push(clone);
                    pooledObjects.Add(clone);
                }
            }
        }

        /// <summary>
        /// Component T of a free object of pool id pId (a new clone when none is free), active or,
        /// with pActivate false, inactive. Null when the id is unknown.
        /// </summary>
        public T Get<T>(int pId, bool pActivate = true) where T : Component
        {
            Init();
            Stack<GameObject> free;
            if (!freeObjects.TryGetValue(pId, out free))
            {
                CDebug.LogError(name + ": no prefab with pool id " + pId);
                return null;
            }

            GameObject pooled = null;
            while (pooled == null && free.Count > 0)
            {
                pooled = free.Pop();
                // An object destroyed while in the pool, e.g. together with a parent, is dropped.
                if (pooled == null)
                {
                    objectIds.Remove(pooled);
                    pooledObjects.Remove(pooled);
                }
            }
            if (pooled == null)
            {
                pooled = CreateObject(pId);
            }
            pooledObjects.Remove(pooled);
            pooled.SetActive(pActivate);

            T component = pooled.GetComponent<T>();
            if (component == null)
            {
                CDebug.LogError(name + ": object of pool id " + pId + " has no " + typeof(T).Name);
            }
            return component;
        }

        /// <summary>
        /// Deactivates pObject and keeps it for the next Get of its id; with pReparent it is also
        /// moved back under the pool's object.
        /// </summary>
        public void Return(GameObject pObject, bool pReparent = true)
        {
            if (pObject == null)
            {
                return;
            }
            Init();
            int id;
            if (!objectIds.TryGetValue(pObject, out id))
            {
                CDebug.LogError(name + ": " + pObject.name + " was not made by this pool");
                return;
            }
            if (!pooledObjects.Add(pObject))
            {
                return;
            }
            pObject.SetActive(false);
            if (pReparent)
            {
                pObject.transform.SetParent(transform, false);
            }
            freeObjects[id].Push(pObject);
        }

        private GameObject CreateObject(int pId)
        {
            GameObject clone = Instantiate(prefabsById[pId], transform);
            objectIds.Add(clone, pId);
            return clone;
        }
    }
}
