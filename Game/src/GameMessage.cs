/*
 * Declares the network message structs exchanged for object creation, movement, attacks, hits,
 * deaths, map moves, question answers and team setup. Each holds plain fields only and refers to
 * objects by long IDs. Fields such as objType, derect and bulletEffect share names with enums but
 * are carried as int.
 */
using System.Collections.Generic;
using UnityEngine;


public struct CreateObjectMsg : NetworkMessage
{
    //GameObject唯一标识
    public long ObjId;
    //对应Json唯一Id
    public long Id;
    //物体类型
    public int objType;
    //方向
    public int derect;
    //所在坐标
    public Vector3 pos;
    //怪物 NPC能力属性
    public long hp;
    //坐骑Id
    public long mountId;
    /// <summary>
    /// Like the other enum-like fields this is a plain int, so no enum range is enforced on it.
    /// </summary>
    public int apearType;

    //是否是被召唤出来的
    public bool isBecall;
    //如果是被召唤,召唤的主人ID 召唤物死亡,则召唤物消失
    public long marsterId;

    //召唤出来的物体需要的属性
    public long questionId;
    //召唤出来的物体需要的属性
    public long answerId;
}


public struct HitObjectMsg : NetworkMessage
{
    public long bulletId;
    public long objId;
    public int damage;
    public int bulletEffect;
    public int derect;
    public Vector3 hitPos;
}

public struct MoveToNodeMsg : NetworkMessage
{
    public long mapId;
}

public struct ObjectAttackMsg : NetworkMessage
{
    public long objId;
    public long skillId;
    public long questionId;
    //是否是攻击手上对象
    public bool isHandUpEnemy;
}


public struct ObjectBeHitMsg : NetworkMessage
{
    public long objId;
    public int damage;
    public int buttleEffect;
    public int derect;
    //是否手上被打到
    public bool isBeHandUp;
    public bool isHandUpEnemy;
    //是否被骑乘命中
    public bool isRide;
    //是否是从空中落下命中
    public bool isFallDown;
    //是否击飞
    public bool isHitFly;
    //是否反弹
    public bool isHitRicochet;

}

public struct ObjectDerectMsg : NetworkMessage
{
    public long objId;
    public int derect;
}

public struct ObjectDieMsg : NetworkMessage
{
    public long objId;
    public bool isOnTheFloor;
}


public struct ObjectHandUpEnemyMsg : NetworkMessage
{
    public long objId;
    public long beHandUpObjId;
}


public struct ObjectIdleMsg : NetworkMessage
{
    public long objId;
    public bool isHandupEnemy;
    public Vector3 pos;
}

public struct ObjectMoveMsg : NetworkMessage
{
    public long objId;
    //物体类型
    public int objType;
    public int derect;
    /// <summary>
    /// The move is given as a direction plus a float distance rather than as a target Vector3.
    /// </summary>
    public float distance;
    public bool isHandUpEnemy;
    public bool isJump;
    public bool isChangeDerect;
    public bool isAttackMove;
    public bool isRun2;

}
public struct ObjectResetSpMsg : NetworkMessage
{
    public long objId;
    public float sp;
}
public struct ObjectRideMountMsg : NetworkMessage
{
    public long objId;
    public long mountId;
}

public struct ObjectStartJumpMsg : NetworkMessage
{
    public long objId;
    public bool isRide;
}

public struct PlayOperaMsg : NetworkMessage
{
    public int operaId;
}

public struct SelectAnswerMsg : NetworkMessage
{
    public long playerId;
    public int selectAnswerIndex;
}

public struct SelectRoleMsg : NetworkMessage
{
    public long userId;
    public long selectedRoleId;
}


public struct ShowAnswerQuestionUIMsg:NetworkMessage
{
    public long bossId;
    public int questionIndex;
}

public struct TeamInfoMsg:NetworkMessage
{
    /// <summary>
    /// As a struct field this list defaults to null, so a default TeamInfoMsg has no list at all
    /// rather than an empty one.
    /// </summary>
    public List<TeamMemberMsg> teamMembers;
}
/// <summary>
/// Besides being a list element of TeamInfoMsg, this struct is itself declared as a NetworkMessage.
/// </summary>
public struct TeamMemberMsg:NetworkMessage
{
    public long userId;
    public string userName;
    public long selectedRoleId;
}
