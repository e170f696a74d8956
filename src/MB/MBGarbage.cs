/*
 * Pools GameObjects by a string key, each key holding an ArrayList of inactive instances parented
 * under Root. PreInitPrefab fills a pool ahead of time from a loaded prefab, and Add returns a
 * used object to its pool. Get hands back the most recently stored instance and activates it, and
 * Spawn creates a new instance from the prefab when the pool for that key is empty. Init must set
 * Root before PreInitPrefab or Add run, since both parent objects under it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace MB
{
    class MBGarbage : Singleton<MBGarbage>
    {
        /// <summary>
        /// Keys are prefab or resource names; the lists hold GameObjects typed as object, so Get
        /// casts them back.
        /// </summary>
        Dictionary<string, ArrayList> m_garbageMap = new Dictionary<string, ArrayList>();
        private Transform Root { get; set; }

        public void Init(Transform _Root)
        {
            Root = _Root;
        }
        /// <summary>
        /// Makes nNum inactive copies; if script is non-empty, a component of that type name is
        /// added to each; if the prefab fails to load, nothing is made.
        /// </summary>
        public void PreInitPrefab(string asset, string strPrefab, int nNum, string script)
        {
            GameObject prefab = WWWLoader.Instance().GetResource<GameObject>(asset, strPrefab);
            if (prefab == null)
            {
                return;
            }

            // An existing list is kept, so calling again for the same prefab appends nNum more
            // copies.
            if (!m_garbageMap.ContainsKey(strPrefab))
            {
                m_garbageMap[strPrefab] = new ArrayList(nNum);
            }

            // instance
            for (int i = 0; i < nNum; ++i)
            {
                GameObject item = NGUITools.AddChild(Root.gameObject, prefab);
                item.name = strPrefab;
                if (!string.IsNullOrEmpty(script))
                {
                    item.AddComponent(script);
                }
                item.SetActive(false);
                m_garbageMap[strPrefab].Add(item);
            }
        }

        public void Add(string name, GameObject obj)
        {
            if (obj == null)
            {
                return;
            }

            if (!m_garbageMap.ContainsKey(name))
            {
                m_garbageMap[name] = new ArrayList();
            }

            // Skipping an object already pooled keeps one instance from being handed out twice by
            // Get.
            if (m_garbageMap[name].Contains(obj))
            {
                return;
            }

            obj.transform.parent = Root;
            obj.transform.localPosition = Vector3.zero;

            obj.SetActive(false);
            m_garbageMap[name].Add(obj);
        }

        public GameObject Get(string name)
        {
            if (!m_garbageMap.ContainsKey(name))
            {
                return null;
            }

            ArrayList list = m_garbageMap[name];
            if (list.Count <= 0)
            {
                return null;
            }

            // Takes from the end of the list, so the last object stored is the first reused.
            GameObject obj = list[list.Count - 1] as GameObject;
            list.RemoveAt(list.Count - 1);
            obj.SetActive(true);
            return obj;
        }

        public GameObject Spawn(string asset, string res)
        {
            GameObject obj = Get(res);
            if (obj == null)
            {
                GameObject prefab = WWWLoader.Instance().GetResource<GameObject>(asset, res);
                // A fresh instance is neither renamed nor parented under Root; it joins the pool
                // only once passed to Add.
                obj = GameObject.Instantiate(prefab) as GameObject;
            }

            return obj;
        }
    }
}
