/*
 * Creates scene objects from model data and hands out object ids. Client ids come from a counter
 * starting at -99999999; they are pooled in batches of 20 and recycled when negative. The Create
 * methods add local models only in offline mode, and OnCreateObject turns a creation message into
 * the model for its object type. Both paths end in CreateBaseObj, which obtains a GameObject from
 * ObjSingleton, attaches the matching BaseObject component if missing, registers it with Battle,
 * initialises it and then runs the caller's callback.
 */
using Comand;
using System;
using System.Collections.Generic;
using UnityEngine;
using WJExcelDataClass;

public class SceneService :  ManagerTemplate<SceneService>
{
    #region clientObjData

    //客户端对象uid
    private int curClientUid = -99999999;
    //客户端对象uid重新分配数量
    private int cuidReallocNum = 20;
    //回收的客户端对象uid
    private List<long> clientUidStack = new List<long>();
    #endregion
    private long curServerUid = 0;
    public override void Init()
    {
    }

    public override void Dispose()
    {
    }

    /**
     * 客户端对象的管理
     */
    public long PopServerUid()
    {
        // Increments the same counter as AllocClientUid, so it returns negative ids such as
        // -99999998 that differ from every id already placed in the pool.
        curClientUid += 1;
        return curClientUid;
    }

    private void AllocClientUid(int num)
    {
        for (int i = 0; i < num; i++)
        {
            curClientUid += 1;
            clientUidStack.Add(curClientUid);
        }
    }

    public long PopClientUID()
    {
        // An empty pool is refilled with the next 20 ids; on a fresh service the first call
        // allocates -99999998 to -99999979 and returns -99999998.
        if (clientUidStack.Count == 0)
        {
            AllocClientUid(cuidReallocNum);
        }
        // Ids leave from the front, first in, first out.
        long uid = clientUidStack[0];
        clientUidStack.RemoveAt(0);

        return uid;
    }

    public void PushClientUID(long uid)
    {
        // Only negative ids are recycled, so ids of 0 or more are ignored, and an id already in
        // the pool is not added twice.
        if (uid < 0 && !clientUidStack.Contains(uid))
        {
            clientUidStack.Add(uid);
        }
    }

    #region NetEvent

    public void CreatePlayer(PlayerModel model)
    {
        
        // Outside offline mode nothing is created here.
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
            AddSceneObj(model);
    }

    public void CreateMonster(MonsterModel model)
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
            AddSceneObj(model);
    }

    public void CreateObject(BaseObjModel model)
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
            AddSceneObj(model);
    }

    public void CreateBullet(BulletModel model)
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
            AddSceneObj(model);
    }

    public void OnCreateObject(CreateObjectMsg obj)
    {
        // Each model built here has isClientObj false and copies id, type, facing, hp and position
        // from the message; the type decides the model class and its extra fields.
        if (obj.objType == (int)ObjectType.player)
        {
            AddSceneObj(new PlayerModel()
            {
                ObjId = obj.ObjId,
                Id = obj.Id,
                objType = (ObjectType)obj.objType,
                derect = (Derection)obj.derect,
                hp = obj.hp,
                pos = obj.pos,
                isClientObj = false,

            });
          
        }
        else if (obj.objType == (int)ObjectType.monster)
        {
            AddSceneObj(new MonsterModel()
            {
                ObjId = obj.ObjId,
                Id = obj.Id,
                objType = (ObjectType)obj.objType,
                derect = (Derection)obj.derect,
                hp = obj.hp,
                pos = obj.pos,
                isClientObj = false,
                apearType=(MonsterApearType)obj.apearType,
                mountId=obj.mountId,
                isBecall=obj.isBecall,

            });
        }
        else if (obj.objType == (int)ObjectType.bullet)
        {
            
            bulletItem item = Singleton<DataManager>.Instance.GetBulletItemByID(obj.Id);
            Charater master = Battle.instance.GetSceneObjectById(obj.marsterId) as Charater;
            
                
            // A bullet whose master is missing or isn't a Charater is not created.
            if (master == null)
                return;
            GameObject followObj = null;
            // follow_obj picks either the master's first child or the first child of the master's
            // HandupObj as the object to follow; any other value leaves it null.
            if (item.follow_obj == (int)BulletFollowObj.master)
            {
                followObj = master.transform.GetChild(0).gameObject;
            }
            if (item.follow_obj == (int)BulletFollowObj.handupObj)
            {
                followObj = master.HandupObj.transform.GetChild(0).gameObject;
            }
            AddSceneObj(new BulletModel()
            {
                ObjId = obj.ObjId,
                Id = obj.Id,
                objType = (ObjectType)obj.objType,
                derect = (Derection)obj.derect,
                hp = obj.hp,
                pos = obj.pos,
                isClientObj = false,

                //子弹模型数据
                master = master,
                followObj = followObj,
                questionId = obj.questionId,
                answerId = obj.answerId
            });
        }
        else
        {
            AddSceneObj(new BaseObjModel()
            {
                ObjId = obj.ObjId,
                Id = obj.Id,
                objType = (ObjectType)obj.objType,
                derect = (Derection)obj.derect,
                hp = obj.hp,
                pos = obj.pos,
                isClientObj = false
            });
        }
    }
    #endregion

    #region create object

    public void AddSceneObj(BaseObjModel data,  Action<BaseObject> callback = null)
    {
        CreateBaseObj(data, callback);
    }

    private void CreateBaseObj(BaseObjModel data,  Action<BaseObject> callback)
    {
        if (data == null)
        {
            // A null model is logged and the callback is never invoked.
            Debug.LogError("数据错误，无法创建对象");
            return;
        }
        Singleton<ObjSingleton>.Instance.CreateObject(data, obj =>
        {
            // A null GameObject logs an error and skips registration, initialisation and the
            // callback.
            if (obj != null)
            {
                BaseObject baseObject = obj.GetComponent<BaseObject>();
                if (baseObject == null)
                {
                    // A prefab without a BaseObject gets one chosen by the model's objType.
                    baseObject = AddComponent(obj, data);
                }
                //添加控制层
                Battle.instance.AddSceneObj(data, baseObject);

                //初始化对象
                baseObject.Init(data);

                //外部执行
                callback?.Invoke(baseObject);

                //用户角色处理
                if (baseObject.ObjType == ObjectType.player)
                {
                    // Players refresh camera following and monsters refresh AI level only after
                    // the callback has run.
                    Battle.instance.ReSetCameraFollow();
                }
                if (data.objType == ObjectType.monster)
                {
                    Battle.instance.ResetMonsterAILevel();
                }
            }
            else
            {
                Debug.LogError("创建对象失败");
            }
        });
    }


    

    private BaseObject AddComponent(GameObject obj,BaseObjModel data)
    {
        // addHp_item and barrel share ItemObj; any type not listed gets a plain BaseObject.
        switch (data.objType)
        {
            case ObjectType.player:
                return obj.AddComponent<Player>();
            case ObjectType.monster:
                return obj.AddComponent<Monster>();
            case ObjectType.mount:
                return obj.AddComponent<Mount>();
            case ObjectType.bullet:
                return obj.AddComponent<Bullet>();
            case ObjectType.effect:
                return obj.AddComponent<Effect>();
            case ObjectType.sound:
                return obj.AddComponent<Sound>();
            case ObjectType.addHp_item:
            case ObjectType.barrel:
                return obj.AddComponent<ItemObj>();
            default:
                return obj.AddComponent<BaseObject>();
        }
    }

    #endregion
}
