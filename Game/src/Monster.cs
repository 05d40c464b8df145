/*
 * Drives table-configured enemy characters and the mounts they ride in a side-scrolling battle.
 * InitObj loads the monster's table row, offsets its start position by entry style, and picks
 * whether it starts awake. Each frame UpdateObj runs one of two state machines, chosen by the
 * row's type. The first chases, wanders or idles around the nearest player using weighted random
 * rolls. The second plays a fixed list of skill groups after each idle interval. Mount stores its
 * rider, and a monster that has a mount id walks to that mount and jumps onto it before the normal
 * AI runs.
 */
using UnityEngine;
using DG.Tweening;
using System;

//说怪
public class Monster : Charater
{
    /// <summary>
    /// Run and run2 are the two entry sprints, and in them the monster ignores hits and does not
    /// turn to face its target.
    /// </summary>
    private enum MonsterState
    {
        idle = 0,//空闲

        walk,//闲逛
        follow,//追踪
        attack,
        marchForward,//前进
        run,       //快速移动
        run2,
    }

    //表格条目
    private WJExcelDataClass.monsterItem item_ ;

    //状态
    private MonsterState curState_ = MonsterState.idle;
    //速度
    private float runSpeed_ = 500;
    //目标
    private Player aim_ = null;
    //AI等级
    private MonsterAILevel AILevel_ = MonsterAILevel.other;
    //怪物敏感距离
    private float nearFollowDistance_ = 120;
    //远程怪物追踪距离
    private float farFollowDistace_ = 300;
    //远程怪物追踪距离2
    private float farFollowDistace2_ = 400;

    //idle计时器
    private float idleTimer_ = 0;

    /// <summary>
    /// Set false after each attack, so the next in-range check always takes the idle-and-pause
    /// branch before another attack can start.
    /// </summary>
    private bool canAttack_ = true;

    //idle2计时器
    private float idleTimer2_ = 0;

    //AI权重
    private int[] AIWeight = new int[4];

    //闲逛的位置
    private Vector3 walkPos_ = Vector3.zero;

    //摇晃的位置
    private Vector3 marchPos_ = Vector3.zero;

    //跑动的位置
    private Vector3 runPos_ = Vector3.zero;

    private int curSkillGroupIndex_ = 0;

    private int curSkillIndex_ = 0;

    private MonsterApearType apearType_ = MonsterApearType.run_from_right_side;

    private bool awake_ = false;

    private bool isBeCall_ = false;

    public bool IsBoss
    {
        get
        {
            return item_.kind == (int)MonsterKind.boss;
        }
    }

    public bool IsXBoss
    {
        get
        {
            return item_.kind == (int)MonsterKind.big;
        }
    }

    public bool IsBeCall
    {
        get
        {
            return isBeCall_;
        }

        set
        {
            isBeCall_ = value;
        }
    }

    //初始化怪物
    public override void InitObj(BaseObjModel model)
    {
        //读表
        item_ = Singleton<DataManager>.Instance.GetMonsterItemByID(model.Id);
        // The table's model id is written into the model before base.InitObj, so the base setup
        // already sees the right model.
        model.modelId = item_.model_id;

        base.InitObj(model);

        apearType_ = (model as MonsterModel).apearType;

        //状态初始化为空闲
        curState_ = MonsterState.idle;

        modelId_ = item_.model_id;

        moveSpeedX_ = 200;
        moveSpeedY_ = 120;

        isBeCall_ = (model as MonsterModel).isBecall;

        // Runs before EnterScene because EnterScene moves or runs the monster from this offset
        // point back to Data.pos.
        ResetPos();

        Idle();

        EnterScene();

        // Targeting comes last, after the position is final, so the nearest player is measured
        // from the real starting point.
        SetAim();
    }

    #region BaseObj

