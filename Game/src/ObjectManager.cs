/*
 * Builds model objects for players, monsters, mounts, bullets and scene items and hands them to
 * SceneService to spawn. Player models are kept in a list filled from the room's player infos and
 * later positioned by the current map. Every other object gets a fresh client-side id from
 * SceneService and is flagged as a client object. When a callback is given, creation goes through
 * AddSceneObj with that callback; otherwise it goes through the type-specific create call.
 */
using System.Collections.Generic;
using UnityEngine;
using WJExcelDataClass;

/// <summary>
/// 对象管理类 用于角色池、Boss池等
/// </summary>
public class ObjectManager : Singleton<ObjectManager>
{
    /// <summary>
    /// Player models for the current room; SetPlayerDatas(null) rebuilds this list, and
    /// CreatePlayer and GetPlayerDatas read from it.
    /// </summary>
    private List<PlayerModel> playerDatas = new List<PlayerModel>();

    /// <summary>
    /// 设置玩家数据
    /// </summary>
    /// <param name="players">如果等于空，则从RoomModel中获取</param>
    public void SetPlayerDatas(List<Player> players = null)
    {
        // With no argument the list is rebuilt from scratch; with a list, only the hp of players
        // already present is updated, and unknown ObjIds are ignored.
        if (players == null)
        {
            playerDatas.Clear();
            List<Comand.PlayerInfo> players_ = Singleton<NetData.RoomModel>.Instance.PlayerInfos;
            for (int i = 0; i < players_.Count; i++)
            {
                // The model's Id is the role table id of the selected role, and its hp starts at
                // that role's hp value.
                roleItem roleItem = DataManager.Instance.GetRoleItemByID(players_[i].selectedRoleId);
                PlayerModel playerModel = new PlayerModel();
                playerModel.ObjId = players_[i].userId;
                playerModel.Id = roleItem.id;
                // A fixed starting position; CreatePlayer overwrites it with the map's slot for
                // the player's index.
                playerModel.pos = new Vector3(-750, -300, 0);
                playerModel.derect = Derection.right;
                playerModel.objType = ObjectType.player;
                playerModel.hp = roleItem.hp;
                playerDatas.Add(playerModel);
            }
        }
        else
        {
            for (int i = 0; i < players.Count; i++)
            {
                for (int j = 0; j < playerDatas.Count; j++)
                {
                    if (players[i].ObjId == playerDatas[j].ObjId)
                    {
                        playerDatas[j].hp = players[i].hp_;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the live list itself rather than a copy, so changes made by callers alter this
    /// manager's state.
    /// </summary>
    public List<PlayerModel> GetPlayerDatas()
    {
        return this.playerDatas;
    }

    /// <summary>
    /// Removes only the first model with this ObjId; an unknown id leaves the list unchanged.
    /// </summary>
    public void OnPlayerLeave(long objId)
    {
        for (int i = 0; i < playerDatas.Count; i++)
        {
            if (playerDatas[i].ObjId == objId)
            {
                playerDatas.Remove(playerDatas[i]);
                break;
            }
        }
    }

    /// <summary>
    /// 创建玩家
    /// </summary>
    public void CreatePlayer()
    { 
        for (int i = 0; i < playerDatas.Count; i++)
        {
            // Player i takes the map's i-th spawn position, so the order of the list decides where
            // each player appears.
            playerDatas[i].pos = Battle.instance.CurMap.GetPlayerPos(i);
            ManagerTemplate<SceneService>.Instance.CreatePlayer(playerDatas[i]);
        }
    }

    /// <summary>
    /// 创建角色对象
    /// </summary>
    public void CreateMonster(long id, Vector3 pos, Derection derect, MonsterApearType apearType, long mountId, bool isBecall = false, System.Action<BaseObject> callBack = null)
    {
        monsterItem monsterItem = DataManager.Instance.GetMonsterItemByID(id);
        MonsterModel monsterModel = new MonsterModel();
        monsterModel.ObjId = ManagerTemplate<SceneService>.Instance.PopClientUID();
        monsterModel.Id = id;
        monsterModel.pos = pos;
        monsterModel.derect = derect;
        monsterModel.isClientObj = true;
        monsterModel.objType = ObjectType.monster;
        // The starting hp comes from the monster table row for id.
        monsterModel.hp = monsterItem.hp;
        monsterModel.apearType = apearType;
        monsterModel.mountId = mountId;
        monsterModel.isBecall = isBecall;
        if (callBack != null)
            ManagerTemplate<SceneService>.Instance.AddSceneObj(monsterModel, callBack);
        else
            ManagerTemplate<SceneService>.Instance.CreateMonster(monsterModel);
    }

    public void CreateMount(long id, Vector3 pos, Derection derect, System.Action<BaseObject> callBack = null)
    {
        BaseObjModel mountModel = new BaseObjModel();
        mountModel.ObjId = ManagerTemplate<SceneService>.Instance.PopClientUID();
        mountModel.Id = id;
        mountModel.pos = pos;
        mountModel.derect = derect;
        mountModel.objType = ObjectType.mount;
        mountModel.isClientObj = true;
        if (callBack != null)
            ManagerTemplate<SceneService>.Instance.AddSceneObj(mountModel, callBack);
        else
            ManagerTemplate<SceneService>.Instance.CreateObject(mountModel);
    }

    /// <summary>
    /// 创建子弹
    /// </summary>
    public void CreateBullet(BulletData bulletData)
    {
        bulletItem bulletItem = DataManager.Instance.GetBulletItemByID(bulletData.bulletId);

        BulletModel bulletModel = new BulletModel();
        bulletModel.ObjId = ManagerTemplate<SceneService>.Instance.PopClientUID();
        // The bullet's direction is copied from the shooter at creation time, not taken from the
        // bullet data.
        bulletModel.derect = bulletData.master.Derect;
        bulletModel.Id = bulletData.bulletId;
        bulletModel.questionId = bulletData.questionId;
        bulletModel.answerId = bulletData.answerId;
        bulletModel.pos = bulletData.pos;
        bulletModel.master = bulletData.master;
        bulletModel.objType = ObjectType.bullet;
        bulletModel.isClientObj = true;

        // follow_obj picks what the bullet tracks: either the first child of the shooter, or the
        // first child of the object the shooter is holding up. Any other value leaves followObj
        // unset.
        if (bulletItem.follow_obj == (int)BulletFollowObj.master)
        {
            bulletModel.followObj = bulletData.master.transform.GetChild(0).gameObject;
        }
        if (bulletItem.follow_obj == (int)BulletFollowObj.handupObj)
        {
            bulletModel.followObj = bulletData.master.HandupObj.transform.GetChild(0).gameObject;
        }

        ManagerTemplate<SceneService>.Instance.CreateBullet(bulletModel);
    }

    /// <summary>
    /// 创建场景物体
    /// </summary>
    public void CreateObject(long modelId, Vector3 pos, System.Action<BaseObject> callBack = null)
    {
        BaseObjModel baseModel = new BaseObjModel();
        baseModel.Id = modelId;
        baseModel.derect = Derection.right;
        baseModel.ObjId = ManagerTemplate<SceneService>.Instance.PopClientUID();
        baseModel.pos = pos;
        // The object type is derived from the map element id rather than passed in as a parameter.
        baseModel.objType = Tools.GetObjTypeByMapElemtId(modelId);
        baseModel.isClientObj = true;
        if (callBack != null)
            ManagerTemplate<SceneService>.Instance.AddSceneObj(baseModel, callBack);
        else
            ManagerTemplate<SceneService>.Instance.CreateObject(baseModel);
    }
}
