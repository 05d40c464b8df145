/*
 * Bridges battle actions to the rest of the game through one request/response pair per action.
 * When CGameManager reports GameType.OFFLINE, each non-empty Send method calls its matching On
 * method directly, so a local move, attack or jump takes the same path a received message would.
 * In any other game type those Send methods do nothing here. Most On methods broadcast a
 * string-keyed EventManager event carrying the message or its fields. The hit, exit, next-room and
 * opera handlers act on Battle.instance directly.
 */
using Comand;
using UnityEngine;

public class BattleService : ManagerTemplate<BattleService>
{
    public override void Init()
    {
    }

    public override void Dispose()
    {
    }

    #region Request
    public void SendObjectMove(ObjectMoveMsg msg)
    {
        // The game type is read on every call, so switching modes through RoomService.EnterGame
        // takes effect on the next request.
        if(MonoSingleton<CGameManager>.Instance.CGameType==GameType.OFFLINE)
        {
            OnObjectMove(msg);
        }
    }

    public void SendObjectDerect(long objId, Derection derection)
    {
    }

    public void SendObjectIdle(long objId, bool isHandUpEnemy_, Vector3 pos)
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            OnObjectIdle(objId, isHandUpEnemy_, pos);
        }
    }

    public void SendObjectAttack(ObjectAttackMsg msg)
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            OnObjectAttack(msg);
        }
    }

    public void SendObjectBeHit(ObjectBeHitMsg objectBeHitMsg)
    {
    }

    public void SendHandUpEnemy(long objId, long beHandUpObjId)
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            OnObjectHandUpEnemy(objId, beHandUpObjId);
        }
    }
    
    public void SendStartJump(long objId,bool isRide_)
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            OnObjectStartJump(objId, isRide_);
        }
    }
    public void SendHitObject(HitObjectMsg hitObjectMsg)
    {
    }

    public void SendDie(long objId, bool isOnTheFloor)
    {
    }

    public void SendRideMount(long objId,long mountId)
    {
    }
    public void SendResetSp(long objId, float sp_)
    {
    }

    public void SendExitBattle()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            OnExitBattle();
        }
        
    }
    public void SendEnterNextRoom()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            OnEnterNextRoom();
        }
    }
    public void SendPlayOpera(int operaId)
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType == GameType.OFFLINE)
        {
            OnPlayOpera(operaId);
        }
    }

    #endregion

    #region Response


    public void OnObjectMove(ObjectMoveMsg msg)
    {
        // Listeners must subscribe with this exact key, spelled as it stands, or the move is never
        // delivered.
        EventManager.Send("OjectMove", msg);
    }

    public void OnReceiveObjectDerect(long objId, int derect)
    {
        // The value arrives as an int and is cast to Derection; an int outside the enum's named
        // values passes through unchanged as an unnamed Derection.
        EventManager.Send("OjectDerect", objId, (Derection)derect);
    }

    public void OnObjectIdle(long objId, bool isHandupEnemy, Vector3 pos)
    {
        // The explicit type arguments fix the listener signature to (long, bool, Vector3).
        EventManager.Send<long, bool, Vector3>("OjectIdle", objId, isHandupEnemy, pos);
    }

    public void OnObjectAttack(ObjectAttackMsg msg)
    {
        EventManager.Send("ObjectAttak", msg);
    }

    public void OnObjectBeHit(ObjectBeHitMsg obj)
    {
        EventManager.Send("ObjectBeHit", obj);
    }
    public void OnObjectHandUpEnemy(long objId, long beHandUpObjId)
    {
       
        EventManager.Send("ObjectHandUpEnemy", objId, beHandUpObjId);
    }

    public void OnObjectStartJump(long objId, bool isRide_)
    {
        EventManager.Send("ObjectStartJump", objId, isRide_);
    }

    public void OnHitObject(HitObjectMsg obj)
    {
        // A hit on an object that is no longer in the scene is dropped entirely: no damage, no
        // effect and no HitObject event.
        BaseObject beHitObj = Battle.instance.GetSceneObjectById(obj.objId);
        if (beHitObj == null)
            return;
        beHitObj.BeHit(obj.damage, obj.bulletEffect, (Derection)obj.derect,Vector3.zero);

        Tools.CreateEffect(2,obj.hitPos);
        // Listeners receive the bullet id, not the struck object's id, once damage and the effect
        // are applied.
        EventManager.Send("HitObject", obj.bulletId);
    }

    public void OnObjectDie(ObjectDieMsg obj)
    {
        EventManager.Send("ObjectDie", obj.objId, obj.isOnTheFloor);
    }

    public void OnObjectRideMount(long objId, long mountId)
    {
        EventManager.Send("ObjectRideMount", objId, mountId);
    }
    public void OnObjectResetSp(long objId, float sp)
    {
        EventManager.Send("ObjectResetSp", objId, sp);
    }
    public void OnExitBattle()
    {
        Battle.instance.OnExitBattle();
    }
    public void OnEnterNextRoom()
    {
        Battle.instance.OnEnterNextRoom();
    }
    public void OnPlayOpera(int operaId)
    {
        Battle.instance.OnPlayOpera(operaId);
    }

    #endregion
}
