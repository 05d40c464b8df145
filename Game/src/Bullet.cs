/*
 * Runs the pooled bullet that characters fire. InitObj loads the bullet's config row, picks the
 * nearest player as a target and starts up to two DOTween path tweens: one on the bullet and one
 * on its first child. UpdateObj counts down the bullet's life and, for chasing bullets, steps
 * toward the target. BulletTrigger passes trigger contacts to OnTrigerObject, which checks the
 * target and range, reports the hit and applies damage. Every exit (life running out, a tween
 * finishing, the explode timer, owner events) ends in Recycle, which resets the shared state so
 * the pooled object can be initialised again.
 */
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using System;
using System.Collections.Generic;
using UnityEngine;
using WJExcelDataClass;

public class Bullet : BaseObject
{
    /// <summary>
    /// Placeholder life until InitObj copies item_.life. Recycle puts it back to 1000.
    /// </summary>
    private float life_ = 1000;
    protected Animator anim_;
    private Charater master_;
    private GameObject followObj_;
    private bulletItem item_;

    private TweenPath tweenPath_;
    private TweenerCore<Vector3, Path, PathOptions> tweener_;
    private TweenerCore<Vector3, Path, PathOptions> tweener2_;
    private BaseObject aim_;
    /// <summary>
    /// Ids already damaged by this bullet in its current flight. It is cleared on init and on
    /// recycle so a reused bullet can hit the same objects again.
    /// </summary>
    private List<long> hitObjIds_ = new List<long>();
    float moveSpeedX_ = 100;
    float moveSpeedY_ = 60;
    bool isExplode_;
    Timer explodeTimer_;
    private Transform answerNode_;

    /// <summary>
    /// The first child's local position as the prefab sets it. Recycle restores it because
    /// tweener2_ moves that child.
    /// </summary>
    private Vector3 childPos_;

    /// <summary>
    /// Runs once per pooled object, so anim_ and childPos_ come from the prefab layout and are not
    /// refreshed on reuse.
    /// </summary>
    protected override void Start()
    {
        
        if(this.transform.childCount > 0)
        {
            anim_ = this.transform.GetChild(0).GetComponent<Animator>();
            childPos_ = new Vector3(this.transform.GetChild(0).localPosition.x, this.transform.GetChild(0).localPosition.y, this.transform.GetChild(0).localPosition.z);
        }

    }
    protected override void UpdateObj()
    {
        // UpdateObj reads item_ on every frame, so it relies on InitObj having set it. life_ is in
        // seconds; a life of 2 ends after about 2 s of frames.
        life_ -= Time.deltaTime;
        // The isExplode_ check keeps an exploding bullet from calling Explode again, or recycling
        // early, while its explode timer is still running.
        if (life_ <= 0 && !isExplode_)
        {
            if (item_.type == (int)BulletType.follow_and_explode || item_.type == (int)BulletType.move_and_explode)
            {
                Explode();
            }
            else
            {
                Recycle();
            }
        }

        if (item_.type == (int)BulletType.follow_and_explode)
        {
            FollowAim();
        }
    }

    /// <summary>
    /// Runs after the followed object has moved this frame, so the bullet sticks to its current
    /// position. The -0.001 on z keeps the two from sharing the exact same depth.
    /// </summary>
    private void LateUpdate()
    {
        if(followObj_ != null)
        {
            this.transform.position = followObj_.transform.position + new Vector3(0, 0, -0.001f);
        }
    }

    public override void RegistEvent()
    {
        EventManager.Regist<BaseObject>("removeObj", RemoveObj);
        EventManager.Regist<BaseObject,long>("objBeHit", OnObjectBeHit);
        EventManager.Regist<long>("HitObject", OnHitObject);
    }

    public override void UnRegistEvent()
    {
        EventManager.UnRegist<BaseObject>("removeObj", RemoveObj);
        EventManager.UnRegist<BaseObject,long>("objBeHit", OnObjectBeHit);
        EventManager.UnRegist<long>("HitObject", OnHitObject);
    }

