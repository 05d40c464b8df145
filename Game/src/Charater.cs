/*
 * Runs the shared behaviour of players, monsters and mounts: attacks with timed durations, hits
 * that stun, knock down or throw the body into a flight with two bounces, jumps, riding a mount,
 * and movement clipped by map limits and stone colliders. UpdateObj advances the attack, hit,
 * fall-down and jump timers each frame, and LateUpdateObj then snaps a rider onto its mount. Jump
 * height and hit flight move only the first child transform (the visual body), while the root
 * transform carries the ground position; a landing is detected when that child's local y reaches
 * 0. Each local action is reported through BattleService, and the handlers registered with
 * EventManager replay the same state changes on the object whose ObjId matches the message.
 * Recycle returns every per-life field to its starting value before the object goes back to the
 * pool.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using WJExcelDataClass;
using Random = UnityEngine.Random;

/// <summary>
/// 角色（move，attack，beHit，die，ride。。。）,player，monster，mount的父类
/// </summary>
public class Charater : BaseObject
{
    /// <summary>
    /// Animator on the first child, found in Awake; layer 1 is weighted to 1 while moving with a
    /// held enemy and set back to 0 when idling, attacking or releasing.
    /// </summary>
    public Animator anim_;
    /// <summary>
    /// Per-second speeds that the move methods multiply by Time.deltaTime; halved on entering a
    /// mire trigger, doubled on leaving it, and zeroed in Recycle.
    /// </summary>
    protected float moveSpeedX_;
    protected float moveSpeedY_;
    /// <summary>
    /// True from the start of a jump until landing; it blocks a second jump, keeps the run
    /// animation and the yanchen child from starting while airborne, and is reported as isJump in
    /// move messages.
    /// </summary>
    protected bool jumpState_;
    /// <summary>
    /// Set for attackTime_ seconds after an attack starts; CanMotion returns false while it is set.
    /// </summary>
    protected bool isAttack_;
    /// <summary>
    /// True when the current skill's table offset is non-zero, so AttackMove slides the body each
    /// frame of the attack; any hit clears it.
    /// </summary>
    protected bool canAttackMove_;
    /// <summary>
    /// Invoked once when the attack countdown ends; a new Attack replaces whatever callback is
    /// stored.
    /// </summary>
    private System.Action attackCallBack_;
    public bool beHit_;
    protected Transform beAttackNode_;
    /// <summary>
    /// Seconds since the latest hit, reset to 0 by each hit; it times the stun, every phase of the
    /// hit flight and the fall-down duration.
    /// </summary>
    protected float beHitTimer_;
    private bool hitRicochet_;
    /// <summary>
    /// Vertical speed of the visual child during hit flight: it falls while rising, grows while
    /// falling, and is reset to Common.be_hit_fly_speedY at each landing.
    /// </summary>
    private float flySpeedY_;
    /// <summary>
    /// Horizontal direction of the knockback; it is the hit's direction, while Derect is turned to
    /// face the opposite way.
    /// </summary>
    private Derection flyDerec_;
    /// <summary>
    /// jumpUp_ and jumpDown_ mark the rising and falling phases of a jump; at most one is true at a
    /// time.
    /// </summary>
    private bool jumpUp_;
    private bool jumpDown_;
    private Transform shardowTrans_;
    /// <summary>
    /// Resting scale of the shardow child, copied in Awake so the jump can tween to half of it and
    /// back.
    /// </summary>
    private Vector3 shardowScale_;
    private Transform yanchenTrans_;
    /// <summary>
    /// Time spent in the current jump phase; it restarts at 0 when the rising phase turns into the
    /// falling one.
    /// </summary>
    private float timer_;
    /// <summary>
    /// A fallen, awake enemy found by OnTriggerStay2D that HanUpEnemy can pick up; any trigger exit
    /// clears it.
    /// </summary>
    protected BaseObject canHandupObj_;
    private BaseObject hanupObj_;
    protected Transform handupObjNode_;
    protected bool isHandUpEnemy_;
    private bool isRide_;
    /// <summary>
    /// Set and cleared together with isRide_ in every path here, so mount_ is non-null exactly
    /// while riding.
    /// </summary>
    protected Mount mount_;
    /// <summary>
    /// Set while inside a ladder trigger; horizontal moves then also call MoveUp or MoveDown so the
    /// body climbs along the ladder.
    /// </summary>
    private bool isInLadderLeft_;
    private bool isInLadderRight_;
    /// <summary>
    /// Length in seconds of the rising phase and of the shadow tweens; DieFlick also uses it as the
    /// interval between its blink steps.
    /// </summary>
    private const float jumpTime_ = 0.3f;
    private Transform questionNode_;
    public long hp_ = 100;
    /// <summary>
    /// Current jump speed, reset to Common.jump_speed by InitObj, by landing and by mounting.
    /// </summary>
    private float jumpSpeed_ = 1000;//跳起的力度
    /// <summary>
    /// Countdown for the running attack, overwritten by the attack clip's length in SetAttackTime.
    /// </summary>
    protected float attackTime_ = 1f;
    private float flySpeedX_ = 450f;
    /// <summary>
    /// Landing times of the first and second flight arcs; 1000 keeps the bounce branches inactive
    /// until a landing stores the real beHitTimer_ value.
    /// </summary>
    private float firstUpTime_ = 1000f;
    private float secondUpTime_ = 1000f;
    protected bool canMotion_ = true;//能否行走，移动
    /// <summary>
    /// Active buff ids; duplicates are allowed, since each AddBuff appends one entry and its timer
    /// removes one.
    /// </summary>
    private List<int> buffList_ = new List<int>();
    private List<ObjectMoveMsg> moveMsgList_ = new List<ObjectMoveMsg>();
    /// <summary>
    /// Stone colliders that blocked movement in each direction; a direction stays blocked until its
    /// list is empty again.
    /// </summary>
    private List<Collider2D> rightColl_ = new List<Collider2D>();
    private List<Collider2D> leftColl_ = new List<Collider2D>();
    private List<Collider2D> upColl_ = new List<Collider2D>();
    private List<Collider2D> downColl_ = new List<Collider2D>();

    public bool IsAttack { get { return isAttack_; } }
    public Transform BeAttackNode { get { return beAttackNode_; } }
    public bool JumpState { get { return jumpState_; } }
    public bool IsJumpDown { get { return jumpDown_; } }
    public Transform HandupObjNode { get { return handupObjNode_; } }
    public BaseObject HandupObj { get { return hanupObj_; } set { hanupObj_ = value; } }
    public bool IsRide { get { return isRide_; } }
    public Mount Cmount { get { return mount_; } }

    /// <summary>
    /// Needs a hierarchy with the visual body as child 0 and a direct child named shardow, whose
    /// scale is read at once; the yanchen child and the named nodes under child 0 may be absent and
    /// are null-checked where used.
    /// </summary>
    private void Awake()
    {
        anim_ = transform.GetChild(0).GetComponent<Animator>();
        handupObjNode_ = transform.GetChild(0).Find("handupObjNode");
        beAttackNode_ = transform.GetChild(0).Find("beAttackNode");
        questionNode_ = transform.GetChild(0).Find("questionNode");
        //影子初始化
        shardowTrans_ = transform.Find("shardow");
        yanchenTrans_ = transform.Find("yanchen");
        shardowScale_ = new Vector3(shardowTrans_.localScale.x, shardowTrans_.localScale.y, shardowTrans_.localScale.z);
    }

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Every character registers for every object's messages, so each handler has to check the
    /// message's object id itself.
    /// </summary>
    public override void RegistEvent()
    {
        base.RegistEvent();
        //同步相关
        EventManager.Regist<ObjectMoveMsg>("OjectMove", OnObjectMove);
        EventManager.Regist<long, Derection>("OjectDerect", OnReceiveObjectDerection);
        EventManager.Regist<long, bool, Vector3>("OjectIdle", OnObjectIdle);
        EventManager.Regist<ObjectAttackMsg>("ObjectAttak", OnObjectAttack);
        EventManager.Regist<long, long>("ObjectHandUpEnemy", OnObjectHandUpEnemy);
        EventManager.Regist<long, bool>("ObjectStartJump", OnObjectStartJump);
        EventManager.Regist<long, bool>("ObjectDie", OnObjectDie);
        EventManager.Regist<long, long>("ObjectRideMount", OnObjectRideMount);
        EventManager.Regist<ObjectBeHitMsg>("ObjectBeHit", OnObjectBeHit);
        EventManager.Regist<long>("PlayerLeaveRoom", OnObjectLeave);
    }

    /// <summary>
    /// The names, generic types and delegates must match RegistEvent exactly, or the handler stays
    /// registered.
    /// </summary>
    public override void UnRegistEvent()
    {
        base.UnRegistEvent();
        EventManager.UnRegist<ObjectMoveMsg>("OjectMove", OnObjectMove);
        EventManager.UnRegist<long, Derection>("OjectDerect", OnReceiveObjectDerection);
        EventManager.UnRegist<long, bool, Vector3>("OjectIdle", OnObjectIdle);
        EventManager.UnRegist<ObjectAttackMsg>("ObjectAttak", OnObjectAttack);
        EventManager.UnRegist<long, long>("ObjectHandUpEnemy", OnObjectHandUpEnemy);
        EventManager.UnRegist<long, bool>("ObjectStartJump", OnObjectStartJump);
        EventManager.UnRegist<long, bool>("ObjectDie", OnObjectDie);
        EventManager.UnRegist<long, long>("ObjectRideMount", OnObjectRideMount);
        EventManager.UnRegist<ObjectBeHitMsg>("ObjectBeHit", OnObjectBeHit);
        EventManager.UnRegist<long>("PlayerLeaveRoom", OnObjectLeave);
    }

    public override void InitObj(BaseObjModel model)
    {
        base.InitObj(model);
        // Puts the visual child back on the ground, since a pooled object may have been recycled
        // while raised.
        transform.GetChild(0).localPosition = Vector3.zero;
        hp_ = model.hp;
        jumpSpeed_ = Common.jump_speed;
        yanchenTrans_?.gameObject.SetActive(false);
    }

    protected override void UpdateObj()
    {
        // Only non-player objects clear their move flags at the start of each frame, so a flag
        // shows a move made in this frame; a ridden mount is cleared through its rider.
        if (objType_ != ObjectType.player)
        {
            if (ObjType != ObjectType.mount)
            {
                ResetMoveState();
            }
            if (isRide_)
            {
                mount_.ResetMoveState();
            }
        }
        // The order is fixed: attack, stun and flight, fall-down, jump, then the base update.
        CheckAttack();
        CheckBeHit();
        CheckFallDown();
        OnJumpListener();
        base.UpdateObj();
    }

    protected override void LateUpdateObj()
    {
        base.LateUpdateObj();
        // Runs in LateUpdate, after every object's Update, so the rider follows the mount's final
        // position for the frame.
        CheckIsRide();
    }

    protected override void FixedUpdateObj()
    {
    }

    /// <summary>
    /// OnTriggerEnter2D reads these flags to decide which direction a touched stone blocks.
    /// </summary>
    public void ResetMoveState()
    {
        isMoveUp_ = false;
        isMoveDown_ = false;
        isMoveLeft_ = false;
        isMoveRight_ = false;
    }

    /// <summary>
    /// 攻击监听
    /// </summary>
    private void CheckAttack()
    {
        if (isAttack_)
        {
            attackTime_ -= Time.deltaTime;
            // Counts down the clip length set by SetAttackTime; the flag is cleared before the
            // callback runs, so the callback can start another attack without CanMotion refusing
            // it.
            if (attackTime_ <= 0)
            {
                isAttack_ = false;
                if (questionNode_ != null)
                {
                    questionNode_.gameObject.SetActive(false);
                }
                attackCallBack_?.Invoke();
            }
            // The slide also runs in the frame the attack ends.
            if (canAttackMove_)
            {
                AttackMove();
            }
        }
    }

    /// <summary>
    /// 被攻击监听
    /// </summary>
    private void CheckBeHit()
    {
        if (beHit_)
        {
            beHitTimer_ += Time.deltaTime;
            // Flight and bounce keep beHit_ set until CheckSecondUp lands the body, so the stun
            // timeout below only ends plain hits.
            if (hitFly_)
            {
                HitFly();
                return;
            }
            if (hitRicochet_)
            {
                HitReicochet();
                return;
            }
            if (beHitTimer_ >= Common.be_attack_timer)
            {
                // beHit_ has to be cleared before Idle, because Idle returns early while CanMotion
                // is false and a hit blocks motion for characters other than boss monsters.
                beHit_ = false;
                Idle();
            }
        }
    }

    /// <summary>
    /// 倒地监听
    /// </summary>
    private void CheckFallDown()
    {
        if (IsFallDown)
        {
            // Shares beHitTimer_ with the hit states; CheckSecondUp resets it to 0 when the
            // knockdown begins, so the fall-down time counts from landing.
            beHitTimer_ += Time.deltaTime;
            FallDown();
        }
    }

    /// <summary>
    /// 骑着坐骑时，人的位置监听
    /// </summary>
    private void CheckIsRide()
    {
        if (isRide_)
        {
            // The rider copies the mount's facing, sits at the mount's root position with its z
            // reduced by half of Common.sceneObj_zDeepth_offset, and moves its visual child to the
            // mount's SitNode in x and y while keeping its own z.
            Derect = mount_.Derect;
            transform.localPosition = new Vector3(mount_.transform.localPosition.x, mount_.transform.localPosition.y, mount_.transform.localPosition.z - Common.sceneObj_zDeepth_offset / 2f);
            transform.GetChild(0).position = new Vector3(mount_.SitNode.position.x, mount_.SitNode.position.y, transform.GetChild(0).position.z);
        }
    }
    /// <summary>
    /// 跳跃监听
    /// </summary>
    public void OnJumpListener()
    {
        if (jumpUp_)
        {
            timer_ += Time.deltaTime;
            // Each rising frame multiplies the speed by (1 - dt/0.3); at 60 fps that is about
            // 0.944 per frame, so after 18 frames the speed is near 0.36 of its start, which gives
            // a decelerating arc.
            jumpSpeed_ -= jumpSpeed_ * Time.deltaTime / jumpTime_;//由快到慢的过程
            JumpUp();
            if (timer_ >= jumpTime_)
            {
                jumpUp_ = false;
                jumpDown_ = true;
                timer_ = 0;
                // The shadow tween back to full size starts as the fall begins and takes the same
                // 0.3 s.
                shardowTrans_.DOScale(shardowScale_, jumpTime_);//影子还原
            }
        }
        if (jumpDown_)//技能打完后下落
        {
            timer_ += Time.deltaTime;
            // Falling speeds up by (1 + dt/0.3) per frame and ends only when the child reaches y
            // 0, so the fall has no fixed length.
            jumpSpeed_ += jumpSpeed_ * Time.deltaTime / jumpTime_;//由慢到快的过程
            JumpDown();
            // Landing snaps the child to exactly 0 and restores the speed and the shadow scale
            // directly, in case the shadow tween has not finished.
            if (transform.GetChild(0).localPosition.y <= 0)
            {
                jumpDown_ = false;
                jumpState_ = false;
                jumpSpeed_ = Common.jump_speed;
                timer_ = 0;
                shardowTrans_.localScale = new Vector3(shardowScale_.x, shardowScale_.y, shardowScale_.z);//防止跳起的时候被攻击中断
                transform.GetChild(0).localPosition = Vector3.zero;//重置人物位置
            }
        }
    }
    /// <summary>
    /// 闲置状态
    /// </summary>
    public virtual void Idle()
    {
        // While riding, the mount idles instead and the rider's own pose is left unchanged.
        if (!CanMotion()) return;
        if (isRide_)
        {
            mount_.Idle();
            return;
        }
        SendIdle();
        yanchenTrans_?.gameObject.SetActive(false);
        // A carrying character uses the handUp state with layer 1 set to 0, which is the standing
        // pose rather than the walking overlay.
        if (isHandUpEnemy_)
        {
            AnimationManager.Instance.SetState(anim_, AnimateState.handUp);
            anim_.SetLayerWeight(1, 0);
        }
        else
        {
            AnimationManager.Instance.SetState(anim_, AnimateState.idle);//反复调用不会多次执行whole.play
        }
    }
    /// <summary>
    /// 跳跃
    /// </summary>
    public void Jump()
    {
        // Checks, in order: general motion, carrying, whether the current map allows jumping, and
        // whether a jump is already running.
        if (!CanMotion()) return;
        if (isHandUpEnemy_) return;
        if (!Battle.instance.CurMap.CanJump) return;
        if (jumpState_) return;
        // The start is sent before dismounting so the message still carries isRide_ true and
        // receivers dismount as well.
        SendStartJump();
        if (isRide_)
        {
            RelieveRideMount();
        }
        jumpState_ = true;//防止跳起时撞墙
        timer_ = 0;
        jumpUp_ = true;
        jumpDown_ = false;
        shardowTrans_.DOScale(shardowScale_ / 2, jumpTime_);//影子变小
        yanchenTrans_?.gameObject.SetActive(false);//有跳跃动作，位移，所以关闭烟尘
        AnimationManager.Instance.SetState(anim_, AnimateState.jump);
    }
    /// <summary>
    /// 跳起时Y轴的变化
    /// </summary>
    public void JumpUp()
    {
        // Moves only the visual child, so the ground position, the map limits and the stone checks
        // ignore jump height.
        transform.GetChild(0).Translate(Vector3.up * Time.deltaTime * jumpSpeed_);
    }
    /// <summary>
    /// 跳落时Y轴的变化
    /// </summary>
    public void JumpDown()
    {
        transform.GetChild(0).Translate(Vector3.down * Time.deltaTime * jumpSpeed_);
    }
    /// <summary>
    /// 上走
    /// </summary>
    public void MoveUp(bool isRun2 = false)
    {
        if (!CanMotion()) return;
        if (isRide_)
        {
            mount_.MoveUp();
            return;
        }
        // The animation and the network message come before the limit and stone checks, so a
        // blocked character still plays the run animation and reports a move; SendMove gives it a
        // distance of 0.
        float speed = moveSpeedY_;
        if (isHandUpEnemy_)
        {
            //手持物品状态速度变慢，
            anim_.SetLayerWeight(1, 1);
            // Carrying divides vertical speed by 4 and horizontal speed by 3; for example a
            // moveSpeedY_ of 200 becomes 50 per second.
            speed /= 4;
        }
        else if (!jumpState_)//跳起不切换姿势
        {
            AnimationManager.Instance.SetState(anim_, isRun2 ? AnimateState.run2 : AnimateState.run);
        }
        if (!jumpState_)
        {
            yanchenTrans_?.gameObject.SetActive(true);
        }
        SendMove(speed, Derection.up, isRun2);
        // recTrans_ is the position tested against the map limits, the same one SendMove measures.
        if (recTrans_.localPosition.y >= Battle.instance.CurMap.GetUpLimit()) return;//到达上边界
        if (!canMoveUp_) return;//有碰撞体阻碍
        // The flag is set only when the body really moves, so a stone touched afterwards is
        // recorded as blocking this direction.
        isMoveUp_ = true;
        transform.Translate(Vector3.up * Time.deltaTime * speed);
    }
    /// <summary>
    /// 下走
    /// </summary>
    public void MoveDown(bool isRun2 = false)
    {
        if (!CanMotion()) return;
        if (isRide_)
        {
            mount_.MoveDown();
            return;
        }
        float speed = moveSpeedY_;
        if (isHandUpEnemy_)
        {
            anim_.SetLayerWeight(1, 1);
            speed /= 4;
        }
        else if (!jumpState_)
        {
            AnimationManager.Instance.SetState(anim_, isRun2 ? AnimateState.run2 : AnimateState.run);
        }
        if (!jumpState_)
        {
            yanchenTrans_?.gameObject.SetActive(true);
        }
        SendMove(speed, Derection.down, isRun2);
        if (recTrans_.localPosition.y <= Battle.instance.CurMap.GetDownLimit()) return;
        if (!canMoveDown_) return;
        isMoveDown_ = true;
        transform.Translate(Vector3.down * Time.deltaTime * speed);
    }
    /// <summary>
    /// 左走
    /// </summary>
    public void MoveLeft(bool isChangeDerect = true, bool isRun2 = false)
    {
        if (!CanMotion()) return;
        if (isRide_)
        {
            // The mount receives the turning choice; isRun2 is not passed on.
            mount_.MoveLeft(isChangeDerect);
            return;
        }
        // With isChangeDerect false the character moves left while still facing its current way.
        if (isChangeDerect)
        {
            Derect = Derection.left;
        }
        float speed = moveSpeedX_;
        if (isHandUpEnemy_)
        {
            anim_.SetLayerWeight(1, 1);
            speed /= 3;
        }
        else if (!jumpState_)
        {
            AnimationManager.Instance.SetState(anim_, isRun2 ? AnimateState.run2 : AnimateState.run);
        }
        if (!jumpState_)
        {
            yanchenTrans_?.gameObject.SetActive(true);
        }
        SendMove(speed, Derection.left, isRun2, isChangeDerect);
        if (recTrans_.localPosition.x <= Battle.instance.CurMap.GetLeftLimit(Battle.instance.roomId)) return;
        if (!canMoveLeft_) return;
        isMoveLeft_ = true;
        // On a left ladder, walking left also climbs up and walking right goes down; a right
        // ladder reverses this. Each call is a full MoveUp or MoveDown with its own message and
        // limit checks.
        if (isInLadderLeft_)
        {
            MoveUp();
        }
        if (isInLadderRight_)
        {
            MoveDown();
        }
        transform.Translate(Vector3.left * Time.deltaTime * speed);
    }
    /// <summary>
    /// 右走
    /// </summary>
    public void MoveRight(bool isChangeDerect = true, bool isRun2 = false)
    {
        if (!CanMotion()) return;
        if (isRide_)
        {
            mount_.MoveRight(isChangeDerect);
            return;
        }
        if (isChangeDerect)
        {
            Derect = Derection.right;
        }
        float speed = moveSpeedX_;
        if (isHandUpEnemy_)
        {
            anim_.SetLayerWeight(1, 1);
            speed /= 3;
        }
        else if (!jumpState_)
        {
            AnimationManager.Instance.SetState(anim_, isRun2 ? AnimateState.run2 : AnimateState.run);
        }
        if (!jumpState_)
        {
            yanchenTrans_?.gameObject.SetActive(true);
        }
        SendMove(speed, Derection.right, isRun2, isChangeDerect);
        if (recTrans_.localPosition.x >= Battle.instance.CurMap.GetRightLimit(Battle.instance.roomId)) return;
        if (!canMoveRight_) return;
        isMoveRight_ = true;
        if (isInLadderLeft_)
        {
            MoveDown();
        }
        if (isInLadderRight_)
        {
            MoveUp();
        }
        transform.Translate(Vector3.right * Time.deltaTime * speed);
    }
    /// <summary>
    /// 手持同步
    /// </summary>
    protected void HanUpEnemy()
    {
        // canHandupObj_ must have been set by OnTriggerStay2D before this is called; it is sent
        // while still the candidate, and then becomes the held object.
        if (!CanMotion()) return;
        if (isRide_) return;
        if (canHandupObj_.IsBeHandUp) return;
        SendHandUpEnemy();
        canHandupObj_.BeHandUp(this);
        hanupObj_ = canHandupObj_;
        isHandUpEnemy_ = true;
        AnimationManager.Instance.SetState(anim_, AnimateState.handUp);
    }

    /// <summary>
    /// 攻击
    /// </summary>
    public virtual void Attack(long skillId, System.Action callBack = null)
    {
        if (!CanMotion()) return;
        // A rider whose mount has an attack_skill lets the mount attack instead; otherwise the
        // rider attacks with its own riding skill from the tables.
        if (isRide_)
        {
            if (mount_.Item.attack_skill != null)
            {
                mount_.Attack();
                return;
            }
            else
            {
                skillId = GetRideAttackSkill();
            }
        }
        yanchenTrans_?.gameObject.SetActive(false);
        attackCallBack_ = callBack;
        // A question id of 0 means no question; SetQuestion then hides the node.
        long questionId = Tools.GetQuestionId(skillId);
        SendAttack(skillId, questionId);
        // Attacking clears this character's carrying flag and overlay layer.
        if (isHandUpEnemy_)
        {
            isHandUpEnemy_ = false;
            anim_.SetLayerWeight(1, 0);
        }
        isAttack_ = true;
        AnimationManager.Instance.SetState(anim_, AnimateState.attack, skillId);
        // 播放攻击音效
        string sound = DataManager.Instance.GetModelItemByID(Data.modelId).attack_sound;
        SoundManager.Instance.Play3DSound(sound, 1, transform.localPosition, this);
        SetQuestion(questionId);
        // The attack lasts as long as the Animator clip for the skill, so isAttack_ clears when
        // that clip ends.
        SetAttackTime(skillId);
        SetCanAttackMove(skillId);
        DealSkillBuff(skillId);
        // Other listeners are told of the skill, its question id and the user; the received-attack
        // path sends the same event.
        EventManager.Send<long, long, Charater>("useSkill", skillId, questionId, this);
    }

    /// <summary>
    /// 获取攻击的技能
    /// </summary>
    /// <returns></returns>
    private long GetRideAttackSkill()
    {
        //主角：技能和怪物的一样
        if (objType_ == ObjectType.monster)
        {
            // The monster table holds this skill as text; long.Parse throws a FormatException if
            // it is not a whole number.
            return long.Parse(DataManager.Instance.GetMonsterItemByID(Data.Id).ride_attack_skill);
        }
        else
        {
            return DataManager.Instance.GetRoleItemByID(Data.Id).skill_ride_attack;
        }
    }

    private void SetAttackTime(long skillId)
    {
        string name = AnimationManager.Instance.GetAnimationName(skillId);
        attackTime_ = AnimationManager.Instance.GetAnimatorLength(anim_, name);
    }

    /// <summary>
    /// 是否播放攻击动作的时候也移动
    /// </summary>
    /// <param name="item"></param>
    private void SetCanAttackMove(long skillId)
    {
        skillItem item = DataManager.Instance.GetSkillItemByID(skillId);
        // Any non-zero offset turns on the slide; its value does not set the distance, which comes
        // from moveSpeedX_ in AttackMove.
        canAttackMove_ = item.offset == 0 ? false : true;
    }

    private void AttackMove()
    {
        //根据方向判断是否可以位移
        if (Derect == Derection.right)
        {
            // Uses the full moveSpeedX_ and the same limits and stone flags as MoveRight and
            // MoveLeft; any facing other than right slides left.
            if (recTrans_.localPosition.x >= Battle.instance.CurMap.GetRightLimit(Battle.instance.roomId)) return;
            if (!canMoveRight_) return;
            isMoveRight_ = true;
            transform.Translate(Vector3.right * Time.deltaTime * moveSpeedX_);
        }
        else
        {
            if (recTrans_.localPosition.x <= Battle.instance.CurMap.GetLeftLimit(Battle.instance.roomId)) return;
            if (!canMoveLeft_) return;
            isMoveLeft_ = true;
            transform.Translate(Vector3.left * Time.deltaTime * moveSpeedX_);
        }
    }

    /// <summary>
    /// 设置战斗模式头顶上的问号
    /// </summary>
    private void SetQuestion(long questionId)
    {
        // A non-zero question id shows the node after a 0.43 s timer, with a sprite loaded from
        // Resources under Art/Question/Question/ plus the question's pic; CheckAttack hides it
        // when the attack ends.
        if (questionNode_ == null) return;
        if (questionId == 0)
        {
            questionNode_.gameObject.SetActive(false);
        }
        else
        {
            MonoSingleton<TimerManager>.Instance.SetTimeOut(0.43f, () => {
                questionNode_.gameObject.SetActive(true);
                questionNode_.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load("Art/Question/Question/" + DataManager.Instance.GetQuestionsItemByID(questionId).pic, typeof(Sprite)) as Sprite;
            });
        }
    }

    private void DealSkillBuff(long skillId)
    {
        skillItem item = DataManager.Instance.GetSkillItemByID(skillId);
        // A buff id of 0 or less means the skill grants none.
        if (item.buff <= 0) return;
        AddBuff(item.buff, item.buff_time);
    }

    private void AddBuff(int buff, float time)
    {
        // List.Remove drops only one matching entry, so two stacked protect buffs keep protection
        // until both timers fire; entries whose timer fires while the object sleeps stay until
        // Recycle clears the list.
        buffList_.Add(buff);
        MonoSingleton<TimerManager>.Instance.SetTimeOut(time, () => {
            if (!isSleep_)
            {
                buffList_.Remove(buff);
            }
        });
    }

    /// <summary>
    /// 被攻击
    /// </summary>
    /// <param name="hp"></param>反弹伤害
    /// <param name="buttleEffect"></param>
    /// <param name="derec"></param>
    public override void BeHit(int damage, int buttleEffect, Derection derec, Vector3 hitPos)
    {
        //灵体状态的怪不能被攻击
        if (isSleep_) return;
        //保护buff中，不会受攻击
        if (CheckProtect()) return;
        // The hit is sent before any state changes, so the message carries this object's state
        // before the hit (carried, fallen, carrying, flying, riding) and receivers can repeat the
        // same branches.
        if (damage > 0)
        {
            Tools.CreateEffect(2, hitPos);
        }
        SendBeHit(damage, buttleEffect, derec);
        if (IsBeHandUp)
        {
            // A carried object is always thrown into flight, and its holder is released.
            buttleEffect = (int)BulletEffect.hit_fly;
            IsBeHandUp = false;
            isFollow_ = false;
            beHandUpObj_.RelieveHandupObj();
            beHandUpObj_ = null;
        }
        if (isHandUpEnemy_)
        {
            RelieveHandupObj();
            hanupObj_.RelieveBeHandup();
        }
        // A rider is knocked off its mount and always thrown into flight.
        if (isRide_)
        {
            RelieveRideMount();
            buttleEffect = (int)BulletEffect.hit_fly;
        }
        // An object already down or in flight keeps its current pose instead of starting the hit
        // animation.
        if (!IsFallDown && !hitFly_ && !hitRicochet_)
        {
            AnimationManager.Instance.SetState(anim_, AnimateState.beHit, buttleEffect);
        }
        if (buttleEffect == (int)BulletEffect.change_body && objType_ == ObjectType.player)
        {
            (this as Player).ChangeBody();
        }
        beHit_ = true;
        beHitTimer_ = 0;
        canAttackMove_ = false;
        // At most one of hitFly_ and hitRicochet_ is true; a ricochet sets firstUpTime_ to 0, so
        // CheckFirstUp acts from the first frame and the ricochet starts at the first bounce,
        // skipping CheckFly's opening arc.
        hitFly_ = buttleEffect == (int)BulletEffect.hit_fly ? true : false;
        hitRicochet_ = buttleEffect == (int)BulletEffect.hit_ricochet ? true : false;
        firstUpTime_ = hitRicochet_ ? 0 : 1000;
        flySpeedY_ = Common.be_hit_fly_speedY;
        IsFallDown = buttleEffect == (int)BulletEffect.fall_down ? true : false;
        flyDerec_ = derec;
        // Only states that fly keep the visual child raised; every other hit puts it on the
        // ground.
        if (!hitFly_ && !hitRicochet_)
        {
            transform.GetChild(0).localPosition = Vector3.zero;
        }
        // Except for the none effect, the character turns to face the attack: a hit moving right
        // makes it face left.
        if (buttleEffect != (int)BulletEffect.none)//不是硬直
        {
            Derect = derec == Derection.right ? Derection.left : Derection.right;
        }
        HpDown(damage);
        // Ending the attack here means CheckAttack never reaches its timeout, so the stored
        // callback is not invoked.
        isAttack_ = false;
        EventManager.Send<BaseObject, long>("objBeHit", this, damage);
        if (damage > 0)
        {
            CreateBeHitEffect();
            string sound = DataManager.Instance.GetModelItemByID(Data.modelId).behit_sound;
            SoundManager.Instance.Play3DSound(sound, 1, transform.localPosition, this);
        }
        // A character thrown into flight does not die here; CheckSecondUp calls Die(true) when it
        // lands at 0 hp.
        if (hp_ <= 0 && !hitFly_ && !hitRicochet_)//无法被击飞的角色 / 只是游戏性设定，方便收回/会因为演出被覆盖
        {
            Die();
        }
        base.BeHit(damage, buttleEffect, derec, hitPos);
    }

    /// <summary>
    /// 检测是否处于保护状态下
    /// </summary>
    /// <returns></returns>
    private bool CheckProtect()
    {
        // Returns true if any entry is the protect buff.
        for (int i = 0; i < buffList_.Count; i++)
        {
            //有保护buff
            if (buffList_[i] == (int)BuffType.protect)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// 创建被击中的特效
    /// </summary>
    private void CreateBeHitEffect()
    {
        // Players read their effect from the role table and monsters from the monster table; other
        // types keep 0, which shows nothing.
        long effectId = 0;
        if (ObjType == ObjectType.player)
        {
            effectId = DataManager.Instance.GetRoleItemByID(Data.Id).be_attack_effect;
        }
        if (ObjType == ObjectType.monster)
        {
            effectId = DataManager.Instance.GetMonsterItemByID(Data.Id).be_attack_effect;
        }
        if (effectId == 0) return;
        Tools.CreateEffect(effectId, transform.position, this);
    }
    /// <summary>
    /// 扣血
    /// </summary>
    private void HpDown(int damage)
    {
        hp_ -= damage;
        // hp is clamped at 0, but the floating number shows the full damage: 30 hp hit for 50
        // becomes 0 and displays -50.
        if (hp_ < 0)
        {
            hp_ = 0;
        }
        Vector3 pos = recTrans_.position;
        if (beAttackNode_ != null)
        {
            pos = beAttackNode_.position;
        }
        if (damage > 0)
        {
            Battle.instance.CreateHpDown(-damage, pos);
        }
    }

    private void AddHp(long itemId)
    {
        mapElementItem item = DataManager.Instance.GetMapElementItemByID(itemId);
        // Healing is capped at the role's max hp (Data.hp is the hp carried into this map). Example:
        // hp 80, max 100, item adds 50, so addHp = 20 and hp becomes 100.
        long maxHp = DataManager.Instance.GetRoleItemByID(Data.Id).hp;
        long addHp = hp_ + item.add_num > maxHp ? maxHp - hp_ : item.add_num;
        hp_ += addHp;
        // The same number display used for damage receives the positive amount actually healed.
        Battle.instance.CreateHpDown((int)addHp, recTrans_.position);
        EventManager.Send<BaseObject, long>("addHp", this, addHp);
    }
    /// <summary>
    /// 倒地
    /// </summary>
    public void FallDown()
    {
        // A carried object stays down; the fall-down duration comes from the player or the monster
        // setting.
        if (IsBeHandUp) return;
        float timer = (objType_ == ObjectType.player) ? Common.be_attack_falldown_timer_player : Common.be_attack_falldown_timer_monster;
        if (beHitTimer_ >= timer)
        {
            // Both flags are cleared before Idle because CanMotion, which Idle checks first,
            // returns false while IsFallDown is set.
            beHit_ = false;
            IsFallDown = false;
            Idle();//idle会把怪置为IsFallDown = false和beHit=false，会导致后边拿不到攻击目标
            if (ObjType == ObjectType.monster)
            {
                (this as Monster).SetWalkState();
            }
        }
    }
    /// <summary>
    /// 被击飞
    /// </summary>
    public void HitFly()
    {
        // CheckFly runs the opening arc, then HitReicochet runs the two bounces and the horizontal
        // push.
        CheckFly();
        HitReicochet();
    }

    private void HitReicochet()
    {
        // All three vertical phases are checked each frame but act only inside their own time
        // windows; for hit_fly the order is: rise for be_hit_fly_time/2, fall to ground, rise for
        // be_hit_firstup_time/2, fall, rise for be_hit_secondup_time/2, fall, and then knockdown.
        CheckFirstUp();
        CheckSecondUp();
        if (flyDerec_ == Derection.right)
        {
            // The horizontal push runs at flySpeedX_ (450 per second) in flyDerec_ each frame
            // until a map limit or a stone blocks it.
            if (recTrans_.localPosition.x >= Battle.instance.CurMap.GetRightLimit(Battle.instance.roomId)) return;
            if (!canMoveRight_) return;
            isMoveRight_ = true;
            transform.Translate(Vector3.right * Time.deltaTime * flySpeedX_);
        }
        else
        {
            if (recTrans_.localPosition.x <= Battle.instance.CurMap.GetLeftLimit(Battle.instance.roomId)) return;
            if (!canMoveLeft_) return;
            isMoveLeft_ = true;
            transform.Translate(Vector3.left * Time.deltaTime * flySpeedX_);
        }
    }
    /// <summary>
    /// 被撞击Y轴的变化
    /// </summary>
    private void CheckFly()
    {
        if (beHitTimer_ < Common.be_hit_fly_time / 2f)
        {
            transform.GetChild(0).Translate(Vector3.up * Time.deltaTime * flySpeedY_);
            // Speed drops linearly to about 0 at the top: with a speed of 1000 and a fly time of 1
            // s, it falls by 2000 per second, reaches 0 after 0.5 s, and the peak is about 250
            // units high.
            flySpeedY_ -= (Time.deltaTime / (Common.be_hit_fly_time / 2f)) * Common.be_hit_fly_speedY;
        }
        else if (beHitTimer_ < firstUpTime_)
        {
            transform.GetChild(0).Translate(Vector3.down * Time.deltaTime * flySpeedY_);
            flySpeedY_ += (Time.deltaTime / (Common.be_hit_fly_time / 2f)) * Common.be_hit_fly_speedY;
            if (transform.GetChild(0).localPosition.y <= 0)
            {
                // Recording the landing time opens CheckFirstUp's window; the speed is refilled
                // for the bounce.
                firstUpTime_ = beHitTimer_;
                flySpeedY_ = Common.be_hit_fly_speedY;
                AnimationManager.Instance.SetState(anim_, AnimateState.firstUp);
                transform.GetChild(0).localPosition = Vector3.zero;
                SoundManager.Instance.Play3DSound(Common.fall_down_sound, 1, transform.localPosition);
            }
        }
    }

    private void CheckFirstUp()
    {
        // Until a landing sets firstUpTime_, its value of 1000 leaves both branches inactive.
        if (beHitTimer_ >= firstUpTime_ && beHitTimer_ < firstUpTime_ + Common.be_hit_firstup_time / 2f)
        {
            transform.GetChild(0).Translate(Vector3.up * Time.deltaTime * flySpeedY_);
            flySpeedY_ -= (Time.deltaTime / (Common.be_hit_firstup_time / 2f)) * Common.be_hit_fly_speedY;
        }
        else if (beHitTimer_ < secondUpTime_ && beHitTimer_ >= firstUpTime_)
        {
            transform.GetChild(0).Translate(Vector3.down * Time.deltaTime * flySpeedY_);
            flySpeedY_ += (Time.deltaTime / (Common.be_hit_firstup_time / 2f)) * Common.be_hit_fly_speedY;
            if (transform.GetChild(0).localPosition.y <= 0)
            {
                // Storing this landing time ends this fall branch and starts CheckSecondUp's
                // rising window.
                secondUpTime_ = beHitTimer_;
                flySpeedY_ = Common.be_hit_fly_speedY;
                AnimationManager.Instance.SetState(anim_, AnimateState.secondUp);
                transform.GetChild(0).localPosition = Vector3.zero;
                SoundManager.Instance.Play3DSound(Common.fall_down_sound, 1, transform.localPosition);
            }
        }
    }

    private void CheckSecondUp()
    {
        // Before secondUpTime_ is set, beHitTimer_ is below 1000, so neither branch runs.
        if (beHitTimer_ >= secondUpTime_ && beHitTimer_ < secondUpTime_ + Common.be_hit_secondup_time / 2f)
        {
            transform.GetChild(0).Translate(Vector3.up * Time.deltaTime * flySpeedY_);
            flySpeedY_ -= (Time.deltaTime / (Common.be_hit_secondup_time / 2f)) * Common.be_hit_fly_speedY;
        }
        else if (beHitTimer_ >= secondUpTime_)
        {
            transform.GetChild(0).Translate(Vector3.down * Time.deltaTime * flySpeedY_);
            flySpeedY_ += (Time.deltaTime / (Common.be_hit_secondup_time / 2f)) * Common.be_hit_fly_speedY;
            if (transform.GetChild(0).localPosition.y <= 0)
            {
                // The final landing ends the flight and starts the knockdown with the timer reset
                // to 0, and the flight timestamps return to 1000 for the next hit.
                beHit_ = false;
                beHitTimer_ = 0;
                firstUpTime_ = 1000f;
                secondUpTime_ = 1000f;
                IsFallDown = true;
                hitFly_ = false;
                hitRicochet_ = false;
                transform.GetChild(0).localPosition = Vector3.zero;
                AnimationManager.Instance.SetState(anim_, AnimateState.onTheFloor);
                if (hp_ <= 0)
                {
                    Die(true);
                }
            }
        }
    }

    /// <summary>
    /// 骑上座椅
    /// </summary>
    /// <param name="mount"></param>
    public void RideMount(Mount mount, bool isNeedSend = true)
    {
        // Refuses when already riding or when the mount has a master; isNeedSend false is for
        // callers that must not send the ride.
        if (isRide_ || mount.Master != null) return;
        if (isNeedSend)
        {
            SendRideMount(mount.ObjId);
        }
        // Clears the falling phase and the jump state, since CheckIsRide places the visual child
        // from now on.
        jumpDown_ = false;
        jumpState_ = false;
        jumpSpeed_ = Common.jump_speed;
        timer_ = 0;
        mount_ = mount;
        isRide_ = true;
        mount.SetMaster(this);
        AnimationManager.Instance.SetState(anim_, AnimateState.ride);
    }
    /// <summary>
    /// 脱离座椅
    /// </summary>
    private void RelieveRideMount()
    {
        // mount_ must be non-null; the mount idles while still linked and is then freed for
        // another rider.
        mount_.Idle();
        mount_.SetMaster(null);
        mount_ = null;
        isRide_ = false;
    }
    /// <summary>
    /// 被释放手持物品
    /// </summary>
    public void RelieveHandupObj()
    {
        // Clears only this side; the held object is released by its own RelieveBeHandup, which
        // BeHit calls right after.
        isHandUpEnemy_ = false;
        anim_.SetLayerWeight(1, 0);
    }

    /// <summary>
    /// 死亡
    /// </summary>
    /// <param name="isOnTheFloor"></param>被击即死的时候
    private void Die(bool isOnTheFloor = false)
    {
        // Marks the object as sleeping, so BeHit ignores it and buff timers stop removing entries;
        // isOnTheFloor picks the blink exit used after a knockdown.
        SendDie(isOnTheFloor);
        SoundManager.Instance.Play3DSound(DataManager.Instance.GetModelItemByID(Data.modelId).die_sound, 1, transform.localPosition);
        isSleep_ = true;
        if (isOnTheFloor)
        {
            DieFlick();
        }
        else
        {
            //不是被击即死的时候，死亡动作的播放与dieType有关系
            CheckDieType();
        }
    }

    private void CheckDieType()
    {
        int type = DataManager.Instance.GetModelItemByID(Data.modelId).die_type;
        //0:闪烁小时
        if (type == (int)DieType.die_flick)
        {
            DieFlick();
        }
        //倒地闪烁小时
        if (type == (int)DieType.die_falldown)
        {
            DieFlick();
        }
        //逃跑消失
        if (type == (int)DieType.die_escape)
        {
            DieEscape();
        }
        //飞天消失
        if (type == (int)DieType.die_fly)
        {
            DieFly();
        }
        //向右平移
        if (type == (int)DieType.die_move_right)
        {
            DieMoveRight();
        }
    }

    private void DieFlick()
    {
        AnimationManager.Instance.SetState(anim_, AnimateState.onTheFloor);
        // Steps 0.3 s apart: hidden at 0.3 s, shown at 0.6, hidden at 0.9, shown at 1.2, and
        // removed from battle and recycled at 1.5 s.
        MonoSingleton<TimerManager>.Instance.SetTimeOut(jumpTime_, () =>
                {
                    gameObject.SetActive(false);
                    MonoSingleton<TimerManager>.Instance.SetTimeOut(jumpTime_, () =>
                    {
                        gameObject.SetActive(true);
                        MonoSingleton<TimerManager>.Instance.SetTimeOut(jumpTime_, () =>
                       {
                           gameObject.SetActive(false);
                           MonoSingleton<TimerManager>.Instance.SetTimeOut(jumpTime_, () =>
                           {
                               gameObject.SetActive(true);
                               MonoSingleton<TimerManager>.Instance.SetTimeOut(jumpTime_, () =>
                                {
                                    Battle.instance.OnObjDie(this);
                                    Recycle();
                                });
                           });
                       });
                    });
                }
        );

    }

    private void DieEscape()
    {
        AnimationManager.Instance.SetState(anim_, AnimateState.onTheFloor);
        Derect = Derection.right;
        // Runs to 800 beyond the right limit at 300 units per second: from x 200 with a limit of
        // 1000 the target is 1800, taking 1600 / 300, about 5.3 s.
        float x = Battle.instance.CurMap.GetRightLimit(Battle.instance.roomId) + 800;
        transform.DOMoveX(x, (x - transform.localPosition.x) / 300f).OnComplete(() =>
        {
            Battle.instance.OnObjDie(this);
            Recycle();
        });
    }

    private void DieFly()
    {
        AnimationManager.Instance.SetState(anim_, AnimateState.dieFly);
        shardowTrans_.gameObject.SetActive(false);
        // Rises to world y 700 over 3 s; the shadow is turned back on before recycling so the
        // pooled object has it again.
        transform.DOMoveY(700, 3).OnComplete(() =>
        {
            shardowTrans_.gameObject.SetActive(true);
            Battle.instance.OnObjDie(this);
            Recycle();
        });
    }

    private void DieMoveRight()
    {
        AnimationManager.Instance.SetState(anim_, AnimateState.onTheFloor);
        // The same exit as DieEscape at 500 units per second, without turning to face right.
        float x = Battle.instance.CurMap.GetRightLimit(Battle.instance.roomId) + 800;
        transform.DOMoveX(x, (x - transform.localPosition.x) / 500f).OnComplete(() =>
        {
            Battle.instance.OnObjDie(this);
            Recycle();
        });
    }

    public void ExitBattle()
    {
        // Sleeping stops hits; a ridden mount leaves together with its rider.
        isSleep_ = true;
        if (IsRide)
        {
            mount_.ExitBattle();
        }
        // Walks to local x -500 over 5 s; the completion check and the kill on update both stop a
        // second recycle when something else has already recycled the object.
        Tweener tweener = transform.DOLocalMoveX(-500, 5).SetEase(Ease.Linear).OnComplete(() =>
         {
             //通过boss释放技能引起的人退出的时候可能会导致回收两边,目前情况不好
             if (isRecycled_) return;
             Battle.instance.OnObjDie(this);
             Recycle();
         });
        tweener.OnUpdate(() =>
        {
            if (isRecycled_)
            {
                tweener.Kill();
            }
        });
    }


    /// <summary>
    /// 碰撞到碰撞体后停下
    /// </summary>
    /// <param name="coll"></param>

    private void OnTriggerEnter2D(Collider2D coll)
    {
        BaseObject sceneObj = coll.transform.GetComponent<BaseObject>();
        if (sceneObj == null) return;
        // A stone blocks only the directions being moved in this frame, taken from the isMove
        // flags; touching one while standing still blocks nothing.
        if (sceneObj.ObjType == ObjectType.stone)
        {
            if (isMoveRight_)
            {
                rightColl_.Add(coll);
                canMoveRight_ = false;
            }
            if (isMoveLeft_)
            {
                leftColl_.Add(coll);
                canMoveLeft_ = false;
            }
            if (isMoveUp_)
            {
                upColl_.Add(coll);
                canMoveUp_ = false;
            }
            if (isMoveDown_)
            {
                downColl_.Add(coll);
                canMoveDown_ = false;
            }
        }
        if (sceneObj.ObjType == ObjectType.mire)
        {
            // Overlapping two mires quarters the speed, and leaving both doubles it twice back to
            // the start.
            moveSpeedX_ /= 2;
            moveSpeedY_ /= 2;
        }
        //通过梯子
        if (sceneObj.objType_ == ObjectType.ladder_left)
        {
            isInLadderLeft_ = true;
        }
        if (sceneObj.objType_ == ObjectType.ladder_right)
        {
            isInLadderRight_ = true;
        }
        // Only players pick up healing items; the item is recycled at once.
        if (sceneObj.objType_ == ObjectType.addHp_item && objType_ == ObjectType.player)
        {
            SoundManager.Instance.Play2DSound(Common.add_hp_sound, 1, Vector3.zero, false);
            AddHp(sceneObj.Data.Id);
            sceneObj.Recycle();
        }
    }
    /// <summary>
    /// 脱离碰撞体后走
    /// </summary>
    /// <param name="coll"></param>
    private void OnTriggerExit2D(Collider2D coll)
    {
        // Any trigger exit drops the pickup candidate, so OnTriggerStay2D has to find one again.
        canHandupObj_ = null;
        BaseObject sceneObj = coll.transform.GetComponent<BaseObject>();
        if (sceneObj == null) return;
        if (sceneObj.ObjType == ObjectType.stone)
        {
            if (downColl_.Contains(coll))
            {
                downColl_.Remove(coll);
            }
            if (upColl_.Contains(coll))
            {
                upColl_.Remove(coll);
            }
            if (leftColl_.Contains(coll))
            {
                leftColl_.Remove(coll);
            }
            if (rightColl_.Contains(coll))
            {
                rightColl_.Remove(coll);
            }
            // A direction opens again only when its list is empty, so overlapping stones keep it
            // blocked until the last one is left.
            if (downColl_.Count == 0)
            {
                canMoveDown_ = true;
            }
            if (rightColl_.Count == 0)
            {
                canMoveRight_ = true;
            }
            if (upColl_.Count == 0)
            {
                canMoveUp_ = true;
            }
            if (leftColl_.Count == 0)
            {
                canMoveLeft_ = true;
            }
        }
        if (sceneObj.ObjType == ObjectType.mire)
        {
            moveSpeedX_ *= 2;
            moveSpeedY_ *= 2;
        }
        //通过梯子
        if (sceneObj.objType_ == ObjectType.ladder_left)
        {
            isInLadderLeft_ = false;
        }
        if (sceneObj.objType_ == ObjectType.ladder_right)
        {
            isInLadderRight_ = false;
        }
    }
    //踩到倒地的怪物和该玩家手持物
    private void OnTriggerStay2D(Collider2D collision)
    {
        //已找到控住的目标
        if (canHandupObj_ != null) return;
        // The BaseObject is looked up two levels above the touched collider; the first enemy found
        // that is down and awake is kept until a trigger exit.
        if (collision.transform.parent == null) return;
        if (collision.transform.parent.parent == null) return;
        BaseObject obj = collision.transform.parent.parent.GetComponent<BaseObject>();
        if (obj == null) return;
        if (IsEnemy(obj) && obj.IsFallDown && !obj.IsSleep)
        {
            canHandupObj_ = obj;
        }
    }

    /// <summary>
    /// 广播人物移动(根据移动方向同步移动的距离，和当前操作状态是否是手持物品状态，移动过程中是否改为改变了方向)
    /// </summary>
    private void SendMove(float moveSpeed, Derection derect, bool isRun2, bool isChangeDerect = true, bool isAttackMove = false)
    {
        // CheckNeedSend gates the move, idle, attack, hand-up and start-jump messages.
        if (!CheckNeedSend()) return;
        //处理同步移动
        float distance = 0f;
        // Uses the same limit and stone tests as the move methods, so a blocked step sends 0;
        // otherwise speed times frame time, for example 300 × 0.02 = 6 units.
        switch (derect)
        {
            case Derection.up:
                distance = recTrans_.localPosition.y >= Battle.instance.CurMap.GetUpLimit() || !canMoveUp_ ? 0 : Time.deltaTime * moveSpeed;
                break;
            case Derection.down: distance = recTrans_.localPosition.y <= Battle.instance.CurMap.GetDownLimit() || !canMoveDown_ ? 0 : Time.deltaTime * moveSpeed; break;
            case Derection.left: distance = recTrans_.localPosition.x <= Battle.instance.CurMap.GetLeftLimit(Battle.instance.roomId) || !canMoveLeft_ ? 0 : Time.deltaTime * moveSpeed; break;
            case Derection.right: distance = recTrans_.localPosition.x >= Battle.instance.CurMap.GetRightLimit(Battle.instance.roomId) || !canMoveRight_ ? 0 : Time.deltaTime * moveSpeed; break;
        }
        ManagerTemplate<BattleService>.Instance.SendObjectMove(new ObjectMoveMsg
        {
            objId = ObjId,
            derect = (int)derect,
            distance = distance,
            isHandUpEnemy = isHandUpEnemy_,
            isJump = jumpState_,
            isChangeDerect = isChangeDerect,
            isAttackMove = isAttackMove,
            isRun2 = isRun2
        });
    }
    /// <summary>
    /// 接收人物移动
    /// </summary>
    private void OnObjectMove(ObjectMoveMsg msg)
    {
        // The received distance is applied directly, with no limit or stone checks, because the
        // sender already clipped it.
        if (!CheckNeedReceive(msg.objId)) return;
        moveMsgList_.Add(msg);
        if (!jumpState_)
        {
            yanchenTrans_?.gameObject.SetActive(true);
        }
        //播动作前，没有经过逻辑处理，不需要判断是否可以移动，直接移动了
        if (msg.isHandUpEnemy)
        {
            anim_.SetLayerWeight(1, 1);
        }
        else if (!msg.isJump && !msg.isAttackMove)
        {
            AnimationManager.Instance.SetState(anim_, msg.isRun2 ? AnimateState.run2 : AnimateState.run);
        }
        if (msg.derect == (int)Derection.down)
        {
            // Only left and right moves change facing, and only when isChangeDerect is set; any
            // direction value other than up, down and left is treated as right.
            transform.Translate(Vector3.down * msg.distance);
        }
        else if (msg.derect == (int)Derection.up)
        {
            transform.Translate(Vector3.up * msg.distance);
        }
        else if (msg.derect == (int)Derection.left)
        {
            if (msg.isChangeDerect)
            {
                Derect = Derection.left;
            }
            transform.Translate(Vector3.left * msg.distance);
        }
        else
        {
            if (msg.isChangeDerect)
            {
                Derect = Derection.right;
            }
            transform.Translate(Vector3.right * msg.distance);
        }
    }

    private void OnReceiveObjectDerection(long objId, Derection derect)
    {
        if (ObjId == objId)
        {
            Derect = derect;
        }
    }

    /// <summary>
    /// 广播Idle状态
    /// </summary>
    private void SendIdle()
    {
        if (!CheckNeedSend()) return;
        ManagerTemplate<BattleService>.Instance.SendObjectIdle(ObjId, isHandUpEnemy_, recTrans_.position);
    }
    /// <summary>
    /// 接收Idle状态广播
    /// </summary>
    private void OnObjectIdle(long objId, bool isHandUpEnemy, Vector3 pos)
    {
        // Snapping to the sender's reported position corrects drift left by replayed moves.
        if (!CheckNeedReceive(objId)) return;
        //纠正位置
        recTrans_.position = pos;

        //打岔
        if (isHandUpEnemy)
        {
            AnimationManager.Instance.SetState(anim_, AnimateState.handUp);
            anim_.SetLayerWeight(1, 0);
        }
        else
        {
            AnimationManager.Instance.SetState(anim_, AnimateState.idle);
        }
        yanchenTrans_?.gameObject.SetActive(false);
    }

    /// <summary>
    /// 广播攻击
    /// </summary>
    private void SendAttack(long skillId, long questionId)
    {
        if (!CheckNeedSend()) return;
        ManagerTemplate<BattleService>.Instance.SendObjectAttack(new ObjectAttackMsg
        {
            objId = ObjId,
            skillId = skillId,
            questionId = questionId,
            isHandUpEnemy = isHandUpEnemy_
        });
    }
    /// <summary>
    /// 接收攻击
    /// </summary>
    private void OnObjectAttack(ObjectAttackMsg msg)
    {
        // Repeats the local attack's state changes without sending, without the question node and
        // callback, and without the riding redirect.
        if (!CheckNeedReceive(msg.objId)) return;
        //不同步打岔攻击信息
        if (msg.isHandUpEnemy)
        {
            isHandUpEnemy_ = false;
            anim_.SetLayerWeight(1, 0);
        }
        yanchenTrans_?.gameObject.SetActive(false);
        isAttack_ = true;
        AnimationManager.Instance.SetState(anim_, AnimateState.attack, msg.skillId);
        // 播放攻击音效
        string sound = DataManager.Instance.GetModelItemByID(Data.modelId).attack_sound;
        SoundManager.Instance.Play3DSound(sound, 1, transform.localPosition, this);
        SetAttackTime(msg.skillId);
        SetCanAttackMove(msg.skillId);
        DealSkillBuff(msg.skillId);
        EventManager.Send<long, long, Charater>("useSkill", msg.skillId, msg.questionId, this);
    }

    /// <summary>
    /// 广播攻击伤害
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="buttleEffect"></param>
    /// <param name="derec"></param>
    private void SendBeHit(int damage, int buttleEffect, Derection derec)
    {
        // Unlike the other Send methods, the hit is sent without the CheckNeedSend gate.
        ManagerTemplate<BattleService>.Instance.SendObjectBeHit(new ObjectBeHitMsg
        {
            objId = ObjId,
            damage = damage,
            buttleEffect = buttleEffect,
            derect = (int)derec,
            isBeHandUp = IsBeHandUp,
            isFallDown = IsFallDown,
            isHandUpEnemy = isHandUpEnemy_,
            isHitFly = hitFly_,
            isHitRicochet = hitRicochet_,
            isRide = isRide_
        });
    }
    /// <summary>
    /// 接收
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="buttleEffect"></param>
    /// <param name="derec"></param>
    private void OnObjectBeHit(ObjectBeHitMsg msg)
    {
        // Filters by id only, without CheckNeedReceive's other checks, and does not recheck sleep
        // or protect buffs; the message's flags give the sender's state before the hit.
        if (msg.objId != ObjId) return;
        if (msg.isBeHandUp)
        {
            msg.buttleEffect = (int)BulletEffect.hit_fly;
            IsBeHandUp = false;
            isFollow_ = false;
            beHandUpObj_.RelieveHandupObj();
            beHandUpObj_ = null;
        }
        if (msg.isHandUpEnemy)
        {
            RelieveHandupObj();
            hanupObj_.RelieveBeHandup();
        }
        if (msg.isRide)
        {
            RelieveRideMount();
            msg.buttleEffect = (int)BulletEffect.hit_fly;
        }
        if (!msg.isFallDown && !msg.isHitFly && !msg.isHitRicochet)
        {
            AnimationManager.Instance.SetState(anim_, AnimateState.beHit, msg.buttleEffect);
        }
        if (msg.buttleEffect == (int)BulletEffect.change_body && objType_ == ObjectType.player)
        {
            (this as Player).ChangeBody();
        }
        beHit_ = true;
        beHitTimer_ = 0;
        canAttackMove_ = false;
        hitFly_ = msg.buttleEffect == (int)BulletEffect.hit_fly ? true : false;
        hitRicochet_ = msg.buttleEffect == (int)BulletEffect.hit_ricochet ? true : false;
        firstUpTime_ = hitRicochet_ ? 0 : 1000;
        flySpeedY_ = Common.be_hit_fly_speedY;
        IsFallDown = msg.buttleEffect == (int)BulletEffect.fall_down ? true : false;
        flyDerec_ = (Derection)msg.derect;
        if (!hitFly_ && !hitRicochet_)
        {
            transform.GetChild(0).localPosition = Vector3.zero;
        }
        if (msg.buttleEffect != (int)BulletEffect.none)
        {
            Derect = msg.derect == (int)Derection.right ? Derection.left : Derection.right;
        }
        // The remaining steps mirror BeHit, with a zero hit position for the base call.
        HpDown(msg.damage);
        isAttack_ = false;
        EventManager.Send<BaseObject, long>("objBeHit", this, msg.damage);
        if (msg.damage > 0)
        {
            CreateBeHitEffect();
            string sound = DataManager.Instance.GetModelItemByID(Data.modelId).behit_sound;
            SoundManager.Instance.Play3DSound(sound, 1, transform.localPosition, this);
        }
        if (hp_ <= 0 && !hitFly_ && !hitRicochet_)//是角色的倒地播放同步
        {
            Die();
        }
        base.BeHit(msg.damage, msg.buttleEffect, (Derection)msg.derect, Vector3.zero);
    }
    /// <summary>
    /// 广播抓敌人
    /// </summary>
    private void SendHandUpEnemy()
    {
        if (!CheckNeedSend()) return;
        ManagerTemplate<BattleService>.Instance.SendHandUpEnemy(ObjId, canHandupObj_.ObjId);
    }

    /// <summary>
    /// 收到抓敌人的广播
    /// </summary>
    /// <param name="objId"></param>
    /// <param name="enemyId"></param>
    private void OnObjectHandUpEnemy(long objId, long enemyId)
    {
        if (!CheckNeedReceive(objId)) return;
        // An unknown enemy id leaves the message ignored; the found enemy is then attached to this
        // holder.
        hanupObj_ = Battle.instance.GetSceneObjectById(enemyId);
        if (hanupObj_ == null) return;
        hanupObj_.BeHandUp(this);
        isHandUpEnemy_ = true;
        AnimationManager.Instance.SetState(anim_, AnimateState.handUp);
    }

    /// <summary>
    /// 广播开始跳跃
    /// </summary>
    private void SendStartJump()
    {
        if (!CheckNeedSend()) return;
        ManagerTemplate<BattleService>.Instance.SendStartJump(ObjId, isRide_);
    }
    /// <summary>
    /// 接收开始跳跃
    /// </summary>
    private void OnObjectStartJump(long objId, bool isRide)
    {
        // Puts the object into the same jump state as Jump, without Jump's guards, and dismounts
        // when the sender was riding.
        if (!CheckNeedReceive(objId)) return;
        if (isRide)
        {
            RelieveRideMount();
        }
        jumpState_ = true;
        timer_ = 0;
        jumpUp_ = true;
        jumpDown_ = false;
        shardowTrans_.DOScale(shardowScale_ / 2, jumpTime_);
        yanchenTrans_?.gameObject.SetActive(false);
        AnimationManager.Instance.SetState(anim_, AnimateState.jump);
    }

    /// <summary>
    /// 广播死亡
    /// </summary>
    /// <param name="isOnTheFloor"></param>
    private void SendDie(bool isOnTheFloor)
    {
        // Sent without the CheckNeedSend gate.
        ManagerTemplate<BattleService>.Instance.SendDie(ObjId, isOnTheFloor);
    }
    /// <summary>
    /// 接收死亡
    /// </summary>
    private void OnObjectDie(long objId, bool isOnTheFloor)
    {
        // Filters by id only; a carried object releases its holder and then takes the exit chosen
        // by isOnTheFloor.
        if (objId != ObjId) return;
        if (IsBeHandUp)
        {
            beHandUpObj_.RelieveHandupObj();
        }
        isSleep_ = true;
        if (isOnTheFloor)
        {
            DieFlick();
        }
        else
        {
            CheckDieType();
        }
    }

    /// <summary>
    /// 广播骑乘
    /// </summary>
    /// <param name="mountId"></param>
    private void SendRideMount(long mountId)
    {
        // Sent without the CheckNeedSend gate.
        ManagerTemplate<BattleService>.Instance.SendRideMount(ObjId, mountId);
    }
    /// <summary>
    /// 接收骑乘
    /// </summary>
    private void OnObjectRideMount(long objId, long mountId)
    {
        if (objId != ObjId) return;
        // The looked-up object may be some other scene object, or gone; the cast then yields null
        // and the message is ignored.
        Mount mount = Battle.instance.GetSceneObjectById(mountId) as Mount;//可能是场景的交互道具
        if (mount == null) return;
        jumpDown_ = false;
        jumpState_ = false;
        jumpSpeed_ = Common.jump_speed;
        timer_ = 0;
        mount_ = mount;
        isRide_ = true;
        mount.SetMaster(this);
        AnimationManager.Instance.SetState(anim_, AnimateState.ride);
    }
    /// <summary>
    /// 接收对象离开
    /// </summary>
    /// <param name="isOnTheFloor"></param>
    private void OnObjectLeave(long objId)
    {
        // Leaving the room recycles the matching object straight away, without a death sequence.
        if (ObjId == objId)
        {
            Recycle();
        }
    }

    private bool CheckNeedSend()
    {
        return false;
    }

    /// <summary>
    /// 检查是否需要同步接收的行为
    /// </summary>
    /// <param name="objId"></param>
    /// <returns></returns>
    private bool CheckNeedReceive(long objId)
    {
        //非自己 出来后不能移动,不存在
        if (objId != ObjId) return false;
        //玩家自己状态
        if (objType_ == ObjectType.player && (this as Player).IsSelf)
        {
            // A Player whose IsSelf is true ignores received messages about itself.
            return false;
        }
        //主人是玩家自己
        if (objType_ == ObjectType.mount)
        {
            // A mount ignores messages while it has no master and while its master is the local
            // player.
            Mount mount = this as Mount;
            if (mount.Master == null) return false;
            if (mount.Master.ObjType == ObjectType.player && (mount.Master as Player).IsSelf)
            {
                return false;
            }
        }
        return true;
    }

    protected bool IsEnemy(BaseObject obj)
    {
        // Only player–monster pairs count as enemies; mounts and other types never do.
        if (ObjType == ObjectType.player && obj.ObjType == ObjectType.monster)
        {
            return true;
        }
        if (ObjType == ObjectType.monster && obj.ObjType == ObjectType.player)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 能否运动（攻击，被攻击，手持物品，Idle，行走，跳走）
    /// 先考虑主角情况下可能实现的需求，配合disactive属性，缩写是否可以移动动的判断条件，后面再去扩展Monster
    /// </summary>
    /// <returns></returns>
    public bool CanMotion()
    {
        // While riding, the mount alone decides whether the rider can act.
        if (isRide_) return mount_.CanMotion();//骑上后，依据坐骑的运动情况来判断角色的运动情况
        // Attacking, being down, being carried, a playing OperaPlayer or a cleared canMotion_ each
        // block all motion.
        if (isAttack_ || IsFallDown || IsBeHandUp || OperaPlayer.Instance.IsPlaying || !canMotion_)
        {
            return false;
        }
        if (beHit_)
        {
            // Boss and XBoss monsters can keep acting while beHit_ is set; every other character
            // is blocked until the stun ends.
            if (ObjType == ObjectType.monster && (this as Monster).IsBoss)
            {
                return true;
            }
            else if (ObjType == ObjectType.monster && (this as Monster).IsXBoss)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        return true;
    }
    /// <summary>
    /// 重置，回收对象池
    /// </summary>
    public override void Recycle()
    {
        // Returns at once when isRecycled_ is already set; hp_ and jumpSpeed_ are not reset here
        // but by InitObj.
        if (isRecycled_) return;
        AnimationManager.Instance.SetState(anim_, AnimateState.idle);
        anim_.SetLayerWeight(1, 0);
        moveSpeedX_ = 0;
        moveSpeedY_ = 0;
        canMoveUp_ = true;
        canMoveDown_ = true;
        canMoveLeft_ = true;
        canMoveRight_ = true;
        isMoveUp_ = false;
        isMoveDown_ = false;
        isMoveLeft_ = false;
        isMoveRight_ = false;
        jumpState_ = false;
        isAttack_ = false;
        attackTime_ = 1f;
        canAttackMove_ = false;
        jumpUp_ = false;
        jumpDown_ = false;
        timer_ = 0;
        beHit_ = false;
        hitFly_ = false;
        hitRicochet_ = false;
        firstUpTime_ = 1000f;
        secondUpTime_ = 1000f;
        upColl_.Clear();
        downColl_.Clear();
        leftColl_.Clear();
        rightColl_.Clear();
        canHandupObj_ = null;
        hanupObj_ = null;
        isHandUpEnemy_ = false;
        isRide_ = false;
        mount_ = null;
        isInLadderLeft_ = false;
        isInLadderRight_ = false;
        canMotion_ = true;
        yanchenTrans_?.gameObject.SetActive(false);
        // The shadow, the visual child offset and the collider, message and buff lists are all
        // returned to their resting state for the next use.
        shardowTrans_.localScale = new Vector3(shardowScale_.x, shardowScale_.y, shardowScale_.z);
        transform.GetChild(0).localPosition = Vector3.zero;
        moveMsgList_.Clear();
        buffList_.Clear();
        base.Recycle();
    }
}
