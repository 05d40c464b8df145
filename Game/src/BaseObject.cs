/*
 * Base behaviour for pooled scene objects that are woken by Init, driven each frame while awake,
 * optionally carried by a character, and pooled again by Recycle. Init takes position, direction,
 * id and type from a BaseObjModel, clears the sleep and recycled flags, restarts any DOTween
 * animation, calls RegistEvent and then the InitObj hook for subclasses. While awake, Unity's
 * Update, LateUpdate and FixedUpdate forward to virtual hooks, and Update is skipped whenever
 * OperaPlayer is playing. Recycle puts the object back to sleep, unregisters events, broadcasts
 * "removeObj" and hands the GameObject to ObjSingleton, and later calls do nothing until the next
 * Init.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// obj基类
/// </summary>
public class BaseObject : MonoBehaviour
{
	public RectTransform recTrans_;
    private long objId_;            //唯一ID
    protected long modelId_;        //模型表中的ID

    private Derection derect_ = Derection.right;    //朝向
	public ObjectType objType_ = ObjectType.stone;       //对象类型
    protected bool isSleep_ = true;                 //sleep状态

    /// <summary>
    /// Starts true, so Recycle called before any Init returns at once; Init clears it.
    /// </summary>
    protected bool isRecycled_ = true;                //回收

	protected bool canMoveUp_ = true;                 //能移动
	protected bool canMoveDown_ = true;               //能移动
	protected bool canMoveLeft_ = true;               //能移动
	protected bool canMoveRight_ = true;              //能移动

	/// <summary>
	/// The four move flags are public and, while following a carrier, are overwritten every
	/// LateUpdate with the carrier's own flags.
	/// </summary>
	public bool isMoveUp_ = false;

	public bool isMoveDown_ = false;

	public bool isMoveLeft_ = false;

	public bool isMoveRight_ = false;

    private BaseObjModel data_;
    public long ObjId
    {
        get{ return objId_; }
    }
    public ObjectType ObjType
    {
        get { return objType_; }
        set { objType_ = value; }
    }
    public bool IsSleep
    {
        get { return isSleep_; }
        set { isSleep_ = value; }
    }
    public BaseObjModel Data
    {
        get { return data_; }
    }
    public bool CanMoveLeft
    {
        set { canMoveLeft_ = value; }
        get { return canMoveLeft_; }
    }
    public bool CanMoveRight
    {
        set { canMoveRight_ = value; }
        get { return canMoveRight_; }
    }

    public Derection Derect
    {
        set
        {
            // Right gives zero rotation and every other value turns the object 180° about Y;
            // because that turn negates local z, the "shardow" child's z offset is flipped too,
            // which keeps its depth relative to the parent unchanged.
            derect_ = value;
            if (value == Derection.right)
            {
                gameObject.GetComponent<RectTransform>().localEulerAngles = Vector3.zero;
                if(transform.Find("shardow") != null)
                {
                    transform.Find("shardow").localPosition = new Vector3(0, 0, 0.001f);
                }
            }
            else
            {
                gameObject.GetComponent<RectTransform>().localEulerAngles = new Vector3(0, 180, 0);
                if (transform.Find("shardow") != null)
                {
                    transform.Find("shardow").localPosition = new Vector3(0, 0, -0.001f);
                }
            }
        }
        get { return derect_; }
    }

    /// <summary>
    /// Found in Start; Init restarts it only if it was already found.
    /// </summary>
    private DOTweenAnimation tweener_;
    /// <summary>
    /// 被击飞
    /// </summary>
    protected bool hitFly_ = false;
    /// <summary>
    /// 是否摔到
    /// </summary>
    private bool isFallDown_ = false;

    #region 被举起相关

    private bool beHandUp_ = false;

    protected Charater beHandUpObj_;
    /// <summary>
    /// 是否跟踪obj
    /// </summary>
    protected bool isFollow_ = false;

    public bool BeHitFly
    {
        get { return hitFly_; }
    }
    public bool IsFallDown
    {
        get { return isFallDown_; }
        set { isFallDown_ = value; }
    }

    public bool IsBeHandUp
    {
        get { return beHandUp_; }
        set { beHandUp_ = value; }
    }
    #endregion

    protected virtual void Start()
    {
        recTrans_ = transform.GetComponent<RectTransform>();
        tweener_ = transform.GetComponent<DOTweenAnimation>();
    }
    void Update()
    {
        if (Singleton<OperaPlayer>.Instance.IsPlaying)
            return;
        if (!isSleep_)
        {
            UpdateObj();
        }
    }
    void LateUpdate()
    {
        if (!isSleep_)
        {
            LateUpdateObj();
        }
    }
    void FixedUpdate()
    {
        if (!isSleep_)
        {
            FixedUpdateObj();
        }
    }


    /// <summary>
    /// 主要更新obj相关逻辑
    /// </summary>
	protected virtual void LateUpdateObj()
    {
        // Following is switched on only by the completion callback of BeHandUp's tweens, so
        // nothing here runs during the 0.1 s approach.
        if (!isFollow_)
            return;

        if (beHandUpObj_ == null)
            return;

        isMoveLeft_ = beHandUpObj_.isMoveLeft_;
        isMoveRight_ = beHandUpObj_.isMoveRight_;

        Derect = beHandUpObj_.Derect;

        // Sits at the carrier's local position, with z reduced by half of
        // Common.sceneObj_zDeepth_offset.
        transform.localPosition = new Vector3(beHandUpObj_.transform.localPosition.x, beHandUpObj_.transform.localPosition.y, beHandUpObj_.transform.localPosition.z - Common.sceneObj_zDeepth_offset/2);

        //用于修复携带物体的位置不对应的问题
        transform.GetChild(0).position = new Vector3(beHandUpObj_.HandupObjNode.position.x, beHandUpObj_.HandupObjNode.position.y, transform.GetChild(0).position.z);

        // The first child's x and y track the carrier's hand node in world space, and its local z
        // is then forced back to 0.
        transform.GetChild(0).localPosition = new Vector3(transform.GetChild(0).localPosition.x, transform.GetChild(0).localPosition.y,0);
    }
    protected virtual void UpdateObj()
    { }

    protected virtual void FixedUpdateObj()
    { }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="model"></param>
    public virtual void Init(BaseObjModel model)
    {
		// Fetched again here so that Init still works if it is called before Start has run.
		recTrans_ = transform.GetComponent<RectTransform>();

        recTrans_.localPosition = model.pos;
        Derect = model.derect;
        objId_ = model.ObjId; 
        data_ = model;
        // Waking the object enables the Update, LateUpdate and FixedUpdate hooks.
        isSleep_ = false;
        isRecycled_ = false;
        objType_ = model.objType;
        if (tweener_ != null)
        {
            tweener_.DORestart();
        }
        // Events are registered before InitObj, so subclass setup already runs with them
        // registered.
        RegistEvent();

        InitObj(model);
    }

    public virtual void RegistEvent()
    {
    }

    public virtual void UnRegistEvent()
    {
    }


    public virtual void InitObj(BaseObjModel model)
    { 
    
    }

    public virtual void BeHandUp(Charater obj)
    {
        beHandUpObj_ = obj;
        beHandUp_ = true;


        transform.DOLocalMove(new Vector3(beHandUpObj_.transform.localPosition.x, beHandUpObj_.transform.localPosition.y, beHandUpObj_.transform.localPosition.z - Common.sceneObj_zDeepth_offset / 2), 0.1f);
        // Both tweens last 0.1 s. The callback checks beHandUp_ again because RelieveBeHandup may
        // have run mid-tween, and in that case it resets the child instead of starting to follow.
        transform.GetChild(0).DOMove(new Vector3(beHandUpObj_.HandupObjNode.position.x, beHandUpObj_.HandupObjNode.position.y, transform.GetChild(0).position.z), 0.1f).OnComplete(()=> {
            if (beHandUp_)
            {
                isFollow_ = true;
            }
            else
            {
                transform.GetChild(0).localPosition = Vector3.zero;
            }
        });
    }

    public virtual void RelieveBeHandup()
    {
        beHandUp_ = false;
        beHandUpObj_ = null;
        isFollow_ = false;
        // Undoes the child offset applied while following the hand node.
        transform.GetChild(0).localPosition = Vector3.zero;
        if (objType_ == ObjectType.monster)
        {
            (this as Monster).SetWalkState();
        }
    }

    public virtual void BeHit(int damage, int buttleEffect, Derection derec, Vector3 hitPos)
    {
    }

    /// <summary>
    /// 通过回收站回收
    /// </summary>
    public virtual void Recycle()
    {
        // Stops a double recycle from pushing the UID or pooling the object twice.
        if (isRecycled_)
        {
            return;
        }
        isSleep_ = true;
        isRecycled_ = true;
        IsFallDown = false;
        IsBeHandUp = false;
        beHandUpObj_ = null;
        UnRegistEvent();
        EventManager.Send("removeObj", this);
        // data_ is set by Init, and Init is also what clears isRecycled_.
        if(data_.isClientObj)
        {
            ManagerTemplate<SceneService>.Instance.PushClientUID(data_.ObjId);
        }
        Singleton<ObjSingleton>.Instance.RecycleObject(gameObject);
    }


}