    public override void InitObj(BaseObjModel model)
    {
        base.InitObj(model);
        // Assumes the model passed in is a BulletModel.
        BulletModel m = model as BulletModel;

        Singleton<AnimationManager>.Instance.SetState(anim_, AnimateState.idle);

        // Both calls come before item_ is reassigned, so neither may use item_.
        InitAnswer(m.answerId);
        SetAim();

        item_ = Singleton<DataManager>.Instance.GetBulletItemByID(m.Id);
        if(item_.is_shake == 1)
        {
            Battle.instance.CamareShake();
        }
        master_ = m.master;
        followObj_ = m.followObj;
        hitObjIds_.Clear();
        life_ = item_.life;
        isSleep_ = false;

        tweenPath_ = transform.GetComponent<TweenPath>();
        if (tweenPath_ != null)
        {
            //获取父节点加到自身坐标上
            Vector3[] temp = new Vector3[tweenPath_.wps.Count];
            // Each waypoint is turned into the master's local space: waypoint plus the master's
            // position, its first child's offset and the configured "x,y" offset. For a master
            // facing left the waypoint's x is negated. Example: waypoint x 5, master x 100, child
            // x 3, offset "10,4": facing right gives 118, facing left gives 108.
            for(int i = 0; i < tweenPath_.wps.Count; i++)
            {
                if (master_.Derect == Derection.right)
                {
                    temp[i] = new Vector3(tweenPath_.wps[i].x + master_.transform.localPosition.x + master_.transform.GetChild(0).localPosition.x + float.Parse(item_.offset.Split(',')[0]),
                                                   tweenPath_.wps[i].y + master_.transform.localPosition.y + master_.transform.GetChild(0).localPosition.y + float.Parse(item_.offset.Split(',')[1]),
                                                   master_.transform.localPosition.z);
                }
                else
                {
                    temp[i] = new Vector3(-tweenPath_.wps[i].x + master_.transform.localPosition.x + master_.transform.GetChild(0).localPosition.x + float.Parse(item_.offset.Split(',')[0]),
                                                   tweenPath_.wps[i].y + master_.transform.localPosition.y + master_.transform.GetChild(0).localPosition.y + float.Parse(item_.offset.Split(',')[1]),
                                                   master_.transform.localPosition.z);
                }
            }

            // The path uses linear segments in 2D sidescroller mode. Its OnComplete either starts
            // the explosion for move_and_explode bullets or returns the bullet to the pool.
            tweener_ = transform.DOLocalPath(temp, tweenPath_.duration, PathType.Linear, PathMode.Sidescroller2D, 10);
            if (tweenPath_.isLookAtTarget == true)
            {
                tweener_.SetLookAt(0.5f);
            }

            tweener_.SetEase(Ease.Linear).OnComplete(() =>
            {
                if ((item_.type == (int)BulletType.move_and_explode) && !isExplode_)
                {
                    Explode();
                }
                else
                {
                    Recycle();
                }
            });
        }

        // A second, independent path can animate the first child inside the bullet, such as a
        // sprite's arc. Its waypoints are used as they are, relative to the bullet, and it has its
        // own ease.
        if (this.transform.childCount > 0)
        {
            tweenPath_ = this.transform.GetChild(0).GetComponent<TweenPath>();
            if (tweenPath_ != null)
            {
                //获取父节点加到自身坐标上
                Vector3[] temp = new Vector3[tweenPath_.wps.Count];
                for (int i = 0; i < tweenPath_.wps.Count; i++)
                {
                    temp[i] = tweenPath_.wps[i];
                }

                tweener2_ = this.transform.GetChild(0).DOLocalPath(temp, tweenPath_.duration, PathType.Linear, PathMode.Sidescroller2D, 10);
                if (tweenPath_.isLookAtTarget == true)
                {
                    tweener2_.SetLookAt(0.5f);
                }

                // Whichever of the two tweens finishes first recycles the bullet. Recycle kills
                // both, so the other one's OnComplete does not fire afterward.
                tweener2_.SetEase(tweenPath_.ease).OnComplete(() =>
                {
                    if ((item_.type == (int)BulletType.move_and_explode) && !isExplode_)
                    {
                        Explode();
                    }
                    else
                    {
                        Recycle();
                    }

                });
            }
        }
    }

