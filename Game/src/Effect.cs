/*
 * Effect objects are placed at a configured offset from their model position and, when they have a
 * master character, are moved to that master's BeAttackNode whenever UpdateObj runs. InitObj loads
 * the effect config and starts a timer that recycles the effect after the configured time. A
 * "removeObj" event also recycles it early, but only when the removed object is its master. Start
 * registers the event and OnDestroy unregisters it.
 */
using UnityEngine;
using WJExcelDataClass;
using Spine;
using Spine.Unity;

public class Effect : BaseObject
{
    //效果配置
    private effectItem item_;

    private Charater master_;

    // Use this for initialization
    protected override void Start()
    {
        RegistEvent();
    }

    #region 事件系统

    public override void RegistEvent()
    {
        base.RegistEvent();
        EventManager.Regist<BaseObject>("removeObj", RemoveObj);
    }

    public override void UnRegistEvent()
    {
        base.UnRegistEvent();
        EventManager.UnRegist<BaseObject>("removeObj", RemoveObj);
    }

    #endregion

    public override void InitObj(BaseObjModel model)
    {
        base.InitObj(model);
        item_ = Singleton<DataManager>.Instance.GetEffectItemByID(model.Id);
        // The offset string holds "x,y". For example, offset "10,20" with model position (100,50)
        // gives x 110 and y 70. The z value is the model's z minus half of
        // sceneObj_zDeepth_offset.
        transform.position = new Vector3(model.pos.x + float.Parse(item_.offset.Split(',')[0]), model.pos.y + float.Parse(item_.offset.Split(',')[1]), model.pos.z - Common.sceneObj_zDeepth_offset / 2);
        // The model must be an EffectModel. Otherwise the as cast gives null and the .master
        // access throws.
        master_ = (model as EffectModel).master;
        // This timer recycles the effect whether or not the master is still alive.
        MonoSingleton<TimerManager>.Instance.SetTimeOut(item_.time, delegate
            {
                Recycle();
            });

    }

    protected override void UpdateObj()
    {
        base.UpdateObj();
        // Without a master, the effect stays where InitObj placed it.
        if (master_ == null)
            return;
        transform.position = master_.BeAttackNode.position;
        // The world position is copied from the node first. Then only the local z is replaced, so
        // the effect keeps the same half-offset depth from its master.
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, master_.transform.localPosition.z - Common.sceneObj_zDeepth_offset / 2);

    }

    //移除
    private void RemoveObj(BaseObject obj)
    {
        if (master_ == null)
            return;
        // Objects are matched by ObjId, so removing any other object leaves this effect alone.
        if (master_.ObjId == obj.ObjId)
        {
            Recycle();
        }
    }

    public override void Recycle()
    {
        //最后调用基类
        base.Recycle();
    }

    private void OnDestroy() 
    {
        // This pairs with the registration in Start, so the event manager stops calling RemoveObj
        // on a destroyed object.
        UnRegistEvent();
    }
}
