/*
 * Turns object descriptions into pooled scene instances. A BaseObjModel is resolved through
 * DataManager tables to a prefab name, and the object type then picks a pool name and a Resources
 * folder. The first request for a pool loads that prefab, marks it with an AssetFlag carrying the
 * pool name and registers it with ObjectPoolSingleton. Each request hands a pooled instance to the
 * callback before returning. RecycleObject reads the AssetFlag back to return an instance to its
 * pool, and CleanPool empties a pool chosen by type and name.
 */
using System;
using UnityEngine;
/// <summary>
/// 物体单例,提供场景中物体的读取、卸载、获取物体速度等功能
/// </summary>
public class ObjSingleton : Singleton<ObjSingleton>
{
    private string modelPath_ = "Prefabs/SceneObj/Model/";

    private string bulletPath_ = "Prefabs/SceneObj/Bullet/";

    private string effectPath_ = "Prefabs/SceneObj/Effect/";

    private string otherPath_ = "Prefabs/SceneObj/Item/";

    /// <summary>
    /// These prefixes are joined with the resource name to form pool names. For example, monster
    /// plus Wolf gives pool monsterWolf, so one prefab used by two types gets two pools.
    /// </summary>
    private string playerPool_ = "player";
    private string monsterPool_ = "monster";
    private string mountPool_ = "mount";
    private string bulletPool_ = "bullet";
    private string effectPool_ = "effect";
    private string otherPool_ = "item";
    private string nullObjPoolName_ = "NullObjPool";

    private GameObject objPoolRoot;
    /// <summary>
    /// Created on first use and kept across scene loads. It sits 100000 units along negative x, so
    /// objects parked under it stay far from the playing area.
    /// </summary>
    public GameObject ObjPoolRoot
    {
        get
        {
            if (objPoolRoot == null)
            {
                objPoolRoot = new GameObject("ObjectPool");
                GameObject.DontDestroyOnLoad(objPoolRoot);
                objPoolRoot.transform.position = Vector3.right * (-100000.0f);
            }
            return objPoolRoot;
        }
    }

    /// <summary>
    /// 创建物体，统一接口
    /// </summary>
    /// <param name="data">创建数据</param>
    /// <param name="callback">创建回调</param>
    public void CreateObject(BaseObjModel data, Action<GameObject> callback)
    {
        string resName = "";
        long model_id = 0;
        // Monster and mount ids need two lookups: first to a model_id, then to that model item's
        // prefab name. Bullet, effect and map-element ids name their prefab directly, and player
        // and sound use fixed names.
        switch (data.objType)
        {
            case ObjectType.player:
                resName = "player";
                break;
            case ObjectType.monster:
                model_id = Singleton<DataManager>.Instance.GetMonsterItemByID(data.Id).model_id;
                resName = Singleton<DataManager>.Instance.GetModelItemByID(model_id).model;
                break;
            case ObjectType.mount:
                model_id = Singleton<DataManager>.Instance.GetMountItemByID(data.Id).model_id;
                resName = Singleton<DataManager>.Instance.GetModelItemByID(model_id).model;
                break;
            case ObjectType.bullet:
                resName = Singleton<DataManager>.Instance.GetBulletItemByID(data.Id).model;
                break;
            case ObjectType.effect:
                resName = Singleton<DataManager>.Instance.GetEffectItemByID(data.Id).model;
                break;
            case ObjectType.sound:
                resName = "Sound";
                break;
            default:
                resName = Singleton<DataManager>.Instance.GetMapElementItemByID(data.Id).model;
                break;
        }
        // Example: ObjectType.sound gives resName Sound. The next overload routes it to its
        // default branch, so it becomes pool itemSound loaded from the Item folder.
        CreateObject(data.objType, resName, callback);
    }

    /// <summary>
    /// 创建物体
    /// </summary>
    /// <param name="oType">物体类型</param>
    /// <param name="resName">资源名</param>
    /// <param name="callback">创建完成回调,传创建后的Gameobject</param>
    public void CreateObject(ObjectType oType, string resName, Action<GameObject> callback)
    {
        string poolName = "";
        // A new pool starts with 3 instances and grows by 1 when empty; these counts only matter
        // when the pool does not exist yet.
        int allocNum = 3;
        int reAllocNum = 1;
        string poolFilePath = "";

        switch (oType)
        {
            case ObjectType.player:
                poolName = playerPool_ + resName;
                poolFilePath = modelPath_;
                break;
            case ObjectType.monster:
                poolName = monsterPool_ + resName;
                poolFilePath = modelPath_;
                break;
            case ObjectType.mount:
                poolName = mountPool_ + resName;
                poolFilePath = modelPath_;
                break;
            case ObjectType.bullet:
                poolName = bulletPool_ + resName;
                poolFilePath = bulletPath_;
                break;
            case ObjectType.effect:
                poolName = effectPool_ + resName;
                poolFilePath = effectPath_;
                break;
            default:
                poolName = otherPool_ + resName;
                poolFilePath = otherPath_;
                break;
        }


        CreateObject(poolName, poolFilePath, resName, allocNum, reAllocNum, callback);
    }

    /// <summary>
    /// 创建物体
    /// </summary>
    /// <param name="path">资源文件路径</param>
    /// <param name="resName">资源名</param>
    /// <param name="callback">创建完成回调,传创建后的Gameobject</param>
    public void CreateObject(string path, string resName, Action<GameObject> callback)
    {
        // The folder is part of the pool name, so the same prefab created here and through the
        // type-based overload lands in different pools.
        string poolName = path + resName;
        int allocNum = 3;
        int reAllocNum = 1;

        CreateObject(poolName, path, resName, allocNum, reAllocNum, callback);
    }