    /// <summary>
    /// For question bullets, puts the answer picture on the first child of the child's child node.
    /// The sprite comes from Resources under Art/Question/Answer, named by the answer row's
    /// answer_pic. An answerId of zero or less leaves the node unchanged.
    /// </summary>
    private void InitAnswer(long answerId)
    {
        if (answerId <= 0)
        {
            return;
        }

        answerNode_ = transform.GetChild(0).GetChild(0);
        answerNode_.GetChild(0).GetComponent<SpriteRenderer>().sprite = Resources.Load("Art/Question/Answer/" + Singleton<DataManager>.Instance.GetAnswersItemByID(answerId).answer_pic, typeof(Sprite)) as Sprite;
    }

    /// <summary>
    /// Picks the player nearest by local-position distance. On a tie, the earlier player in the
    /// list is kept. With no players, aim_ stays null and FollowAim does nothing.
    /// </summary>
    public void SetAim()
    {
        if (Battle.instance.Players.Count <= 0)
        {
            aim_ = null;
            return;
        }

        aim_ = Battle.instance.Players[0];
        for(int i = 0; i < Battle.instance.Players.Count; i++)
        {
            if(Vector3.Distance(Battle.instance.Players[i].recTrans_.localPosition, this.recTrans_.localPosition) <
                Vector3.Distance(aim_.recTrans_.localPosition, this.recTrans_.localPosition))
            {
                aim_ = Battle.instance.Players[i];
            }
        }
    }
    /// <summary>
    /// Moves the bullet on x and y separately by fixed steps instead of straight along the line to
    /// the target. At a deltaTime of 0.02 it moves 2 units on x and 1.2 units on y per frame.
    /// </summary>
    public void FollowAim()
    {
        if(isExplode_)
        {
            return;
        }

        if (aim_ == null)
        {
            return;
        }
        
        if (aim_.transform.localPosition.x > this.transform.localPosition.x)
        {
            MoveRight();
        }

        if (aim_.transform.localPosition.x < this.transform.localPosition.x)
        {
            MoveLeft();
        }

        if (aim_.transform.localPosition.y > this.transform.localPosition.y)
        {
            MoveUp();
        }

        if (aim_.transform.localPosition.y < this.transform.localPosition.y)
        {
            MoveDown();
        }
    }

    void MoveRight()
    {
        // Translate in world space, so any rotation from a look-at tween does not tilt the
        // bullet's chase direction.
        transform.Translate(Vector3.right * Time.deltaTime * moveSpeedX_, Space.World);
    }

    void MoveLeft()
    {
        transform.Translate(Vector3.left * Time.deltaTime * moveSpeedX_, Space.World);
    }

    public void MoveUp()
    {
        transform.Translate(Vector3.up * Time.deltaTime * moveSpeedY_, Space.World);
    }

    void MoveDown()
    {
        transform.Translate(Vector3.down * Time.deltaTime * moveSpeedY_, Space.World);
    }

    /// <summary>
    /// 爆炸
    /// </summary>
    public void Explode()
    {
        // Setting the flag first blocks further chasing, more Explode calls from hit checks, and
        // the explode branch of a tween's completion.
        isExplode_ = true;

        Singleton<AnimationManager>.Instance.SetState(anim_, AnimateState.explode);

        // The bullet stays visible for explode_time while the explode animation plays, then
        // returns to the pool; an earlier Recycle cancels this timer.
        explodeTimer_ = MonoSingleton<TimerManager>.Instance.SetTimeOut(item_.explode_time, () =>
        {
            Recycle();
        });
    }