    protected override void UpdateObj()
    {
        base.UpdateObj();

        // Sleeping monsters poll for a player every frame and stay inert until one comes within
        // the wake distance.
        if (apearType_ == MonsterApearType.sleep || apearType_ == MonsterApearType.sleep2)
        {
            CheckAwake();
        }
        
        if (!awake_)
        {
            return;
        }

        // The followAim type uses the chase state machine, while fixedPos finishes its entry run
        // and then cycles skills on a timer.
        if (item_.type == (int)MonsterType.followAim)
        {
            UpdateDerection();

            //攻击距离判断
            CheckAttackDistance();
            //状态机
            UpdateMonsterState();
        }else if(item_.type == (int)MonsterType.fixedPos)
        {
            if(curState_ == MonsterState.run)
            {
                Run();
            }else
            {
                UpdateMonsterState2();
            }
        }
    }

    #endregion

    //重新设置位置
    void ResetPos()
    {
        switch (apearType_)
        {
            case MonsterApearType.fall_from_sky:
                // The start point is 1280 units above the spawn point, and EnterScene tweens the
                // monster down from there.
                recTrans_.localPosition = new Vector3(Data.pos.x, Data.pos.y + 1280, 0);
                break;
            case MonsterApearType.run_from_right_side:
            case MonsterApearType.run2_from_right_side:
                // The start point is 400 units to the side of the spawn point, so the entry run
                // covers 400 units horizontally.
                recTrans_.localPosition = new Vector3(Data.pos.x + 400, Data.pos.y, 0);    
                break;
            case MonsterApearType.run_from_left_side:
                recTrans_.localPosition = new Vector3(Data.pos.x - 400, Data.pos.y, 0);
                break;
        }
    }

    //检查唤醒
    void CheckAwake()
    {
        // Only horizontal distance counts here, so a player on a different row still wakes the
        // monster.
        for (int i = 0; i < Battle.instance.Players.Count; i++)
        {
            if (Mathf.Abs(Battle.instance.Players[i].recTrans_.localPosition.x - recTrans_.localPosition.x) <= Common.monster_awake_distance)
            {
                awake_ = true;
            }
        }
    }

    //刷新怪物
    void EnterScene()
    {
        //根据怪物类型 刷怪
        switch (apearType_)
        {
            case MonsterApearType.fall_from_sky:
                // The monster stays asleep during the 2-second DOTween drop and wakes in the
                // completion callback.
                recTrans_.DOLocalMove(Data.pos, 2f).OnComplete(() =>
                {
                    awake_ = true;
                });
                break;
            case MonsterApearType.run_from_right_side:
            case MonsterApearType.run_from_left_side:
                awake_ = true;
                SetRunState(Data.pos);
                break;
            case MonsterApearType.run2_from_right_side:
                awake_ = true;
                SetRunState2(Data.pos);
                break;
            case MonsterApearType.emerge_from_soil:
                awake_ = true;
                break;
            case MonsterApearType.sleep:
                Singleton<AnimationManager>.Instance.SetState(anim_, AnimateState.sleep, 0);
                awake_ = false;
                break;
            case MonsterApearType.sleep2:
                Singleton<AnimationManager>.Instance.SetState(anim_, AnimateState.sleep2, 0);
                awake_ = false;
                break;
            case MonsterApearType.show:
                // A hidden show-type monster stays asleep until Show activates it.
                Hide();
                awake_ = false;
                break;
            default:
                awake_ = true;
                break;
        }
    }

