/*
 * Registry of named GameObjectPool instances. CreatePool builds a pool around a template and picks
 * its parent root, Get draws an activated object, Release returns one, and RemovePool clears and
 * unregisters a pool. Two lazily built roots hold pooled objects: a scene-persistent ObjectPool
 * and a UIObjectPool under UI Root for objects on the UI layer.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ObjectPoolSingleton : Singleton<ObjectPoolSingleton>
{
    private Transform m_PoolRootObject;
    private Dictionary<string, object> m_ObjectPools = new Dictionary<string, object>();
    private Dictionary<string, GameObjectPool> m_GameObjectPools = new Dictionary<string, GameObjectPool>();
    private Transform m_UIPoolRoot;
    private int uiLayer = LayerMask.NameToLayer("UI");

    public Transform PoolRootObject
    {
        get
        {
            if (m_PoolRootObject == null)
            {
                GameObject _ObjectPoolRoot;
                // An existing object named ObjectPool, such as the one ObjSingleton.ObjPoolRoot
                // creates, is found first. Its local position is then set to zero, and both
                // classes can end up sharing that one root.
                _ObjectPoolRoot = GameObject.Find("ObjectPool");
                if (_ObjectPoolRoot == null)
                {
                    _ObjectPoolRoot = new GameObject("ObjectPool");
                    GameObject.DontDestroyOnLoad(_ObjectPoolRoot);
                }
                _ObjectPoolRoot.transform.localScale = Vector3.one;
                _ObjectPoolRoot.transform.localPosition = Vector3.zero;
                m_PoolRootObject = _ObjectPoolRoot.transform;
            }
            return m_PoolRootObject;
        }
    }

    public Transform UIPoolRoot
    {
        get
        {
            if (m_UIPoolRoot == null)
            {
                GameObject _ObjectPoolRoot;
                GameObject parent = GameObject.Find("UI Root");

                // Unlike PoolRootObject, no existing UIObjectPool is searched for, so a new one is
                // made whenever the cached transform is null.
                _ObjectPoolRoot = new GameObject("UIObjectPool");
                _ObjectPoolRoot.layer = uiLayer;
                _ObjectPoolRoot.transform.parent = (parent == null ? null : parent.transform);
                GameObject.DontDestroyOnLoad(_ObjectPoolRoot);

                _ObjectPoolRoot.transform.localScale = Vector3.one;
                _ObjectPoolRoot.transform.localPosition = Vector3.zero;
                m_UIPoolRoot = _ObjectPoolRoot.transform;
            }
            return m_UIPoolRoot;
        }
    }

    /// <summary>
    /// 创建对象池
    /// </summary>
    /// <param name="poolName">对象池名</param>
    /// <param name="initSize">初始大小</param>
    /// <param name="reAllocNum">每次缺少时再次创建的个数</param>
    /// <param name="prefab">源对象</param>
    /// <param name="limitToPoolRoot">是否把对象限制在池子节点下</param>
    public GameObjectPool CreatePool(string poolName, int initSize, int reAllocNum, GameObject prefab, bool limitToPoolRoot = false)
    {
        // limitToPoolRoot forces PoolRootObject. Otherwise a template on the UI layer goes under
        // UIPoolRoot and anything else under PoolRootObject.
        GameObjectPool pool = new GameObjectPool(poolName, prefab, initSize, reAllocNum, (limitToPoolRoot == true) ? PoolRootObject : (prefab.layer == uiLayer) ? UIPoolRoot : PoolRootObject);
        // An existing pool with the same name is replaced in the map without being cleared.
        m_GameObjectPools[poolName] = pool;
        return pool;
    }

    /// <summary>
    /// 获取资源对象池
    /// </summary>
    /// <param name="poolName"></param>
    /// <returns></returns>
    public GameObjectPool GetPool(string poolName)
    {
        if (m_GameObjectPools.ContainsKey(poolName))
            return m_GameObjectPools[poolName];
        else
            return null;
    }

    /// <summary>
    ///获取可用对象
    /// </summary>
    /// <param name="poolName"></param>
    /// <returns></returns>
    public GameObject Get(string poolName)
    {
        GameObject go = null;
        // Returns null with a warning both for an unknown name and for a pool with nothing
        // available, so callers need to check the result.
        if (m_GameObjectPools.ContainsKey(poolName))
        {
            go = m_GameObjectPools[poolName].NextAvailableObject();
            if (go == null)
                Debug.LogWarning("No object available in pool. Consider setting fixedSize to false.: " + poolName);
        }
        else
        {
            Debug.LogWarning("Invalid pool name specified: " + poolName);
        }

        if (go != null)
        {
            go.SetActive(true);
        }

        return go;
    }

    /// <summary>
    /// 释放，归还对象到池
    /// </summary>
    /// <param name="poolName"></param>
    /// <param name="go"></param>
    public bool Release(string poolName, GameObject go)
    {
        if (go == null)
            return true;

        GameObjectPool gameObjectPool = null;
        if (m_GameObjectPools.TryGetValue(poolName, out gameObjectPool))
        {
            gameObjectPool.ReturnObjectToPool(poolName, go);
            return true;
        }
        Debug.LogWarning("No pool available with name: " + poolName);
        // False tells the caller, such as ObjSingleton.RecycleObject, that the object was not
        // taken back and still needs disposal.
        return false;
    }

    /// <summary>
    /// 移除一个资源对象池
    /// </summary>
    /// <param name="poolName"></param>
    public void RemovePool(string poolName)
    {
        // Unknown names are ignored; a known pool is cleared before its entry is removed.
        if (m_GameObjectPools.ContainsKey(poolName))
        {
            m_GameObjectPools[poolName].ClearPool();
            m_GameObjectPools.Remove(poolName);
        }
    }

}