    /// <summary>
    /// 创建物体
    /// </summary>
    /// <param name="poolName">对象池名</param>
    /// <param name="assetPath">资源文件路径</param>
    /// <param name="assetName">资源名</param>
    /// <param name="allocNum">初始个数</param>
    /// <param name="reAllocNum">每次缺少时创建的量</param>
    private void CreateObject(string poolName, string assetPath, string assetName, int allocNum, int reAllocNum, Action<GameObject> callback)
    {
        // The first request for a pool name builds and registers the template. Later requests take
        // the else branch and only draw from the pool.
        if (Singleton<ObjectPoolSingleton>.Instance.GetPool(poolName) == null)
        {
            if (poolName == nullObjPoolName_)
            {
                // An empty object stands in for a prefab. It still gets an AssetFlag so
                // RecycleObject can find its pool.
                GameObject go = new GameObject("NullObj");
                go.AddComponent<AssetFlag>().PoolName = poolName;
                Singleton<ObjectPoolSingleton>.Instance.CreatePool(poolName, allocNum, reAllocNum, go, false);
                go.SetActive(false);
                go.transform.parent = Singleton<ObjSingleton>.Instance.ObjPoolRoot.transform;
                go.name = assetName + "母体";

                GameObject obj = Singleton<ObjectPoolSingleton>.Instance.Get(poolName);
                obj.name = assetName;

                if (callback != null) callback(obj);
            }
            else
            {
                if (Singleton<ObjectPoolSingleton>.Instance.GetPool(poolName) == null)
                {
                    // The loaded prefab is instantiated once as the pool's template rather than
                    // used directly, so the AssetFlag added below lands on the copy, not on the
                    // asset.
                    GameObject model = GameObject.Instantiate(Resources.Load<GameObject>(assetPath + assetName));
                    AssetFlag flag = model.GetComponent<AssetFlag>();
                    if (flag == null) flag = model.AddComponent<AssetFlag>();
                    flag.PoolName = poolName;
                    Singleton<ObjectPoolSingleton>.Instance.CreatePool(poolName, allocNum, reAllocNum, model, false);
                    // The template is deactivated and parked under ObjPoolRoot after the pool is
                    // built from it. The suffix added to its name tells it apart from instances,
                    // which are renamed to the bare asset name.
                    model.SetActive(false);
                    model.transform.parent = Singleton<ObjSingleton>.Instance.ObjPoolRoot.transform;
                    model.name = assetName + "母体";
                }

                GameObject obj = Singleton<ObjectPoolSingleton>.Instance.Get(poolName);

                obj.name = assetName;
                if (callback != null) callback(obj);
            }
        }
        else
        {
            GameObject obj = Singleton<ObjectPoolSingleton>.Instance.Get(poolName);
            obj.name = assetName;
            if (callback != null) callback(obj);
        }
    }

    /// <summary>
    /// 回收物体
    /// </summary>
    /// <param name="obj">物体</param>
    public void RecycleObject(GameObject obj)
    {
        if (obj == null) return;

        // Reparenting and resetting rotation happen before the release, so the object goes back in
        // a neutral pose under the hidden root.
        obj.transform.parent = Singleton<ObjSingleton>.Instance.ObjPoolRoot.transform;
        obj.transform.rotation = Quaternion.identity;

        // An object without an AssetFlag yields an empty pool name, which Release rejects unless
        // some pool was registered under the empty string. A rejected object is destroyed.
        string poolName = GetPoolName(obj.transform);

        if (!Singleton<ObjectPoolSingleton>.Instance.Release(poolName, obj))
        {
            GameObject.Destroy(obj);
            Debug.LogError("该对象没有参与对象池管理，却使用了通用的回收方法,请相关人员注意修改---->" + obj.name);
        }
    }

    /// <summary>
    /// 清理池
    /// </summary>
    /// <param name="oType">对象类型</param>
    /// <param name="resName">资源名</param>
    /// <param name="GC">是否立即释放内存</param>
    public void CleanPool(ObjectType oType, string resName, bool GC = true)
    {
        string poolName = "";

        // Only player, bullet and monster are mapped. Any other type leaves poolName empty, and
        // the lookup below then usually finds no pool and logs the error.
        switch (oType)
        {
            case ObjectType.player:
                poolName = playerPool_ + resName;
                break;
            case ObjectType.bullet:
                poolName = bulletPool_ + resName;
                break;
            case ObjectType.monster:
                poolName = monsterPool_ + resName;
                break;
        }

        GameObjectPool pool = Singleton<ObjectPoolSingleton>.Instance.GetPool(poolName);
        if (pool != null)
        {
            // The pool stays registered after clearing, unlike with
            // ObjectPoolSingleton.RemovePool. A later CreateObject therefore finds it and draws
            // from it instead of building a new template.
            pool.ClearPool();

            if (GC)
            {
                Resources.UnloadUnusedAssets();
                System.GC.Collect();
            }

            Debug.Log("清理对象池成功--->" + poolName);
        }
        else
        {
            Debug.LogError("清理对象池失败,没有该对象池--->" + poolName);
        }
    }

    /// <summary>
    /// 获取对象池名
    /// </summary>
    /// <param name="tra"></param>
    /// <returns></returns>
    public string GetPoolName(Transform tra)
    {
        // Pool membership is known only through the AssetFlag set in CreateObject; objects created
        // elsewhere give an empty name.
        if (tra.GetComponent<AssetFlag>() != null)
        {
            return tra.GetComponent<AssetFlag>().PoolName;
        }
        else
        {
            return "";
        }
    }
}