    //设置AI等级
    public void SetAILevel(MonsterAILevel level)
    {
        // Big monsters, bosses and mounted monsters are always forced to level first, whatever
        // level is passed in.
        if(item_.kind == (int)MonsterKind.big || item_.kind == (int)MonsterKind.boss || (Data as MonsterModel).mountId != 0)
        {
            level = MonsterAILevel.first;
        }

        AILevel_ = level;
        switch (level)
        {
            //1级
            case MonsterAILevel.first:
                // Total is 53000. ChangeState rolls 1..52999, so rolls of 3000 and above (about
                // 94%) give follow, 1000..2999 give marchForward, and lower rolls give idle. Walk
                // is never picked because its weight is 0.
                AIWeight[0] = 1000;
                AIWeight[1] = 0;
                AIWeight[2] = 2000;
                AIWeight[3] = 50000;
                break;
            //2级
            case MonsterAILevel.second:
                AIWeight[0] = 1000;
                AIWeight[1] = 4000;
                AIWeight[2] = 10;
                AIWeight[3] = 5000;
                break;
            //3级
            case MonsterAILevel.third:
                AIWeight[0] = 1000;
                AIWeight[1] = 0;
                AIWeight[2] = 300;
                AIWeight[3] = 50000;
                break;
            //4级
            case MonsterAILevel.other:
                // Total is 6010 and the roll tops out at 6009, so follow can never be picked.
                // Rolls 6000..6009 give marchForward, 1000..5999 give walk, and the rest give
                // idle.
                AIWeight[0] = 1000;
                AIWeight[1] = 5000;
                AIWeight[2] = 10;
                AIWeight[3] = 0;
                break;
            
        }

    }

    #region AI状态机

    //状态机
    void UpdateMonsterState()
    {
        // While a mount is assigned but not yet ridden, getting onto the mount replaces all other
        // AI states.
        if((Data as MonsterModel).mountId != 0 && !IsRide)
        {
            RobMount();
            return;
        }
        
        switch (curState_)
        {
            case MonsterState.idle:
                idleTimer_ += Time.deltaTime;
                // A decision is made about once per second of idling. Idle() resets the timer when
                // the roll keeps the monster idle.
                if (idleTimer_ >= 1)
                {
                    ChangeState();
                }
                CheckJump();
                break;
            case MonsterState.walk:
                Walk();
                CheckJump();
                break;
            case MonsterState.marchForward:
                Marchforward();
                break;
            case MonsterState.follow:
                FollowAim();
                CheckJump();
                break;
            case MonsterState.run:
                Run();
                break;
            case MonsterState.run2:
                Run(true);
                break;
        }
    }

    //更新朝向
    void UpdateDerection()
    {
        if (aim_ == null || !CanMotion())
        {
            return;
        }
        if (curState_ == MonsterState.run)
        {
            return;
        }
        if (curState_ == MonsterState.run2)
        {
            return;
        }
        long objectId = 0;
        // The monster faces left when it is to the right of its target. When riding, the mount
        // turns and the mount's id is sent, so the direction applies to the visible mount.
        Derection derection = transform.localPosition.x > aim_.transform.localPosition.x ? Derection.left : Derection.right;
        if (IsRide)
        {
            objectId = mount_.ObjId;
            mount_.Derect = derection;
        }
        else
        {
            objectId = ObjId;
            Derect = derection;
        }
        // The direction is sent every frame that the monster can move, not only when it changes.
        ManagerTemplate<BattleService>.Instance.SendObjectDerect(objectId, derection);
    }

    //检查是否上坡下坡
    void CheckJump()
    {
	}

    //抢夺坐骑
    void RobMount()
    {
        if (!CanMotion())
        {
            return;
        }
        Mount mount = Battle.instance.GetSceneObjectById((Data as MonsterModel).mountId) as Mount;
        // The callback fires only once the monster is within 10 units of the mount on both axes,
        // and the jump there handles mounting.
        MoveToTarget(mount.transform.localPosition,true,false,()=> {

            Jump();
        });

        
    }

    //待机状态
    public override void Idle()
    {
        // Resetting the timer and retargeting the nearest player on every idle is how the chase AI
        // switches to a closer player.
        idleTimer_ = 0;
        curState_ = MonsterState.idle;
        SetAim();

        base.Idle();
    }

    //待机状态2
    public void Idle2()
    {
        idleTimer2_ = 0;
        curState_ = MonsterState.idle;
        // Unlike Idle, this resets the skill-cycle timer used by state machine 2 and leaves the
        // target unchanged.
        Singleton<AnimationManager>.Instance.SetState(anim_, AnimateState.idle);

        base.Idle();
    }

