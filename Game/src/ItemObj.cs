/*
 * Map element objects use a config looked up in InitObj and an Animator taken from their first
 * child. When hit, they play an optional 3D sound. Barrels also switch to the explode animation,
 * and after a short timeout they spawn at most one item chosen by a weighted random roll, then
 * recycle. Recycle puts the animator back to idle before the base cleanup.
 */
using UnityEngine;
using DG.Tweening;

public class ItemObj : BaseObject
{
    //管理人物的行为状态
    private Animator anim_;

    void Awake() 
    {
        // The first child must exist and carry an Animator, or anim_ is unusable.
        anim_ = transform.GetChild(0).GetComponent<Animator>();
    }

    WJExcelDataClass.mapElementItem item_;
    public override void InitObj(BaseObjModel model)
    {
        base.InitObj(model);
        item_ = Singleton<DataManager>.Instance.GetMapElementItemByID(model.Id);
    }

    public override void BeHit(int damage, int buttleEffect, Derection derec, Vector3 hitpos)
    {
        base.BeHit(damage, buttleEffect, derec, hitpos);
        // A null or empty sound name plays nothing.
        if (!string.IsNullOrEmpty(item_.behit_sound))
            Singleton<SoundManager>.Instance.Play3DSound(item_.behit_sound, 1, transform.position);
        if (ObjType == ObjectType.barrel)
        {
            Singleton<AnimationManager>.Instance.SetState(anim_, AnimateState.explode);
            // The drop and the recycle run 0.167 seconds after the hit, not at once.
            MonoSingleton<TimerManager>.Instance.SetTimeOut(0.167f, delegate
            {
                CreateInsideObj();
                Recycle();
            });
        }
    }

    //创建内部物品
    private void CreateInsideObj()
    {
        var item = Singleton<DataManager>.Instance.GetMapElementItemByID(Data.Id);
        float rand = UnityEngine.Random.Range(0f, 1f);
        if (item.inside_item == null)
            return;
        // inside_item reads "id,chance|id,chance", and the chances are summed in order. With
        // "5,0.3|6,0.5", a roll of 0.2 spawns 5, a roll of 0.6 spawns 6, and a roll of 0.9 spawns
        // nothing.
        var items = item.inside_item.Split('|');
        float rate = 0f;

        for (int i = 0; i < items.Length; i++)
        {
            rate += float.Parse(items[i].Split(',')[1]);
            if (rand <= rate)
            {
                Singleton<ObjectManager>.Instance.CreateObject(long.Parse(items[i].Split(',')[0]), recTrans_.localPosition);
                return;
            }
        }

    }

    public override void Recycle()
    {
        // The animator is reset so it is not left in the explode state.
        Singleton<AnimationManager>.Instance.SetState(anim_, AnimateState.idle);
        base.Recycle();
    }
}
