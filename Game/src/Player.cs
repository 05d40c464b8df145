/*
 * Player character driven both by UI button events and by the keyboard. Each frame UpdateObj runs
 * the base update, refills the special meter and ends a timed transformation. For the local
 * player, or for any player in an offline game, it then advances the combo timers and routes keys
 * into the same On* handlers that the EventManager registrations bind to the buttons. Those
 * handlers check ownership, room transition, map auto-run, transformation and CanMotion, then
 * choose between a hold attack, a grab, a jump attack or the next step of a comma-separated combo
 * list. SetBody swaps the visible model through the object pool, and Recycle restores defaults so
 * a pooled instance can be reused.
 */
using DG.Tweening;
using System;
using UnityEngine;
using WJExcelDataClass;

/// <summary>
/// 玩家角色
/// </summary>
public class Player : Charater
{
    /// <summary>
    /// Role data row loaded in InitObj; it holds the model id and every skill id this class fires.
    /// </summary>
    private roleItem item_;

    /// <summary>
    /// Current step in the comma-separated skill_quanji list, used by AttackA.
    /// </summary>
    private int handAttackIndex_;


    /// <summary>
    /// Current step in the comma-separated skill_jiaoti list, used by AttackB.
    /// </summary>
    private int footAttackIndex_;


    /// <summary>
    /// Model instance currently shown; it is returned to the pool when the model is swapped and on
    /// Recycle.
    /// </summary>
    private GameObject bodyObject_;

    private bool isChangedBody_;

    /// <summary>
    /// Seconds since ChangeBody; UpdateObj ends the transformation once it reaches
    /// player_changebody_timer (4 s).
    /// </summary>
    private float changeBodyTimer_;

    /// <summary>
    /// Defaults to true and is set back to true in Recycle; InitObj overwrites it from the
    /// PlayerModel.
    /// </summary>
    private bool isSelf_ = true;

    public bool IsSelf
    {
        get { return isSelf_; }
        set { isSelf_ = value; }

    }

    /// <summary>
    /// Starts above combo_timer (0.5), so the first A press after spawn or Recycle always begins at
    /// combo step 0.
    /// </summary>
    private float handAttackTimer_ = 5f;

    private float footAttackTimer_ = 5f;

    /// <summary>
    /// Special meter, from 0 up to Common.player_max_sp; the special skill needs it full.
    /// </summary>
    private float sp_ = 0f;

    protected override void Start()
    {
        base.Start();
    }

    protected override void UpdateObj()
    {
        base.UpdateObj();
        // Runs before the ownership check below, so the meter fills and UpdateSp is sent for
        // remote players too.
        UpdateSp();
        if (isChangedBody_)//换身
        {
            // Example: after ChangeBody at t = 0, about 4 s of frames accumulate here, then
            // ReleaveChangeBody restores the role's own model.
            changeBodyTimer_ += Time.deltaTime;
            if (changeBodyTimer_ >= Common.player_changebody_timer)
            {
                ReleaveChangeBody();
            }
        }
        // In any game type other than offline, only the local player's object reads keys and
        // advances its combo timers.
        if (MonoSingleton<CGameManager>.Instance.CGameType != GameType.OFFLINE)
        {
            if (!IsSelf)
            {
                return;
            }
        }
        // The timers stop while an attack plays, so the combo window counts only idle time between
        // attacks. For example, a 0.8 s attack followed by a press 0.3 s later still continues the
        // combo (0.3 ≤ 0.5).
        if (!isAttack_)
        {
            handAttackTimer_ += Time.deltaTime;
            footAttackTimer_ += Time.deltaTime;
        }
        // While the map auto-runs, the run animation is forced every frame.
        if (Battle.instance.CurMap.IsMapRun)
        {
            Singleton<AnimationManager>.Instance.SetState(anim_, AnimateState.run);
        }
        // Releasing the arrow keys sends nothing here; Idle runs only through the OnIdle event.
        OnKeyCodeListener2();
    }