    //闲逛
    public void Walk()
    {
        if (!CanMotion())
        {
            return;
        }
        MoveToTarget(walkPos_, false);
    }

    //奔跑
    public void Run(bool isRun2 = false)
    {
        // Run has no CanMotion check, so the entry sprint keeps going even while other motion is
        // blocked.
        MoveToTarget(runPos_, true, isRun2, ()=> {

            //如果是奔跑怪 且 跑到尽头了 就转换待机
            if (item_.type == (int)MonsterType.fixedPos)
            {
                Idle2();

                if(mount_ != null)
                {
                    mount_.RunInPlace();
                }
            }

        } );
    }

    //摇摇晃晃的前进
    public void Marchforward()
    {
        if (!CanMotion())
        {
            return;
        }
        MoveToTarget(marchPos_, false);
    }

    //返回
    public void GotoBack()
    {

    }

    //跟踪玩家
    public void FollowAim()
    {
        if (aim_ == null || !CanMotion())
        {
            return;
        }

        if (AILevel_ == MonsterAILevel.first)
        {
            // A level first melee monster stays within 120 units, and a ranged one holds at 400
            // units.
            if (item_.is_farAtack == 0)
            {
                NearFollowAim();
            }
            else
            {
                FarFollowAim(farFollowDistace2_);
            }
        
        }else if(AILevel_ == MonsterAILevel.second)
        {
            FarFollowAim(farFollowDistace_);
        }else if(AILevel_ == MonsterAILevel.third)
        {
            FarFollowAim(farFollowDistace2_);
        }
    }

    //近距离跟随
    public void NearFollowAim()
    {
        Vector3 targetPos = Vector3.zero;

        // The x target is clamped into a band of ±120 around the player, and y always matches the
        // player. For example, with the player at x=0 and the monster at x=300, the target x is
        // 120. With the monster at x=50, it stays at 50.
        if (recTrans_.localPosition.x > aim_.recTrans_.localPosition.x + nearFollowDistance_)
        {
            targetPos = new Vector3(aim_.recTrans_.localPosition.x + nearFollowDistance_, aim_.recTrans_.localPosition.y, aim_.recTrans_.localPosition.z);
        }
        else if (recTrans_.localPosition.x < aim_.recTrans_.localPosition.x - nearFollowDistance_)
        {
            targetPos = new Vector3(aim_.recTrans_.localPosition.x - nearFollowDistance_, aim_.recTrans_.localPosition.y, aim_.recTrans_.localPosition.z);
        }
        else
        {
            targetPos = new Vector3(recTrans_.localPosition.x, aim_.recTrans_.localPosition.y, aim_.recTrans_.localPosition.z);
        }
        MoveToTarget(targetPos, false);
    }

    //远距离跟随
    public void FarFollowAim(float distance)
    {
        //判断怪在玩家左边还是右边
        float tagetX = aim_.recTrans_.localPosition.x - distance;
        // The monster keeps to the side it is already on. With the player at x=0, the monster at
        // x=50 and distance 300, the target x is 300.
        if(recTrans_.localPosition.x > aim_.recTrans_.localPosition.x)
        {
            tagetX = aim_.recTrans_.localPosition.x + distance;
        }
        Vector3 tagetPos = new Vector3(tagetX, aim_.recTrans_.localPosition.y, aim_.recTrans_.localPosition.z);
        MoveToTarget(tagetPos, false);
    }