    /// <summary>
    /// BulletTrigger calls this when a collider enters the bullet's trigger. The hit object is
    /// looked up on the collider's grandparent, to match hierarchies where the collider sits two
    /// levels below the BaseObject.
    /// </summary>
    public void OnTrigerObject(Collider2D coll)
    {
        BaseObject obj = coll.transform.GetComponent<BaseObject>();
        if (obj != null)
        {
            return;
        }

        if (obj == null)
        {
            if (coll.transform.parent == null)
            {
                return;
            }

            if (coll.transform.parent.parent == null)
            {
                return;
            }

            obj = coll.transform.parent.parent.GetComponent<BaseObject>();
        }
        
        if (obj == null)
        {
            return;
        }

        // Lets one bullet hit each object only once, even if the object re-enters the trigger.
        if (hitObjIds_.Contains(obj.ObjId))
        {
            //同一子弹击中同一个对象只伤害一次
            return;
        }

        // CheckHitObj can start an explosion itself, so it runs only once CanAttack has passed.
        if (CanAttack(obj) && CheckHitObj(obj))
        {
            int damage = GetDamage();
            // The hit is sent to the battle service before the local BeHit call, and the object is
            // recorded so later contacts are ignored.
            ManagerTemplate<BattleService>.Instance.SendHitObject(new HitObjectMsg(){bulletId = this.ObjId,
                                                                                     objId = obj.ObjId,
                                                                                     bulletEffect = item_.effect,
                                                                                     damage = damage,
                                                                                     derect = (int)Derect,
                                                                                     hitPos = coll.transform.position});
            hitObjIds_.Add(obj.ObjId);

            obj.BeHit(damage, item_.effect, this.Derect,coll.transform.position);


            if (item_.is_die_onhit == 1)
            {
                Recycle();
            }
        }
    }

    /// <summary>
    /// First requires an enemy relationship, then filters by the attack type in config. An attack
    /// type with no matching case allows the hit.
    /// </summary>
    private bool CanAttack(BaseObject obj)
    {
        if (!IsEnemy(obj))
        {
            return false;
        }

        switch (item_.attack_type)
        {
            //普通攻击
            case (int)BulletAttackType.handupObj:
                return obj.ObjId == master_.HandupObj.ObjId;
            //附加挂载
            case (int)BulletAttackType.exceptHandupObj:
                return obj.ObjId != master_.HandupObj.ObjId;
            //倒地攻击
            case (int)BulletAttackType.falldownObj:
                return obj.IsFallDown;
            //击飞怪物
            case (int)BulletAttackType.exceptFalldownObj:
                return obj.IsFallDown == false && obj.BeHitFly == false;
            //跳跃攻击
            case (int)BulletAttackType.exceptJumpObj:
                var c = obj as Charater;
                return c.JumpState == false;
            default:
                break;
        }

        return true;
    }