    /// <summary>
    /// 监听事件
    /// </summary>
    public override void RegistEvent()
    {
        base.RegistEvent();
        // This event reaches every Player; OnObjectResetSp applies the value only when the id
        // matches this object.
        EventManager.Regist<long, float>("ObjectResetSp", OnObjectResetSp);
        EventManager.Regist("OnMoveleft", OnMoveLeft);//左移
        EventManager.Regist("OnMoveRight", OnMoveRight);//右移
        EventManager.Regist("OnMoveUp", OnMoveUp);//↑
        EventManager.Regist("OnMoveDown", OnMoveDown);//↓
        EventManager.Regist("OnIdle", OnIdle);//停止

        EventManager.Regist("OnBtnSkillAClick", OnBtnSkillAClick);
        EventManager.Regist("OnBtnSkillBClick", OnBtnSkillBClick);
        EventManager.Regist("OnBtnSkillSpecialClick", OnBtnSkillSpecialClick);
        EventManager.Regist("OnBtnJumpClick", OnBtnJumpClick);
    }

    /// <summary>
    /// Must remove exactly the handlers RegistEvent adds, with the same delegates, or the handlers
    /// stay registered after this object is unregistered.
    /// </summary>
    public override void UnRegistEvent()
    {
        base.UnRegistEvent();
        EventManager.UnRegist<long, float>("ObjectResetSp", OnObjectResetSp);
        EventManager.UnRegist("OnMoveleft", OnMoveLeft);//左移
        EventManager.UnRegist("OnMoveRight", OnMoveRight);//右移
        EventManager.UnRegist("OnMoveUp", OnMoveUp);//↑
        EventManager.UnRegist("OnMoveDown", OnMoveDown);//↓
        EventManager.UnRegist("OnIdle", OnIdle);//停止

        EventManager.UnRegist("OnBtnSkillAClick", OnBtnSkillAClick);
        EventManager.UnRegist("OnBtnSkillBClick", OnBtnSkillBClick);
        EventManager.UnRegist("OnBtnSkillSpecialClick", OnBtnSkillSpecialClick);
        EventManager.UnRegist("OnBtnJumpClick", OnBtnJumpClick);
    }


    public override void InitObj(BaseObjModel playerModel)
    {
        // item_ must be loaded first, because the model id, SetBody and every later skill lookup
        // read it.
        item_ = Singleton<DataManager>.Instance.GetRoleItemByID(playerModel.Id);
        modelId_ = item_.model_id;
        moveSpeedX_ = Common.role_move_speedX;
        moveSpeedY_ = Common.role_move_speedY;
        // playerModel must be a PlayerModel; otherwise the `as` cast yields null and reading
        // isSelf throws.
        IsSelf = (playerModel as PlayerModel).isSelf;
        SetBody(item_.model_id);
        // The model id is overwritten with the role's model id before base.InitObj receives the
        // model.
        playerModel.modelId = item_.model_id;
        sp_ = 0f;
        base.InitObj(playerModel);
    }

    /// <summary>
    /// 更新Sp值
    /// </summary>
    private void UpdateSp()
    {
        // At 60 frames per second, each frame adds about 20 / 60 ≈ 0.33; the Min clamp holds the
        // meter at 100, and the value is still sent every frame once full.
        sp_ += Time.deltaTime * Common.add_sp_every_second;
        sp_ = Mathf.Min(Common.player_max_sp, sp_);
        EventManager.Send<Player, float>("UpdateSp", this, sp_);
    }