    //距离判断 攻击
    public void CheckAttackDistance()
    {
        if (!CanMotion() || aim_ == null)
        {
            return;
        }
        if (curState_ == MonsterState.run)
        {
            return;
        }
        if (curState_ == MonsterState.run2)
        {
            return;
        }
        // Melee monsters attack within 121 units horizontally and ranged ones within 401, and both
        // also need to be within 5 units vertically.
        float distance = nearFollowDistance_;
        if (item_.is_farAtack == 1)
        {
            distance = farFollowDistace2_;
        }
        if (Mathf.Abs(recTrans_.localPosition.x - aim_.recTrans_.localPosition.x) <= distance +1 &&
           Mathf.Abs(recTrans_.localPosition.y - aim_.recTrans_.localPosition.y) <= 5)
        {
            int sum = GetAttackWeight();
            // Random.Range on ints excludes the max, so the roll is 1..sum-1. At weight 8000, the
            // chance is 1000/7999, about 12.5%. A boss weight of 500 always passes. Big monsters
            // at 1200 pass 1000 out of 1199 rolls.
            if (UnityEngine.Random.Range(1, sum) <= 1000 && canAttack_)
            {
                canAttack_ = false;
                if (aim_.IsRide)
                {
                    Jump();
                }
                Attack();
            }
            else
            {
                Idle();
                canAttack_ = true;
                canMotion_ = false;
                // A failed roll freezes the monster for half a second, and this pause spaces out
                // attacks.
                MonoSingleton<TimerManager>.Instance.SetTimeOut(0.5f, () => { canMotion_ = true; });
            }
        }
    }

    //攻击
    public void Attack()
    {
        long skill = 0;
        // The '|' separated skill ids split [0,1] into equal slices. With three ids, a roll below
        // 1/3 picks the first, below 2/3 the second, and otherwise the third.
        string[] skillArr = item_.attack_skill.Split('|');
        float randon = UnityEngine.Random.Range(0f,1f);
        if (randon < 1 / (double)skillArr.Length)
        {
            skill = long.Parse(skillArr[0]);
        }else if (randon < 2 / (double)skillArr.Length) {
            skill = long.Parse(skillArr[1]);
        } else if (randon < 3 / (double)skillArr.Length) {
            skill = long.Parse(skillArr[2]);
        }else {
            skill = long.Parse(skillArr[3]);
        }
        base.Attack(skill);
    }

    //获取攻击权值
    int GetAttackWeight()
    {
        // A lower return value means more frequent attacks. The first matching case wins, so a
        // boss with a mount that it is not riding uses 800, not 500.
        if((Data as MonsterModel).mountId != 0 && !IsRide)
        {
            return 800;
        }
        if (IsBoss)
        {
            return 500;
        }
        if (IsXBoss)
        {
            return 1200;
        }
        if (AILevel_ == MonsterAILevel.first)
        {
            return 2000;
        }
        else if (AILevel_ == MonsterAILevel.second)
        {
            return 3000;
        }
        else if (AILevel_ == MonsterAILevel.third)
        {
            return 5000;
        } 
        return 8000;
    }

    //设置目标
    public void SetAim()
    {
        if(Battle.instance.Players.Count <= 0)
        {
            aim_ = null;
            return;
        }
        // Players[0] is the starting candidate, and a later player replaces it only when strictly
        // closer in full 3D distance.
        aim_ = Battle.instance.Players[0];
        for(int i = 0; i < Battle.instance.Players.Count; i ++)
        {
            if (Vector3.Distance(Battle.instance.Players[i].recTrans_.localPosition,recTrans_.localPosition) < 
                Vector3.Distance(aim_.recTrans_.localPosition, recTrans_.localPosition))
            {
                aim_ = Battle.instance.Players[i];
            }
        }
    }

    //切换AI状态
    private void ChangeState()
    {
        // The roll is 1..total-1, and it is compared against cumulative weights from the follow
        // band downward.
        int randomWeight = UnityEngine.Random.Range(1, (AIWeight[0] + AIWeight[1] + AIWeight[2] + AIWeight[3]));

        if (randomWeight >= (AIWeight[0] + AIWeight[1] + AIWeight[2]))
        {
            curState_ = MonsterState.follow;
            moveSpeedX_ = 200;
            moveSpeedY_ = 100;
        }else if(randomWeight >= (AIWeight[0] + AIWeight[1]))
        {
            curState_ = MonsterState.marchForward;
            moveSpeedX_ = 300;
            moveSpeedY_ = 150;
            marchPos_ = GetRandomPos();
        }
        else if (randomWeight >= AIWeight[0])
        {
            SetWalkState();
        }else
        {
            Idle();
        }
    }

