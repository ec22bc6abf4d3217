/*
 * Pools instances of GameObject prefabs. Alloc hands out a cached copy, creating a new batch when
 * that prefab's list is empty, and Free parks the copy again under the prefab it came from.
 * m_usedObjects maps each lent object back to its prefab, so Free must receive the object Alloc
 * returned. Clear destroys both idle and lent objects and forgets every pool.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 一类物体的缓存
public class CachePools : Singleton<CachePools>
{
    // 缓存参数
    private class Parms
    {
        // 缓存个数
        public float cacheNum = 1.0f;
        // 缓存物体
        public List<GameObject> cacheObjects = new List<GameObject>();
    }

    // 对象缓存池
    private Dictionary<GameObject, Parms> m_pools = new Dictionary<GameObject, Parms>();
    // 已被借用的物体
    private Dictionary<GameObject,GameObject> m_usedObjects = new Dictionary<GameObject,GameObject>();

    // 清除
    public void Clear()
    {
        // 销毁所有缓存物体
        foreach (var pair in this.m_pools)
        {
            List<GameObject> objs = pair.Value.cacheObjects;
            for (int i = 0; i < objs.Count; ++i)
                if (objs[i] != null)
                    GameObject.Destroy(objs[i]);
        }
        // 清空
        this.m_pools.Clear();

        // 销毁所有别借用对象
        foreach (var pair in this.m_usedObjects)
            if (pair.Key != null)
                GameObject.Destroy(pair.Key);
        // 清空
        this.m_usedObjects.Clear();
    }

    // 克隆出一个对象。
    private GameObject Instantiate(GameObject prefab)
    {
        GameObject go = Utils.Instantiate(prefab, null);
        // Pooled copies persist across scene loads, so Clear has to destroy them explicitly.
        GameObject.DontDestroyOnLoad(go);

        return go;
    }
    // 缓存某个对象
    private Parms CacheObjects(GameObject prefab)
    {
        Parms parms = null;
        // The first request for a prefab creates its pool entry.
        this.m_pools.TryGetValue(prefab, out parms);
        if(parms == null)
        {
            parms = new Parms();
            this.m_pools.Add(prefab, parms);
        }

        // 当前已缓存项数为 0 ，缓存一批
        if (parms.cacheObjects.Count <= 0)
        {
            // Batch sizes grow 1, 2, 4, 8, 16 and then stay at 16, because doubling stops once
            // cacheNum reaches 16.
            for (int i = 0; i < parms.cacheNum; ++i)
            {
                GameObject go = this.Instantiate(prefab);
                // Idle copies stay hidden from the hierarchy and inactive until they are lent.
                go.hideFlags = HideFlags.HideInHierarchy;
                go.SetActive(false);
                parms.cacheObjects.Add(go);
            }
            // 增加缓存数量
            if (parms.cacheNum < 16.0f) parms.cacheNum *= 2.0f;
            Logger.Debug("CacheObjects by '{0}', count is {1}, next cache num = {2}", prefab.name, parms.cacheObjects.Count, parms.cacheNum);
        }

        return parms;
    }
    /// 获取一个缓存对象
    public GameObject Alloc(GameObject prefab, Transform parent)
    {
        // 缓存该对象
        Parms parms = this.CacheObjects(prefab);

        // 分配对象
        GameObject go = parms.cacheObjects[parms.cacheObjects.Count - 1];
        // Taking from the end means removal does not shift the list.
        parms.cacheObjects.RemoveAt(parms.cacheObjects.Count - 1);

        // 记录对象为已借用
        this.m_usedObjects.Add(go, prefab);

        // 初始化对象
        go.transform.parent = parent;
        // Reverses the hidden, inactive state given to idle copies.
        go.hideFlags = HideFlags.None;
        go.SetActive(true);

        return go;
    }
    /// 获取一个缓存对象
    public T Alloc<T>(GameObject prefab, Transform parent) where T : UnityEngine.Component
    {
        // 分配一个对象
        GameObject go = this.Alloc(prefab, parent);
        // 获取组件
        return go.GetComponent<T>();
    }
    // 释放一个对象到缓存池
    public void Free(GameObject go)
    {
        if (go == null)
            return;

        GameObject prefab = null;
        if (!this.m_usedObjects.TryGetValue(go, out prefab))
        {
            // An object this pool did not lend is destroyed instead of cached.
            UnityEngine.Object.Destroy(go);
            return;
        }

        // 删掉已借用记录
        this.m_usedObjects.Remove(go);

        // 根据预制体查找缓存池
        Parms parms = null;
        if (!this.m_pools.TryGetValue(prefab, out parms))
        {
            // After Clear the prefab's pool no longer exists, so the returned object is destroyed.
            UnityEngine.Object.Destroy(go);
            return;
        }

        // 缓存对象
        go.transform.parent = null;
        go.hideFlags = HideFlags.HideInHierarchy;
        go.SetActive(false);
        // 添加到缓存
        parms.cacheObjects.Add(go);
    }
    // 释放一个对象到缓存池
    public void Free<T>(T obj) where T : UnityEngine.Component
    {
        // Frees the component's whole GameObject.
        this.Free(obj.gameObject);
    }
}