    /// <summary>
    /// 角色按键监听
    /// </summary>
    private void OnKeyCodeListener()
    {
        if (!isSelf_)
        {
            return;
        }
        if (Battle.instance.isEnterNextRoom)
        {

            return;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            MoveDown();
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            MoveUp();
        }
        if (Battle.instance.CurMap.IsMapRun)
        {
            return;
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            MoveLeft();
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            MoveRight();
        }
        if (Input.GetKey(KeyCode.Space))
        {
            if (!isChangedBody_)
            {
                Jump();
            }
        }
        if (!Input.GetKey(KeyCode.UpArrow) && !Input.GetKey(KeyCode.DownArrow) && !Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.RightArrow))
        {
            if (!jumpState_)
            {
                Idle();
            }
        }

        if (isChangedBody_)
        {
            return;
        }
        if (!CanMotion())
        {
            return;
        }
        if (Input.GetKeyDown(KeyCode.X))
        {
            Attack(item_.skill_attack);
        }
        if (Input.GetKeyDown(KeyCode.A))
        {
            if (isHandUpEnemy_)
            {
                HandupAttackA();
                return;
            }
            if (canHandupObj_ != null && !jumpState_)
            {
                HanUpEnemy();
                return;
            }
            AttackA();
        }
        if (Input.GetKeyDown(KeyCode.S))
        {
            if (isHandUpEnemy_)
            {
                HandupAttackB();
                return;
            }
            if (canHandupObj_ != null && !jumpState_)
            {
                FallDownAttackB();
                return;
            }
            AttackB();
        }
        if (Input.GetKeyDown(KeyCode.W))
        {
            if (sp_ >= Common.player_max_sp)
            {
                AttackSpecial();
            }
        }
    }

    private void OnKeyCodeListener2()
    {
        // Arrow keys and Space use GetKey, so the handlers run on every frame the key is held.
        // Jump repeats while Space is held, subject to OnBtnJumpClick's checks.
        if (Input.GetKey(KeyCode.DownArrow))
        {
            OnMoveDown();
        }
        if (Input.GetKey(KeyCode.UpArrow))
        {
            OnMoveUp();
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            OnMoveLeft();
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            OnMoveRight();
        }
        if (Input.GetKey(KeyCode.Space))
        {
            OnBtnJumpClick();
        }
        // X has no button event, so it keeps the buttons' guards here.
        if (Input.GetKeyDown(KeyCode.X) && isSelf_ && !isChangedBody_ && !Battle.instance.isEnterNextRoom && !Battle.instance.CurMap.IsMapRun)
        {
            // While an enemy is held up, X fires the hand-up A skill instead of the plain attack
            // skill.
            Attack(isHandUpEnemy_ ? item_.skill_handup_attackA : item_.skill_attack);
        }
        // A, S and W use GetKeyDown, so each press triggers at most one attack.
        if (Input.GetKeyDown(KeyCode.A))
        {
            OnBtnSkillAClick();
        }
        if (Input.GetKeyDown(KeyCode.S))
        {

            OnBtnSkillBClick();
        }
        if (Input.GetKeyDown(KeyCode.W))
        {

            OnBtnSkillSpecialClick();
        }
    }

    /// <summary>
    /// 踢倒攻击
    /// </summary>
    private void FallDownAttackB()
    {
        Attack(item_.skill_falldown_attackB);
    }

    /// <summary>
    /// 手抬攻击A
    /// </summary>
    private void HandupAttackA()
    {
        Attack(item_.skill_handup_attackA);
    }

    /// <summary>
    /// 手抬攻击B
    /// </summary>
    private void HandupAttackB()
    {
        Attack(item_.skill_handup_attackB);
    }
    /// <summary>
    /// 跑动攻击A
    /// </summary>
    private void RunAttackA()
    {
        Attack(item_.skill_run_attackA);
    }

    /// <summary>
    /// 跑动攻击B
    /// </summary>
    private void RunAttackB()
    {
        Attack(item_.skill_run_attackB);
    }
    /// <summary>
    /// 攻击A
    /// </summary>
    private void AttackA()
    {
        // Example with skill_quanji "101,102,103": the first press finds the timer at 5 > 0.5, so
        // it uses index 0 (101). Presses within 0.5 s of idle move to 1 (102), then 2 (103), then
        // 3, which is ≥ 3 and wraps to 0. A longer gap restarts at 0.
        if (handAttackTimer_ > Common.combo_timer)
        {
            handAttackIndex_ = 0;
        }
        else
        {
            handAttackIndex_++;
        }
        if (handAttackIndex_ >= item_.skill_quanji.Split(',').Length)
        {
            handAttackIndex_ = 0;
        }
        handAttackTimer_ = 0f;
        // Every entry of the list must parse as a long, or long.Parse throws.
        Attack(long.Parse(item_.skill_quanji.Split(',')[handAttackIndex_]));
    }

    /// <summary>
    /// 攻击B
    /// </summary>
    private void AttackB()
    {
        // Same combo rule as AttackA, using footAttackTimer_ and the skill_jiaoti list.
        if (footAttackTimer_ > Common.combo_timer)
        {
            footAttackIndex_ = 0;
        }
        else
        {
            footAttackIndex_++;
        }
        if (footAttackIndex_ >= item_.skill_jiaoti.Split(',').Length)
        {
            footAttackIndex_ = 0;
        }
        footAttackTimer_ = 0f;
        Attack(long.Parse(item_.skill_jiaoti.Split(',')[footAttackIndex_]));
    }

    /// <summary>
    /// 特殊技能
    /// </summary>
    private void AttackSpecial()
    {
        // The meter is emptied before sending, so BattleService receives 0 for this object's id.
        sp_ = 0f;
        ManagerTemplate<BattleService>.Instance.SendResetSp(Data.ObjId, sp_);
        Attack(item_.skill_special);
    }

    /// <summary>
    /// 变身
    /// </summary>
    public void ChangeBody()
    {
        //特效
        Tools.CreateEffect(Common.change_body_effect, new Vector3(transform.localPosition.x, transform.localPosition.y + 50f, transform.localPosition.z - 0.001f));
        // Resetting the timer means a second ChangeBody during a transformation extends it to a
        // full 4 s from that call.
        isChangedBody_ = true;
        changeBodyTimer_ = 0f;
        SetBody(12);
    }

    /// <summary>
    /// 解除变身
    /// </summary>
    private void ReleaveChangeBody()
    {
        //特效
        Tools.CreateEffect(Common.change_body_effect, new Vector3(transform.localPosition.x, transform.localPosition.y + 50f, transform.localPosition.z - 0.001f));
        // Only UpdateObj calls this, once the transformation timer runs out.
        isChangedBody_ = false;
        SetBody(item_.model_id);
    }

    private void SetBody(long modelId)
    {
        if (bodyObject_ != null)
        {
            // The old model goes back to the pool right away; the new one is attached only in the
            // callback.
            Singleton<ObjSingleton>.Instance.RecycleObject(bodyObject_);
        }
        string name = Singleton<DataManager>.Instance.GetModelItemByID(modelId).model;
        Singleton<ObjSingleton>.Instance.CreateObject("Prefabs/SceneObj/Model/", name, delegate (GameObject obj)
        {
            // anim_, handupObjNode_, beAttackNode_ and bodyObject_ change only here, when the pool
            // hands over the new model.
            Tools.SetParent(obj, this.transform, false);
            obj.transform.localScale = new Vector3(60f, 60f, 1f);
            // Making the model the first child is what lets GetChild(0) below find the hand-up and
            // be-attack nodes inside the new model.
            obj.transform.SetAsFirstSibling();
            anim_ = obj.transform.GetComponent<Animator>();
            handupObjNode_ = this.transform.GetChild(0).Find("handupObjNode");
            beAttackNode_ = this.transform.GetChild(0).Find("beAttackNode");
            bodyObject_ = obj;
        });
    }

    /// <summary>
    /// 设置Y轴移动的速度
    /// </summary>
    /// <param name="speed"></param>
    public void SetMoveSpeedY(float speed)
    {
        moveSpeedY_ = speed;
    }

    /// <summary>
    /// 事件：左移事件
    /// </summary>
    private void OnMoveLeft()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType != GameType.OFFLINE)
        {
            if (!IsSelf)
            {
                return;
            }
        }
        if (!isSelf_)
        {
            return;
        }
        if (Battle.instance.isEnterNextRoom)
        {
            return;
        }
        if (Battle.instance.CurMap.IsMapRun)
        {

            return;
        }
        // Both horizontal flags, and the mount's flags when riding, are cleared first, so turning
        // around never leaves the opposite direction set.
        isMoveLeft_ = false;
        isMoveRight_ = false;
        if (IsRide)
        {
            mount_.isMoveLeft_ = false;
            mount_.isMoveRight_ = false;
        }
        MoveLeft();
    }

    /// <summary>
    /// 事件：右移事件
    /// </summary>
    private void OnMoveRight()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType != GameType.OFFLINE)
        {
            if (!IsSelf)
            {
                return;
            }
        }
        if (!isSelf_)
        {
            return;
        }
        if (Battle.instance.isEnterNextRoom)
        {
            return;
        }
        if (Battle.instance.CurMap.IsMapRun)
        {
            return;
        }
        isMoveRight_ = false;
        isMoveLeft_ = false;
        if (IsRide)
        {
            mount_.isMoveRight_ = false;
            mount_.isMoveLeft_ = false;
        }
        MoveRight();
    }

    /// <summary>
    /// 事件：↑事件
    /// </summary>
    private void OnMoveUp()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType != GameType.OFFLINE)
        {
            if (!IsSelf)
            {
                return;
            }
        }
        if (!isSelf_)
        {
            return;
        }
        if (Battle.instance.isEnterNextRoom)
        {
            return;
        }
        // Unlike left and right, vertical moves have no map-run check, so up and down still work
        // while the map auto-runs.
        isMoveUp_ = false;
        isMoveDown_ = false;
        if (IsRide)
        {
            mount_.isMoveUp_ = false;
            mount_.isMoveDown_ = false;
        }
        MoveUp();
    }

    /// <summary>
    /// 事件：↓事件
    /// </summary>
    private void OnMoveDown()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType != GameType.OFFLINE)
        {
            if (!IsSelf)
            {
                return;
            }
        }
        if (!isSelf_)
        {
            return;
        }
        if (Battle.instance.isEnterNextRoom)
        {
            return;
        }
        isMoveDown_ = false;
        isMoveUp_ = false;
        if (IsRide)
        {
            mount_.isMoveDown_ = false;
            mount_.isMoveUp_ = false;
        }
        MoveDown();
    }

    /// <summary>
    /// 事件：停止
    /// </summary>
    private void OnIdle()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType != GameType.OFFLINE)
        {
            if (!IsSelf)
            {
                return;
            }
        }
        if (!isSelf_)
        {
            return;
        }
        if (Battle.instance.isEnterNextRoom)
        {
            return;
        }
        // While jumping, idle is ignored, so a jump is not cut short by releasing the movement
        // control.
        if (jumpState_)
        {
            return;
        }
        if (Battle.instance.CurMap.IsMapRun)
        {
            return;
        }
        // Movement flags are cleared before Idle, so a later move event does not find stale
        // directions.
        ResetMoveState();
        Idle();
    }

    /// <summary>
    /// 事件：技能A按下
    /// </summary>
    private void OnBtnSkillAClick()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType != GameType.OFFLINE)
        {
            if (!IsSelf)
            {
                return;
            }
        }
        if (!isSelf_)
        {
            return;
        }
        if (Battle.instance.isEnterNextRoom)
        {
            return;
        }
        if (isChangedBody_)
        {
            return;
        }
        if (!CanMotion())
        {
            return;
        }
        if (Battle.instance.CurMap.IsMapRun)
        {
            return;
        }
        // Priority order: hit an enemy already held up, grab a grabbable enemy when grounded, use
        // the jump attack when airborne, otherwise continue the A combo.
        if (isHandUpEnemy_)
        {
            HandupAttackA();
            return;
        }
        if (canHandupObj_ != null && !jumpState_)
        {
            HanUpEnemy();
            return;
        }
        if (jumpState_)
        {
            Attack(item_.skill_jump_attack);
            return;
        }
        AttackA();
    }

    /// <summary>
    /// 事件：技能B按下
    /// </summary>
    private void OnBtnSkillBClick()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType != GameType.OFFLINE)
        {
            if (!IsSelf)
            {
                return;
            }
        }
        if (!isSelf_)
        {
            return;
        }
        if (Battle.instance.isEnterNextRoom)
        {
            return;
        }
        if (isChangedBody_)
        {
            return;
        }
        if (!CanMotion())
        {
            return;
        }
        if (Battle.instance.CurMap.IsMapRun)
        {
            return;
        }
        if (isHandUpEnemy_)
        {
            HandupAttackB();
            return;
        }
        // With a grabbable enemy in reach on the ground, B knocks it down instead of grabbing it
        // as A would.
        if (canHandupObj_ != null && !jumpState_)
        {
            FallDownAttackB();
            return;
        }
        if (jumpState_)
        {
            Attack(item_.skill_jump_attack);
            return;
        }
        AttackB();
    }

    /// <summary>
    /// 事件：技能特殊技能按下
    /// </summary>
    private void OnBtnSkillSpecialClick()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType != GameType.OFFLINE)
        {
            if (!IsSelf)
            {
                return;
            }
        }
        if (!isSelf_)
        {
            return;
        }
        if (Battle.instance.isEnterNextRoom)
        {
            return;
        }
        if (isChangedBody_)
        {
            return;
        }
        if (!CanMotion())
        {
            return;
        }
        if (Battle.instance.CurMap.IsMapRun)
        {
            return;
        }
        // In the air the jump attack fires whatever the meter holds; on the ground the special
        // needs a full meter (sp_ ≥ 100).
        if (jumpState_)
        {
            Attack(item_.skill_jump_attack);
            return;
        }
        if (sp_ >= Common.player_max_sp)
        {
            AttackSpecial();
        }
    }

    /// <summary>
    /// 事件：跳跃按钮点击事件
    /// </summary>
    private void OnBtnJumpClick()
    {
        if (MonoSingleton<CGameManager>.Instance.CGameType != GameType.OFFLINE)
        {
            if (!IsSelf)
            {
                return;
            }
        }
        if (!isSelf_)
        {
            return;
        }
        if (Battle.instance.isEnterNextRoom)
        {
            return;
        }
        if (Battle.instance.CurMap.IsMapRun)
        {
            return;
        }
        // No jumping while transformed.
        if (!isChangedBody_)
        {
            Jump();
        }
    }

    public void SetCanMoveLeft(bool value)
    {
        canMoveLeft_ = value;
    }

    private void OnObjectResetSp(long objId, float sp)
    {
        // Every Player receives this event, so the id filter keeps other players' resets from
        // changing this meter.
        if (objId == ObjId)
        {
            sp_ = sp;
        }
    }
    public override void Recycle()
    {
        // Restores the same defaults as the field initializers. sp_ is not reset here because
        // InitObj zeroes it.
        isSelf_ = true;
        handAttackTimer_ = 5f;
        footAttackTimer_ = 5f;
        handAttackIndex_ = 0;
        footAttackIndex_ = 0;
        if (bodyObject_ != null)
        {
            Singleton<ObjSingleton>.Instance.RecycleObject(bodyObject_);
        }
        bodyObject_ = null;
        isChangedBody_ = false;
        changeBodyTimer_ = 0f;
        // base.Recycle runs last, after this class has cleared its own state.
        base.Recycle();
    }
}