    public void SetWalkState()
    {
        curState_ = MonsterState.walk;
        moveSpeedX_ = 200;
        moveSpeedY_ = 100;
        walkPos_ = GetRandomPos();
    }

    //设置奔跑状态
    public void SetRunState(Vector3 tragetPos)
    {
        curState_ = MonsterState.run;
        runPos_ = tragetPos;
    }

    public void SetRunState2(Vector3 tragetPos)
    {
        curState_ = MonsterState.run2;
        runPos_ = tragetPos;
    }

    //移动到目标点
    public void MoveToTarget(Vector3 targetPos, bool isChangeDerect = true, bool isRun2 = false, Action callback = null)
    {
        // isArrive means that the last axis needing movement actually moved. It is false when
        // nothing needed moving or when that axis was blocked. In either case a new AI state is
        // rolled.
        bool isArrive = false;
        bool isInPlace = true;
        // Each axis counts as reached within 10 units. For example, at (100,0) with a target of
        // (105,50), only MoveUp runs.
        if (recTrans_.localPosition.x - targetPos.x > 10)
        {
            isArrive = true;
            isInPlace = false;

            MoveLeft(isChangeDerect,isRun2);
            if(!canMoveLeft_)
            {
                isArrive = false;
            }
        }
        if (recTrans_.localPosition.x - targetPos.x < -10)
        {
            isArrive = true;
            isInPlace = false;

            MoveRight(isChangeDerect,isRun2);
            if (!canMoveRight_)
            {
                isArrive = false;
            }
        }
        if (recTrans_.localPosition.y - targetPos.y > 10)
        {
            isArrive = true;
            isInPlace = false;

            MoveDown(isRun2);
            if (!canMoveDown_)
            {
                isArrive = false;
            }
        }
        if (recTrans_.localPosition.y - targetPos.y < -10)
        {
            isArrive = true;
            isInPlace = false;

            MoveUp(isRun2);
            if (!canMoveUp_)
            {
                isArrive = false;
            }
        }
        if (!isArrive)
        {
            ChangeState();
        }
        // The callback runs only when both axes are within tolerance. ChangeState may already have
        // run just before it.
        if(isInPlace && callback != null)
        {
            callback();
        }
    }

    //获得随机点
    private Vector3 GetRandomPos()
    {
        Vector3 pos = Vector3.zero;
        if(aim_ == null)
        {
            return pos;
        }

        if (AILevel_ == MonsterAILevel.first)
        {
            // A level first wander point falls within ±120 in x and ±60 in y of the target player.
            // The level second and third branches widen this to 300 and 400.
            pos = new Vector3(aim_.recTrans_.localPosition.x + UnityEngine.Random.Range(-nearFollowDistance_, nearFollowDistance_),
            aim_.recTrans_.localPosition.y + UnityEngine.Random.Range(-nearFollowDistance_ /2, nearFollowDistance_ /2), 0);
        }
        else if (AILevel_ == MonsterAILevel.second)
        {
            pos = new Vector3(aim_.recTrans_.localPosition.x + UnityEngine.Random.Range(-farFollowDistace_, farFollowDistace_),
            aim_.recTrans_.localPosition.y + UnityEngine.Random.Range(-farFollowDistace_ /2, farFollowDistace_ /2), 0);
        }
        else if (AILevel_ == MonsterAILevel.third)
        {

            pos = new Vector3(aim_.recTrans_.localPosition.x + UnityEngine.Random.Range(-farFollowDistace2_, farFollowDistace2_),
            aim_.recTrans_.localPosition.y + UnityEngine.Random.Range(-farFollowDistace2_ / 2, farFollowDistace2_ / 2), 0);
        }else
        {
            pos = new Vector3(aim_.recTrans_.localPosition.x + UnityEngine.Random.Range(-860, 860),
aim_.recTrans_.localPosition.y + UnityEngine.Random.Range(-350, 350), 0);
        }

        // The point is kept 5 units inside the current room's horizontal limits and inside the
        // map's vertical limits.
        if (pos.x < Battle.instance.CurMap.GetLeftLimit(Battle.instance.roomId) + 5)
        {
            pos.x = Battle.instance.CurMap.GetLeftLimit(Battle.instance.roomId) + 5;
        }
        if (pos.x > Battle.instance.CurMap.GetRightLimit(Battle.instance.roomId) - 5)
        {
            pos.x = Battle.instance.CurMap.GetRightLimit(Battle.instance.roomId)  - 5;
        }
        if(pos.y > Battle.instance.CurMap.GetUpLimit())
        {
            pos.y = Battle.instance.CurMap.GetUpLimit();
        }
        if (pos.y < Battle.instance.CurMap.GetDownLimit())
        {
            pos.y = Battle.instance.CurMap.GetDownLimit();
        }

        return pos;
    }