   /// <summary>
   /// Besides the trigger contact, the hit also needs vertical closeness within attake_area plus
   /// the monster's configured size (0 for other kinds). Example: area 20, size 15 and a y gap of
   /// 30 is a hit; a gap of 36 is not. Normal bullets measure from the master's y, and explode
   /// types measure from the bullet's own y. Any other type never hits here.
   /// </summary>
   private bool CheckHitObj(BaseObject obj)
    {
        //碰撞区需加上怪物的宽度
        float objsz = 0;
        //宽度
        if (obj.objType_ == ObjectType.monster)
        {

            objsz = Singleton<DataManager>.Instance.GetMonsterItemByID(obj.Data.Id).size;
        }

        if (item_.type == (int)BulletType.normal)
        {
            return Mathf.Abs(master_.gameObject.GetComponent<RectTransform>().localPosition.y - obj.gameObject.GetComponent<Transform>().localPosition.y) <= item_.attake_area + objsz;
        }
        else if(item_.type == (int)BulletType.follow_and_explode || item_.type == (int)BulletType.move_and_explode)
        {
            if(Mathf.Abs(this.transform.localPosition.y - obj.gameObject.GetComponent<Transform>().localPosition.y) <= item_.attake_area + objsz)
            {
                // For explode types, a hit in range also starts the explosion, unless one is
                // already running.
                if (!isExplode_)
                {
                    Explode();
                }
                return true;
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Player bullets always hit barrels. This check uses the mount itself, before a mount is
    /// replaced by its rider. Otherwise a mount counts as its rider, and only
    /// player-against-monster or monster-against-player pairs are enemies.
    /// </summary>
    private bool IsEnemy(BaseObject obj)
    {
        BaseObject tempMaster = master_;
        if(tempMaster == null)
        {
            return false;
        }

        if (master_.ObjType == ObjectType.player && obj.ObjType == ObjectType.barrel)
        {
            return true;
        }

        //坐骑需要特殊处理 归属于坐骑的主人
        if (master_.ObjType == ObjectType.mount)
        {
            tempMaster = ((Mount)master_).Master;
        }

        if (tempMaster == null)
        {
            return false;
        }

        if(tempMaster.ObjType == ObjectType.player && obj.ObjType == ObjectType.monster)
        {
            return true;
        }

        if (tempMaster.ObjType == ObjectType.monster && obj.ObjType == ObjectType.player)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// For a question bullet, choosing the correct answer makes it harmless: a matching answerId
    /// gives 0 damage. A wrong answer, or a bullet with no question, deals the configured damage.
    /// The stored correct answer is a string parsed as a long.
    /// </summary>
    private int GetDamage()
    {
        BulletModel m = Data as BulletModel;
        if(m.questionId == 0)
        {
            return item_.damage;
        }

        if(m.answerId == long.Parse(Singleton<DataManager>.Instance.GetQuestionsItemByID(m.questionId).corect_answer))
        {
            return 0;
        }

        return item_.damage;
    }

    /// <summary>
    /// Subscribed to "removeObj". A bullet is removed together with its owner.
    /// </summary>
    private void RemoveObj(BaseObject obj)
    {
        if(master_ == null)
        {
            return;
        }
        if (master_.ObjId == obj.ObjId)
        {
            Recycle();
        }
    }

    /// <summary>
    /// Subscribed to "objBeHit". Hitting the shooter, or the rider of a shooting mount, cancels the
    /// bullet, while boss bullets keep flying when the boss is hit.
    /// </summary>
    private void OnObjectBeHit(BaseObject obj,long damage)
    {
        if(master_ == null)
        {
            return;
        }

        if(master_.objType_ == ObjectType.monster && (master_ as Monster).IsBoss)
        {
            return;
        }

        if (master_.ObjId == obj.ObjId)
        {
            Recycle();
            return;
        }

        //坐骑需要特殊处理
        if (master_.ObjType == ObjectType.mount)
        {
            BaseObject m = (master_ as Mount).Master;
            if(m == null)
            {
                return;
            }
            if (m.ObjId == obj.ObjId)
            {
                Recycle();
            }
        }
    }

    /// <summary>
    /// Handles "HitObject" events carrying this bullet's id. It recycles bullets that die on hit,
    /// for hits reported through the event system.
    /// </summary>
    private void OnHitObject(long objId)
    {
        if(objId != this.ObjId)
        {
            return;
        }

        if(item_.is_die_onhit == 1)
        {
            Recycle();
        }
    }

    /// <summary>
    /// 回收子弹
    /// </summary>
    public override void Recycle()
    {
        // Clears every per-flight field so the next InitObj starts fresh. The master is set to
        // null first, so owner events that arrive afterward return early.
        hitObjIds_.Clear();
        master_ = null;
        aim_ = null;
        followObj_ = null;
        life_ = 1000;
        isExplode_ = false;
        // Cancels a pending explode timeout, so an explosion interrupted by recycling cannot call
        // Recycle again later.
        MonoSingleton<TimerManager>.Instance.RemoveTimer(explodeTimer_);
        if(tweener_ != null)
        {
            // Kill(false) does not complete the tween, so its OnComplete callback does not recycle
            // the bullet a second time.
            tweener_.Kill(false);
        }

        if(tweener2_ != null)
        {
            tweener2_.Kill(false);
        }

        if(this.transform.childCount > 0)
        {
            this.transform.GetChild(0).localPosition = childPos_;
        }
        base.Recycle();
    }
}

public class BulletTrigger :MonoBehaviour
{
    /// <summary>
    /// The Bullet is looked up on this object first and then on its parent, so the trigger collider
    /// can sit on the bullet or on a direct child of it.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        
        Bullet bullet = this.transform.GetComponent<Bullet>();
        if(bullet == null)
        {
            bullet = this.transform.parent.GetComponent<Bullet>();
        }

        bullet.OnTrigerObject(collision);

    }
}
