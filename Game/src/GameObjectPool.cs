using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对象池，保存一个源对象的复制体
/// </summary>
public class GameObjectPool
{
    private string poolName_;
    private GameObject prefab_;
    //每次缺少时再次创建的个数
    private int reAllocNum_;
    //闲置的对象都放在这个节点下
    private Transform parent_;
    //池子创建的所有对象
    private List<GameObject> allObjects_ = new List<GameObject>();
    //闲置可用的对象
    private Stack<GameObject> availableObjects_ = new Stack<GameObject>();

    public string PoolName
    {
        get
        {
            return poolName_;
        }
    }

    /// <summary>
    /// 创建对象池，先复制initSize个闲置对象
    /// </summary>
    public GameObjectPool(string poolName, GameObject prefab, int initSize, int reAllocNum, Transform parent)
    {
        poolName_ = poolName;
        prefab_ = prefab;
        reAllocNum_ = reAllocNum;
        parent_ = parent;
        AllocObjects(initSize);
    }

    /// <summary>
    /// 取出一个闲置对象，它仍是隐藏的，由调用者激活
    /// When none is left, reAllocNum more copies are made first (at least one).
    /// </summary>
    public GameObject NextAvailableObject()
    {
        // A copy destroyed from outside while it waited is dropped rather than handed out.
        while (availableObjects_.Count > 0)
        {
            GameObject go = availableObjects_.Pop();
            if (go != null)
                return go;
        }
        AllocObjects(Mathf.Max(1, reAllocNum_));
        return availableObjects_.Count > 0 ? availableObjects_.Pop() : null;
    }

    /// <summary>
    /// 归还对象，隐藏后放回池子节点下
    /// </summary>
    public void ReturnObjectToPool(string poolName, GameObject go)
    {
        if (go == null)
            return;
        go.SetActive(false);
        go.transform.SetParent(parent_);
        if (!availableObjects_.Contains(go))
        {
            availableObjects_.Push(go);
        }
    }

    /// <summary>
    /// 销毁池子创建的所有对象，源对象不销毁
    /// </summary>
    public void ClearPool()
    {
        for (int i = 0; i < allObjects_.Count; i++)
        {
            if (allObjects_[i] != null)
            {
                GameObject.Destroy(allObjects_[i]);
            }
        }
        allObjects_.Clear();
        availableObjects_.Clear();
    }

    /// <summary>
    /// Copies keep the prefab's components and fields, so the AssetFlag pool name comes along.
    /// </summary>
    private void AllocObjects(int num)
    {
        if (prefab_ == null)
            return;
        for (int i = 0; i < num; i++)
        {
            GameObject go = GameObject.Instantiate(prefab_, parent_);
            go.SetActive(false);
            allObjects_.Add(go);
            availableObjects_.Push(go);
        }
    }
}