    #endregion

    #region AI状态机2

    //状态机2
    void UpdateMonsterState2()
    {
        switch (curState_)
        {
            case MonsterState.idle:
                idleTimer2_ += Time.deltaTime;
                // A fixedPos monster idles for Common.monster_attack_timer seconds, then plays the
                // current skill group.
                if (idleTimer2_ >= Common.monster_attack_timer)
                {
                    Attack2();
                }
                break;
        }
    }

    //开始攻击
    void Attack2()
    {
        curState_ = MonsterState.attack;

        // The string holds '|' separated groups of ',' separated skill ids. For example, with
        // "1,2|3", one cycle casts 1 then 2, the next cycle casts 3, and then it returns to the
        // first group.
        string[] skillGroups = item_.attack_skill.Split('|');
 
        string[] skills = skillGroups[curSkillGroupIndex_].Split(',');
        //攻击
        Attack(long.Parse(skills[curSkillIndex_]), ()=> {

            // Each skill's completion callback starts the next skill in the group. After the last
            // skill, the monster moves to the next group and idles until the timer runs out again.
            curSkillIndex_++;

            if (curSkillIndex_ >= skills.Length)
            {
                curSkillIndex_ = 0;
                curSkillGroupIndex_++;
                Idle2();
            }else
            {
                Attack2();
            }

            // Checked after Idle2 so the group index wraps to 0 before the next cycle reads it.
            if(curSkillGroupIndex_ >= skillGroups.Length)
            {
                curSkillGroupIndex_ = 0;
            }

        });
    }

    #endregion

    //藏起来
    public void Hide()
    {
        if (IsRide)
        {
            mount_.Hide();
        }
        gameObject.SetActive(false);
    }

    //展示
    public void Show()
    {
        if (IsRide)
        {
            mount_.Show();
        }
        gameObject.SetActive(true);
        awake_ = true;
        Idle2();
    }

    public override void BeHit(int damage, int buttleEffect, Derection derec, Vector3 hitPos)
    {
        //如果是BOSS且正在攻击 不会被打断
        if (IsBoss || IsXBoss)
        {
            // Bosses and big monsters are not interrupted while an attack is playing, so the hit
            // is dropped entirely.
            if (IsAttack)
            {
                return;
            }
        }

        // Hits are ignored entirely while the monster is doing its entry run.
        if (curState_ == MonsterState.run || curState_ == MonsterState.run2)
        {
            
            return;
        }

        //是否有免疫击退技能
        if(item_.defend_bullete_effect != null)
        {
            string[] strs = item_.defend_bullete_effect.Split('|');
            for (int i = 0; i < strs.Length; i++)
            {
                // A listed bullet effect is replaced by the forward effect pointing right, so the
                // hit still lands but the listed effect does not apply.
                if (int.Parse(strs[i]) == buttleEffect)
                {
                    buttleEffect = (int)BulletEffect.forward;
                    derec = Derection.right;
                }

            }
        }
            

        base.BeHit(damage, buttleEffect, derec, hitPos);
        CheckShowAnswerQuestion();
    }

    //检查显示答题
    private bool isAnsweredQuestion1_ = false;

    private bool isAnsweredQuestion2_ = false;
    void CheckShowAnswerQuestion()
    {
        if (IsBoss)
        {
            // Only bosses trigger this, and only once, when hp falls to zero or below. The flag
            // stops repeat sends.
            if (!isAnsweredQuestion1_ && ((float)hp_ / item_.hp) <= 0)
            {
                isAnsweredQuestion1_ = true;
                ManagerTemplate<AnswerQuestionService>.Instance.SendShowAnswerQuestionUI(Data.Id, 1);
            }
        }
    }

    public override void Recycle()
    {
        // All per-life state is reset so that a recycled instance starts from the same defaults as
        // a new one.
        curSkillGroupIndex_ = 0;
        curSkillIndex_ = 0;
        canAttack_ = true;
        idleTimer_ = 0;
        idleTimer2_ = 0;
        aim_ = null;
        curState_ = MonsterState.idle;
        awake_ = false;
        isBeCall_ = false;
        isAnsweredQuestion1_ = false;
        isAnsweredQuestion2_ = false;

        base.Recycle();
    }
}

//坐骑
public class Mount : Charater
{
    //表格条目
    private WJExcelDataClass.mountItem item_;

    //坐骑骑行节点
    private Transform sitNode_;

    //主人
    private Charater master_;

    public WJExcelDataClass.mountItem Item
    {
        get
        {
            return item_;
        }
    }

    public Transform SitNode
    {
        get
        {
            return sitNode_;
        }
    }

    public Charater Master
    {
        get
        {
            return master_;
        }
    }

    protected override void Start()
    {
        // The rider attach point is looked up under the first child by name, so the prefab must
        // contain a "sitNode" there.
        sitNode_ = transform.GetChild(0).Find("sitNode");
        base.Start();
    }

    #region BaseSceneObj

    public override void InitObj(BaseObjModel model)
    {
        item_ = Singleton<DataManager>.Instance.GetMountItemByID(model.Id);
        modelId_ = item_.model_id;
        model.modelId = modelId_;

        base.InitObj(model);
    }

    protected override void UpdateObj()
    {
        // A mount without a rider is forced into idle every frame.
        if (master_ == null)
        {
            Idle();
        }
        base.UpdateObj();
    }

    #endregion

    //设置骑手
    public void SetMaster(Charater master)
    {
        master_ = master;
        if(master_ == null)
        {
            return;
        }

        // Players ride at full role speed, and other riders get three quarters, computed as speed
        // / 4 * 3.
        moveSpeedX_ = master_.ObjType == ObjectType.player ? Common.role_move_speedX : (Common.role_move_speedX / 4 * 3);
        moveSpeedY_ = master_.ObjType == ObjectType.player ? Common.role_move_speedY : (Common.role_move_speedY / 4 * 3);
    }

    public void Attack()
    {
        // A mount's attack_skill holds one skill id, unlike the '|' list used by monsters.
        Attack(long.Parse(item_.attack_skill));
    }

    public override void Recycle()
    {
        master_ = null;
        base.Recycle();
    }

    //坐骑原地奔跑
    public void RunInPlace()
    {
        // Only the run animation is set, so the mount appears to run while its position stays
        // fixed.
        Singleton<AnimationManager>.Instance.SetState(anim_, AnimateState.run);
    }

    //藏起来
    public void Hide()
    {
        gameObject.SetActive(false);
    }

    //展示
    public void Show()
    {
        gameObject.SetActive(true);
    }
}
